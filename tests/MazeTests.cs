/*
 * Drives the maze game through text commands to Run and checks the GamePlayController singleton,
 * its MapHandle board and the HandleTop HUD. Play waits for GAME_PLAY and for at least one of the
 * ball's direction arrows to show, meaning the ball can take a swipe. Swipe waits for each slide
 * to end before sending the next one, so a list of directions replays a route. Level layouts are
 * compared against the JSON files under Resources, and cells are named as (column, row). Game, Map
 * and Top are read again on every access, so references captured before a reload compare equal to
 * null once Unity destroys their objects.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using BRIRARA_Lib;
using UnityEngine;
using Xunit;

public class MazeTests : GameTest
{
    static GamePlayController Game => GamePlayController.gamePlayController;
    static MapHandle Map => Game.mapHandle;
    static HandleTop Top => HandleTop.handleTop;

    static void Play(string mode, int level)
    {
        Run("play maze " + mode + " " + level);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY && Game.ball.listDir.Any(d => d.activeSelf)));
    }

    /// <summary>
    /// Swipes, then lets the ball slide until it stops, wins or is lost.
    /// </summary>
    static void Swipe(params string[] directions)
    {
        foreach (string direction in directions)
        {
            Run("swipe " + direction);
            // The wait also ends once play leaves GAME_PLAY, so a swipe that wins or loses ends
            // the loop's wait.
            Assert.True(WaitFor(() => !Game.isProgress || Units.state != Units.StateGame.GAME_PLAY));
        }
    }

    /// <summary>
    /// The ball's cell as (column, row), as the level files name cells.
    /// </summary>
    static (int, int) BallCell => (Game.ball.grid.column, Game.ball.grid.row);

    static bool Shown(Transform popup) => popup.gameObject.activeInHierarchy;

    [Theory]
    [InlineData("Classic", 2)]
    [InlineData("Ice_Floor", 1)]
    [InlineData("Enemies", 1)]
    [InlineData("Traps", 1)]
    public void LevelBuildsBoardFromItsFile(string mode, int level)
    {
        Play(mode, level);
        // The level file gives r rows, c columns, the start column s.x and the finish row f.y. It
        // also holds arrays i, e, t and h, whose lengths must match the ice cells, enemies, traps
        // and help cells built on the board.
        JsonElement file = JsonDocument.Parse(File.ReadAllText(Path.Combine("Resources", mode, level + ".json"))).RootElement;
        int rows = file.GetProperty("r").GetInt32(), columns = file.GetProperty("c").GetInt32();
        Assert.Equal(rows * columns, Map.listGrid.Count);
        foreach (Grid g in Map.listGrid)
        {
            // Each border cell must carry a wall on its outer side: column 0 on the Left, the last
            // column on the Right, row 0 on the Bottom and the last row on the Top.
            Assert.True(g.column > 0 || g.listDirectionWall.Contains(Grid.DirectionGrid.Left));
            Assert.True(g.column < columns - 1 || g.listDirectionWall.Contains(Grid.DirectionGrid.Right));
            Assert.True(g.row > 0 || g.listDirectionWall.Contains(Grid.DirectionGrid.Bottom));
            Assert.True(g.row < rows - 1 || g.listDirectionWall.Contains(Grid.DirectionGrid.Top));
        }
        Assert.Equal(file.GetProperty("s").GetProperty("x").GetInt32(), Map.gridStart.column);
        Assert.Equal(file.GetProperty("f").GetProperty("y").GetInt32(), Map.gridFinish.row);
        Assert.Equal(file.GetProperty("i").GetArrayLength(), Map.listGrid.Count(g => g.type == Grid.TypeGrid.Ice));
        // Enemies are only counted in Enemies mode; other modes' files are expected to list none.
        Assert.Equal(file.GetProperty("e").GetArrayLength(), mode == "Enemies" ? Map.listEnemies.Count : 0);
        Assert.Equal(file.GetProperty("t").GetArrayLength(), Engine.Live<TrapData>().Count());
        // There is one more help cell than there are h entries. Traps builds no help cells and
        // also hides the hint button.
        Assert.Equal(mode == "Traps" ? 0 : file.GetProperty("h").GetArrayLength() + 1, Map.listGridHelp.Count);
        Assert.Equal(mode + " - " + level, Top.txtLevel.text);
        Assert.Equal(mode != "Traps", Top.objHint.activeSelf);
    }

    [Fact]
    public void NextLevelKeepsNoIceFromThePreviousMode()
    {
        Play("Ice_Floor", 1);
        Play("Classic", 2);
        // Units.listIceFloor is static, so loading a level must empty it; otherwise Ice_Floor
        // cells would carry into Classic.
        Assert.Empty(Units.listIceFloor);
        Assert.DoesNotContain(Map.listGrid, g => g.type == Grid.TypeGrid.Ice);
    }

    [Fact]
    public void MazeAfterCircleGameStartsAtNormalSpeed()
    {
        // The circle game is played first to check that the maze still reaches GAME_PLAY within
        // 1.2 seconds of loading.
        Run("play circle Classic 1", "wait 1", "play maze Classic 2", "wait 1.2");
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);
    }

    [Fact]
    public void SwipeFollowsCorridorsStopsAtJunctionsAndLineShrinksBack()
    {
        Play("Fog", 1);
        Swipe("down");
        // Swiping down from the start follows the corridor to (4,4) and draws a nine-point line.
        Assert.Equal((4, 4), BallCell);
        Assert.Equal(9, Game.ball.lineRender.positionCount);
        Swipe("right");
        Assert.Equal((4, 4), BallCell);
        // Swiping right at (4,4) leaves the ball in place. The left swipe retraces the path, so
        // the line shrinks to two points and listGridDir still begins at gridStart.
        Swipe("left");
        Assert.Equal((5, 4), BallCell);
        Assert.Equal(2, Game.ball.lineRender.positionCount);
        Assert.Equal(Map.gridStart, Game.ball.listGridDir[0]);
    }

    [Fact]
    public void FinishShowsWinPopupAndNextLoadsNextLevel()
    {
        Play("Classic", 1);
        Swipe("down", "right", "down", "down", "right", "up", "right", "down");
        Assert.Equal(Units.StateGame.GAME_WIN, Units.state);
        Assert.True(Shown(Top.rtWin));
        Assert.Equal(1, GameManager.GetBestLevel(GameManager.modeGameCircle));
        // A win shows a pooled firework effect and then the hand pointer; pressing Next hides the
        // hand and loads level 2.
        Assert.True(WaitFor(() => PoolingManager.poolingManager.listEffectFireWorld.Any(e => e.activeSelf)));
        Assert.True(WaitFor(() => brirara_Lib.hand.activeSelf));
        Run("button ButtonNext");
        Assert.False(brirara_Lib.hand.activeSelf);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        Assert.Equal("Classic - 2", Top.txtLevel.text);
    }

    [Fact]
    public void WinPopupReplayReloadsAndEscapeGoesHome()
    {
        Play("Classic", 2);
        // This four-swipe route solves Classic 2; Replay destroys the HUD and reloads the same
        // level.
        Swipe("left", "right", "down", "left");
        HandleTop first = Top;
        Run("button ButtonReplay");
        Assert.True(WaitFor(() => first == null && Units.state == Units.StateGame.GAME_PLAY));
        Assert.Equal("Classic - 2", Top.txtLevel.text);
        Swipe("left", "right", "down", "left");
        // Escape on the win popup returns to Home.
        Run("wait 1", "key escape", "wait 0.1");
        Assert.Equal("Home", Engine.scene);
    }

    [Fact]
    public void IceKeepsBallStraightThroughJunction()
    {
        Play("Ice_Floor", 1);
        Swipe("left");
        // The left slide crosses (1,0) without stopping, and ends at (0,0); listGridDir still
        // records that crossed cell.
        Assert.Equal((0, 0), BallCell);
        Swipe("up");
        Assert.Equal((0, 3), BallCell);
        Assert.Contains(Game.ball.listGridDir, g => g.column == 1 && g.row == 0);
    }

    [Fact]
    public void EnemiesWanderAfterStartAndTouchingBallLoses()
    {
        Run("play maze Enemies 1");
        Transform enemy = Map.listEnemies.Single().transform;
        Transform cell = enemy.parent;
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        // The enemy stays in its starting cell until play begins. It then moves to another cell
        // within the longer three-second limit passed to WaitFor.
        Assert.Equal(cell, enemy.parent);
        Assert.True(WaitFor(() => enemy.parent != cell, 3));

        // Placing the enemy on the ball for one step destroys the ball and loses the game.
        enemy.position = Game.ball.transform.position;
        Run("wait 0.1");
        Assert.True(Game.ball == null);
        Assert.Equal(Units.StateGame.GAME_LOSE, Units.state);
        Assert.True(WaitFor(() => Shown(Top.rtLose)));
        Run("key escape", "wait 0.1");
        Assert.Equal("Home", Engine.scene);
    }

    [Fact]
    public void TimeTrialCountsDownWarnsAndLosesAtZero()
    {
        Play("Time_Trial", 1);
        Assert.True(Top.objTime.activeSelf);
        // Time_Trial starts at 12 and drops by one each second. The warning effect shows by 5, and
        // reaching 0 loses the game with the lose popup.
        Assert.Equal("12", Top.txtTime.text);
        Run("wait 1.05");
        Assert.Equal("11", Top.txtTime.text);
        Assert.False(Top.txtTimeEffect.gameObject.activeSelf);
        Assert.True(WaitFor(() => Top.txtTime.text == "5"));
        Assert.True(Top.txtTimeEffect.gameObject.activeSelf);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_LOSE, 6));
        Assert.Equal("0", Top.txtTime.text);
        Assert.True(WaitFor(() => Shown(Top.rtLose)));
    }

    [Fact]
    public void TimeTrialCountStopsWhilePaused()
    {
        Play("Time_Trial", 1);
        Run("button ButtonPause", "wait 3");
        // While paused, the count is still 12 after three seconds; it resumes after the second
        // pause press.
        Assert.Equal("12", Top.txtTime.text);
        Run("button ButtonPause");
        Assert.True(WaitFor(() => Top.txtTime.text == "11", 2));
    }

    [Fact]
    public void TimeTrialReplayAfterWinMirrorsBoardAndRestartsCount()
    {
        Play("Time_Trial", 1);
        Swipe("up", "down", "down");
        Assert.Equal(Units.StateGame.GAME_WIN, Units.state);
        // With rotateMap false, a replay after a win mirrors the board vertically (negative y
        // scale) and resets the ball and timer. The same down swipe now ends at (2,4).
        Units.rotateMap = false;
        Run("button ButtonReplay");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        Assert.True(Map.tfContainer.localScale.y < 0);
        Assert.Equal(Map.gridStart, Game.ball.grid);
        Assert.Equal("12", Top.txtTime.text);
        Assert.True(WaitFor(() => Top.txtTime.text == "11", 1.5f));
        Swipe("down");
        Assert.Equal((2, 4), BallCell);
    }

    [Fact]
    public void TrapBulletsCrossTheirCellsAndOneHittingBallLoses()
    {
        Play("Traps", 1);
        Assert.True(WaitFor(() => Engine.Live<Bullet>().Any()));
        Transform bullet = Engine.Live<Bullet>().Single().transform;
        // A bullet travels along its trap's row, here that of gridData[0,2]. Once across, it is
        // deactivated and kept in listBulletTrap for reuse.
        Assert.Equal(Map.gridData[0, 2].transform.position.y, bullet.position.y, 3);
        Assert.True(WaitFor(() => !bullet.gameObject.activeSelf));
        Assert.Contains(bullet.gameObject, PoolingManager.poolingManager.listBulletTrap);

        Play("Traps", 2);
        Swipe("up");
        // In Traps 2, the ball stops at (3,6) in a bullet's path and is destroyed within three
        // seconds.
        Assert.Equal((3, 6), BallCell);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_LOSE, 3));
        Assert.True(Game.ball == null);
        Assert.True(WaitFor(() => Shown(Top.rtLose)));
        HandleTop first = Top;
        Run("button Button_ReplayLose");
        Assert.True(WaitFor(() => first == null && Units.state == Units.StateGame.GAME_PLAY));
        Assert.Equal("Traps - 2", Top.txtLevel.text);
    }

    [Fact]
    public void TutorialAcceptsOnlyTheShownSwipeAndClearsItself()
    {
        // Setting HELPGAME to 1 starts the tutorial hand. Swipes other than the shown one are
        // ignored, and the pause, retry and hint buttons do nothing.
        PlayerPrefs.SetInt("HELPGAME", 1);
        Play("Classic", 1);
        Assert.True(brirara_Lib.hand.activeSelf);
        Swipe("right");
        Assert.Equal(Map.gridStart, Game.ball.grid);
        Run("button ButtonPause", "button ButtonRetry", "button Button_Hint");
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);
        Assert.False(Top.panelPopup.activeSelf);
        Swipe("down", "right", "down", "down", "right", "up", "right");
        // The flag stays set until the final winning swipe clears it to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("HELPGAME"));
        Swipe("down");
        Assert.Equal(Units.StateGame.GAME_WIN, Units.state);
        Assert.Equal(0, PlayerPrefs.GetInt("HELPGAME"));
    }

    [Fact]
    public void HintNeedsCoinsThenShowsHelpLineOnce()
    {
        Play("Classic", 2);
        Run("button Button_Hint");
        Assert.Equal(Units.StateGame.GAME_PAUSE, Units.state);
        Assert.True(Top.objNoVideo.activeSelf);
        Assert.Equal("A road segment will be built.", Top.txtDescriptionHint.text);
        Run("button Button_Buy");
        // Buying without enough coins shows a notice for about a second.
        Assert.True(Top.notEnoughtCoin.activeSelf);
        Run("wait 1.1");
        Assert.False(Top.notEnoughtCoin.activeSelf);

        PlayerPrefs.SetInt("Coins", 30);
        Run("button Button_Buy");
        // A hint costs 25 coins (30 down to 5) and draws a help line with half as many points as
        // listGridHelp has cells.
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        Assert.True(Map.lineHelp.gameObject.activeSelf);
        Assert.Equal(Map.listGridHelp.Count / 2, Map.lineHelp.lineRender.positionCount);
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        // A second hint press after buying opens no popup.
        Run("button Button_Hint");
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);
        Assert.False(Top.panelPopup.activeSelf);
    }

    [Fact]
    public void HintKillsEnemiesInEnemiesMode()
    {
        PlayerPrefs.SetInt("Coins", 25);
        Play("Enemies", 1);
        Run("button Button_Hint", "button Button_Buy");
        // In Enemies mode, the bought hint destroys every enemy.
        Assert.True(WaitFor(() => Map.listEnemies.All(e => e == null)));
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
    }

    [Fact]
    public void HintAddsFifteenSecondsInTimeTrial()
    {
        PlayerPrefs.SetInt("Coins", 25);
        Play("Time_Trial", 1);
        Run("button Button_Hint", "button Button_Buy");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        // In Time_Trial, the hint adds 15 seconds to the 12, giving 27.
        Assert.Equal(27, Game.timeTrial);
        Swipe("up", "down", "down");
        Run("button ButtonReplay");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        // After a replay, HideHint closes the hint without buying and resumes play.
        Run("button Button_Hint", "button HideHint");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
    }

    [Fact]
    public void HintCloseAndEscapeResumePlay()
    {
        Play("Classic", 2);
        Run("button Button_Hint", "button HideHint");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY));
        // Escape also closes the hint popup and returns to play.
        Run("button Button_Hint", "key escape");
        Assert.True(WaitFor(() => !Top.panelPopup.activeSelf));
        Assert.Equal(Units.StateGame.GAME_PLAY, Units.state);
    }

    [Fact]
    public void PauseAndRetryPopupsOpenAndEscapeClosesThem()
    {
        Play("Classic", 2);
        Run("button ButtonPause");
        Assert.Equal(Units.StateGame.GAME_PAUSE, Units.state);
        // A swipe during pause leaves the ball on the start cell.
        Swipe("left");
        Assert.Equal(Map.gridStart, Game.ball.grid);
        Run("wait 0.6", "key escape");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY && !Shown(Top.rtPause)));
        // Escape during play opens the pause popup, and ButtonPlay closes it.
        Run("key escape", "wait 0.6", "button ButtonPlay");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY && !Shown(Top.rtPause)));

        Run("button ButtonRetry");
        Assert.True(Shown(Top.rtReplay));
        Run("key escape");
        Assert.True(WaitFor(() => Units.state == Units.StateGame.GAME_PLAY && !Shown(Top.rtReplay)));
        HandleTop first = Top;
        // YesRetry confirms the retry and reloads the level with a new HUD.
        Run("button ButtonRetry", "button ButtonYesRetry");
        Assert.True(WaitFor(() => first == null && Units.state == Units.StateGame.GAME_PLAY));
    }

    [Fact]
    public void SoundToggleMutesAndIsShownOnNextStart()
    {
        Play("Classic", 2);
        Run("button ButtonSound");
        Assert.True(SoundController.soundController._audio.mute);
        Assert.True(MusicController.musicController._audio.mute);
        Play("Classic", 2);
        Assert.Contains("Sound: off", Run("show"));
        Run("button ButtonSound");
        Assert.False(MusicController.musicController._audio.mute);
        // The sound button toggles both sound and music; unmuting saves ON under MUSIC.
        Assert.Equal("ON", PlayerPrefs.GetString("MUSIC"));
    }
}
