/*
 * Drives the circle game by passing text commands to Run, then checks shared static state such as
 * Units.state, Units.LEVEL and the LineCreator singleton's shells, popups and texts. Play starts a
 * level and blocks until GAME_PLAY, so that later taps are not lost during the intro. Aim freezes
 * rotation, which makes the result of a tap deterministic. WaitFor polls a condition while the
 * game advances, so it covers animations and popups that show up later. Balls counts live
 * PlayerCircle objects, so zero means any fired ball has already been used up.
 */
using System.Linq;
using BRIRARA_Lib;
using UnityEngine;
using Xunit;

public class CircleTests : GameTest
{
    static LineCreator Creator => LineCreator.lineCreator;

    static void Play(string mode, int level)
    {
        Run("play circle " + mode + " " + level);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
    }

    /// <summary>
    /// Stops every shell and turns the one given so that its segment faces the firing ball.
    /// </summary>
    static void Aim(int shell, int segment)
    {
        // Every shell is stopped, not only the target, so that no shell moves between aiming and
        // the tap.
        Creator.listObjectShell.ForEach(s => s.isRotate = false);
        ShellObject target = Creator.listObjectShell[shell];
        float span = 360f / target.listShell.Count;
        // Example: Classic 1 has four segments, so span is 90, and aiming at segment 1 gives 270 -
        // 90 - 42.5 = 137.5 degrees.
        target.transform.eulerAngles = new Vector3(0, 0, 270 - segment * span - (span - 5) / 2);
        // One frame is stepped so that the new angle is in place before the next command runs.
        Engine.Step(Host.frame);
    }

    static int Balls => Engine.Live<PlayerCircle>().Count();

    [Fact]
    public void LevelDrawsRotatingShellsAndScalesThemIn()
    {
        Run("play circle Classic 1");
        ShellObject shell = Creator.listObjectShell.Single();
        // Three segments are named "0" on layer 11 and one is named "1" on layer 12. The other
        // tests show that aiming at segments 0 or 1 wins, while segment 3, the "1" one, loses.
        Assert.Equal(new[] { "0", "0", "0", "1" }, shell.listShell.Select(g => g.name));
        Assert.Equal(new[] { 11, 11, 11, 12 }, shell.listShell.Select(g => g.layer));
        // Shells start at zero scale and grow to 1 later, which the last assertion waits for; the
        // angle check meanwhile shows they already spin.
        Assert.Equal(0, shell.transform.localScale.x);
        float angle = shell.transform.eulerAngles.z;
        Run("wait 0.1");
        Assert.NotEqual(angle, shell.transform.eulerAngles.z);
        Assert.Equal("  Classic - 1", Creator.txtLevel.text);
        Assert.StartsWith("DON'T TOUCH", Creator.txtRow_2.text);
        Assert.True(Creator.objHelp.activeSelf);
        Assert.True(WaitFor(() => shell.transform.localScale.x == 1));
    }

    [Fact]
    public void ShotThroughOpenArcWinsAtTheMiddle()
    {
        Play("Classic", 1);
        Aim(0, 1);
        Run("tap");
        // The tap also hides the help object that is shown at level start.
        Assert.False(Creator.objHelp.activeSelf);
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.gamewin));
        Assert.Equal(Units.StateGame.GAME_WIN, Units.state);
        Assert.Equal(1, GameManager.GetBestLevel(GameManager.MODEGAME_CIRCLE.Classic));
        Assert.Contains("Shown: Next", Run("show"));
    }

    [Fact]
    public void ColouredSegmentLosesWithGameOverPopup()
    {
        Play("Classic", 1);
        Aim(0, 3);
        Run("tap");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_LOSE));
        Assert.Equal(0, Balls);
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.gameover));
        // With no reward video available, the game-over popup shows objNoVideo.
        Assert.True(Creator.objNoVideo.activeSelf);
        Assert.Contains("[analytics] lose Classic Level_1", logs);
    }

    [Fact]
    public void NextAfterWinLoadsNextLevel()
    {
        Play("Classic", 1);
        Aim(0, 0);
        Run("tap");
        Assert.True(WaitFor(() => Creator.objNext.activeSelf));
        Run("tap Next");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        Assert.Equal(2, Units.LEVEL);
        Assert.Equal("  Classic - 2", Creator.txtLevel.text);
        // Aim only cleared each shell's isRotate, so this checks that the static rotate flag is
        // set again for the new level.
        Assert.True(LineCreator.flagRotate);
    }

    [Fact]
    public void TerminationBreaksArmourThenRemovesShellThenWins()
    {
        Play("Termination", 1);
        Aim(0, 0);
        Run("tap");
        Assert.True(WaitFor(() => Balls == 0));
        ShellObject shell = Creator.listObjectShell.Single();
        // Unity's == reports destroyed objects as null, which Assert.Null would not detect. So the
        // first hit removes segment 0 without ending play.
        Assert.True(shell.listShell[0] == null);
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);

        // The hit on segment 1 also keeps play going; the hit on segment 2 then clears the whole
        // shell.
        Aim(0, 1);
        Run("tap");
        Assert.True(WaitFor(() => Balls == 0));
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);

        Aim(0, 2);
        Run("tap");
        Assert.True(WaitFor(() => Creator.listObjectShell.Count == 0));
        // With the last shell gone, the background shrinks to half scale.
        Assert.True(WaitFor(() => Creator.objBg.transform.localScale.x == 0.5f));
        Assert.True(shell == null);

        // A tap with no shells left reaches the middle and wins.
        Run("tap");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_WIN));
    }

    [Fact]
    public void KeyORemovesOutermostShellFromScreen()
    {
        Play("Termination", 2);
        // Two shells give a background scale of 1.25. Removing the outer one drops it to 0.75 and
        // leaves tfContainer with a single child.
        Assert.Equal(1.25f, Creator.objBg.transform.localScale.x);
        ShellObject outer = Creator.listObjectShell[1];
        Run("key o");
        Assert.Single(Creator.listObjectShell);
        Assert.True(outer == null);
        Assert.Equal(1, Creator.tfContainer.childCount);
        Assert.Equal(0.75f, Creator.objBg.transform.localScale.x);
        // Removing the last shell leaves an empty board, where one tap wins.
        Run("key o", "tap");
        Assert.Empty(Creator.listObjectShell);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_WIN));
    }

    [Fact]
    public void ExpansionShowsShellsOneHitAtATimeThenWins()
    {
        Play("Expansion", 1);
        // In Expansion, shell 1 appears first while shell 0 stays at zero scale, and txtExpansion
        // shows the hits left. After a hit, shell 1 grows to 1.5 and shell 0 appears at 1.
        Assert.True(WaitFor(() => Creator.listObjectShell[1].transform.localScale.x == 1));
        Assert.Equal(0, Creator.listObjectShell[0].transform.localScale.x);
        Assert.Equal("2", Creator.txtExpansion.text);
        Aim(1, 0);
        Run("tap");
        Assert.True(WaitFor(() => Balls == 0));
        Assert.Equal("1", Creator.txtExpansion.text);
        Assert.True(WaitFor(() => Creator.listObjectShell[1].transform.localScale.x == 1.5f));
        Assert.Equal(1, Creator.listObjectShell[0].transform.localScale.x);

        // Both shells are visible now, so both are aimed before the final tap.
        Aim(0, 0);
        Aim(1, 0);
        Run("tap");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_WIN));
    }

    [Fact]
    public void GoRoundFiresOnceAtTheMiddle()
    {
        Play("Go_round", 1);
        // The second tap fires nothing: Go_round allows a single ball, and that ball alone wins.
        Run("tap", "wait 0.5", "tap");
        Assert.Equal(1, Balls);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_WIN));
    }

    [Fact]
    public void NextLevelClearsGoRoundsSingleShot()
    {
        Play("Go_round", 1);
        Run("tap");
        Play("Classic", 1);
        // Loading another level resets the single-shot limit, so Classic fires on the first tap.
        Run("tap", "wait 0.1");
        Assert.Equal(1, Balls);
    }

    [Fact]
    public void PauseStopsTapsAndEscapeResumes()
    {
        Play("Classic", 1);
        Run("button ButtonPause");
        Assert.Equal(Units.StateGame.GAME_PAUSE, Units.state);
        Assert.True(Creator.imgtop.gameObject.activeSelf);
        // Taps while paused fire no ball.
        Run("tap");
        Assert.Equal(0, Balls);
        Run("wait 6", "key escape");
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);
        Assert.True(WaitFor(() => !Creator.imgtop.gameObject.activeSelf));
    }

    [Fact]
    public void GameOverMenuGoesHomeAndContinueDoesNothingWithoutVideo()
    {
        Play("Classic", 1);
        Aim(0, 3);
        Run("tap");
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.gameover));
        // Continue asks for a reward video; with none loaded, it only logs and the state stays
        // GAME_LOSE.
        Run("button Button_Continue", "wait 1");
        Assert.Contains("[ads] reward video: none loaded", logs);
        Assert.Equal(Units.StateGame.GAME_LOSE, Units.state);
        Run("wait 6", "button Button_Menu");
        Assert.True(WaitFor(() => Engine.scene == "Home"));
    }

    [Fact]
    public void ReplayAndRestartReloadTheLevel()
    {
        Play("Classic", 1);
        LineCreator first = Creator;
        Run("button Button_Restart", "wait 0.1");
        // Restart destroys the LineCreator, detected through Unity's destroyed-object equality,
        // and shows an interstitial before rebuilding.
        Assert.True(first == null);
        Assert.Contains("[ads] interstitial", logs);
        LineCreator second = Creator;
        Run("wait 6", "button Button_Replay", "wait 0.1");
        Assert.True(second == null);
        Assert.Equal("MainLevel", Engine.scene);
        Run("wait 6", "button Button_Home", "wait 0.1");
        Assert.Equal("Home", Engine.scene);
    }

    [Fact]
    public void RatePopupAfterSetWinsThenRateNowOrEscape()
    {
        // Setting countRate to the library's threshold with isRate true makes the next win open
        // the rate popup before the win popup.
        Units.countRate = brirara_Lib.countLevelRate;
        brirara_Lib.isRate = true;
        Play("Go_round", 1);
        Run("tap");
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.rate));
        Run("button Button_RateNow");
        Assert.Contains("[rate] the store page would open", logs);
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.gamewin));
        Assert.False(Creator.rtRate.gameObject.activeSelf);
        // Rate Now clears isRate. The second round shows that Escape also dismisses the rate popup
        // and goes on to the win popup.
        Assert.False(brirara_Lib.isRate);

        Units.countRate = brirara_Lib.countLevelRate;
        brirara_Lib.isRate = true;
        Play("Go_round", 1);
        Run("tap");
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.rate));
        Run("key escape");
        Assert.True(WaitFor(() => Creator.showPopup == LineCreator.ShowPopup.gamewin));
    }

    [Fact]
    public void SoundToggleMutesAndIsShownOnNextStart()
    {
        Play("Classic", 1);
        Run("button Button_Sound");
        Assert.True(SoundController.soundController._audio.mute);
        Assert.True(MusicController.musicController._audio.mute);
        // The mute choice is saved under SOUND, and the next start reports it through show.
        Assert.Equal("OFF", PlayerPrefs.GetString("SOUND"));
        Play("Classic", 1);
        Assert.Contains("Sound: off", Run("show"));
    }
}
