/*
 * Runs the in-level HUD: the level label, the timer text, the sound toggle, and the pause, retry,
 * hint, win and lose popups. Awake stores a static reference so other scripts can call in, for
 * example ShowPopupWin, ShowLose, UpdateTime and EffectTime. Opening a popup sets popupShow and
 * Units.state, turns on panelPopup and tweens the panel in with LeanTween. Closing tweens it out,
 * and the completion callback restores the state. Update sends Escape to the close action chosen
 * by popupShow. A hint costs 25 coins or is offered through a rewarded video, and showHint and
 * reward keep the hint state until a Time_Trial replay clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BRIRARA_Lib;
public class HandleTop : MonoBehaviour
{
    /// <summary>
    /// Singleton reference assigned in Awake, so the most recently woken instance is the one other
    /// scripts reach.
    /// </summary>
    public static HandleTop handleTop;
    public Text txtLevel, txtTime, txtTimeEffect;
    public RectTransform rtTimeEffect;
    /// <summary>
    /// objTime is shown only in Time_Trial mode, and objHint is hidden in Traps mode, both in
    /// Start.
    /// </summary>
    public GameObject objTime, objEffectTimeHint, objEffectEnemies, objHint, panelPopup;
    /// <summary>
    /// These panels slide vertically: after closing they are parked at y = 1920, they tween to 0 to
    /// show and to -1920 to hide.
    /// </summary>
    public RectTransform rtPause, rtReplay, rtWin;
    /// <summary>
    /// The hint panel is a GameObject animated by scale rather than position: it scales to one when
    /// shown and to zero when hidden.
    /// </summary>
    public GameObject rtHint;
    public RectTransform rtLose;

    public GameObject objNoVideo, objVideo;

    public Text txtDescriptionHint, txtCoin;
    /// <summary>
    /// Shown for one second by ShowTextNotEnoughtCoin when a purchase lacks coins.
    /// </summary>
    public GameObject notEnoughtCoin;

    /// <summary>
    /// Index 0 is the sound-on sprite and index 1 the sound-off sprite, as SetSpriteSound and
    /// ButtonSound use them.
    /// </summary>
    public Sprite[] sSound;
    public Image imgSound;
    /// <summary>
    /// False only when both SOUND and MUSIC prefs read "OFF"; ButtonSound flips it.
    /// </summary>
    bool isSound;
    public RectTransform rtNext;
    /// <summary>
    /// The popup currently treated as open; the Escape handling in Update and the pause toggle in
    /// ButtonPause branch on it.
    /// </summary>
    PopupShow popupShow;
    /// <summary>
    /// Popup tween length in seconds; the hint panel uses fractions of it, 0.375 s to show and 0.25
    /// s to hide.
    /// </summary>
    float timeShowPopup = 0.5f;
    /// <summary>
    /// Blocks re-entry into ButtonPause while a pause tween is running; only the tween's completion
    /// callback clears it.
    /// </summary>
    bool clickPause;
    /// <summary>
    /// Set by Reward and checked by ShowPopupHint, so a hint can be taken once per round.
    /// </summary>
    bool showHint;
    enum PopupShow
    {
        none,
        win,
        lose,
        pause,
        retry,
        hint
    }
    private void Awake()
    {
        handleTop = this;
        // Logs the scene under the mode name and a label such as "Level_3", then shows the banner
        // ad.
        brirara_Lib.fbEvent.LogNameScene(GameManager.modeGame.ToString(),"Level_"+GameManager.NUMBER_LEVEL.ToString());
        brirara_Lib.googleMobileAdsController.ShowBanner();
    }
    void Start()
    {
        UpdateLevel();
        SetSpriteSound();

        if (GameManager.modeGame == GameManager.ModeGame.Time_Trial)
        {
            objTime.SetActive(true);
        }
        if(GameManager.modeGame == GameManager.ModeGame.Traps)
        {
            objHint.SetActive(false);
        }
    }
    /// <summary>
    /// Set by Reward in Enemies and Time_Trial modes; while true, closing the hint popup does not
    /// put Units.state back to GAME_PLAY, and TimeRunEffect restores it itself after adding the
    /// time.
    /// </summary>
    bool reward;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
             // The pause popup has no case of its own: it falls to the default, and ButtonPause
             // toggles it closed, or opens it when nothing is shown.
             switch(popupShow)
             {
                 case PopupShow.win:
                    ButtonHomeWin();
                 break;
                 case PopupShow.lose:
                    Button_HomeLose();
                 break;
                 case PopupShow.retry:
                    ButtonNoRetry();
                 break;
                 case PopupShow.hint:
                    HideHint();
                 break;
                 default:
                    ButtonPause();
                 break;
             }
            
        }
    }
    public IEnumerator StartGame()
    {
        // Waits 0.25 s before hiding the overlay and switching the game to GAME_PLAY.
        yield return new WaitForSeconds(0.25f);
        panelPopup.SetActive(false);
        Units.state = Units.StateGame.GAME_PLAY;
    }
    public void SetSpriteSound()
    {
        // PlayerPrefs returns an empty string for a missing key, so sound counts as on unless both
        // keys are explicitly "OFF".
        if (PlayerPrefs.GetString("SOUND").Equals("OFF") && PlayerPrefs.GetString("MUSIC").Equals("OFF"))
        {
            imgSound.sprite = sSound[1];
            isSound = false;
        }
        else
        {
            imgSound.sprite = sSound[0];
            isSound = true;
        }
    }
    public void ButtonPause()
    {
        // While HELPGAME is 1, the pause button does nothing.
        if (PlayerPrefs.GetInt("HELPGAME") == 1)
            return;
        if (clickPause)
            return;
        clickPause = true;
        // The game pauses at once, but popupShow becomes pause only when the slide-in ends; an
        // Escape during the tween reaches ButtonPause and is dropped by clickPause.
        if (popupShow == PopupShow.none)
        {
            SoundController.soundController.ButtonClick_1(0);
            Units.state = Units.StateGame.GAME_PAUSE;
            panelPopup.SetActive(true);
            rtPause.gameObject.SetActive(true);
            LeanTween.moveY(rtPause, 0, timeShowPopup).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
            {
                popupShow = PopupShow.pause;
                clickPause = false;
            });
        }
        else if (popupShow == PopupShow.pause)
        {
            // Closing: the panel slides down to -1920, then the callback resumes play and parks
            // the panel back at y = 1920 for the next slide-in.
            LeanTween.moveY(rtPause, -1920, timeShowPopup).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
            {
                popupShow = PopupShow.none;
                Units.state = Units.StateGame.GAME_PLAY;
                panelPopup.SetActive(false);
                rtPause.gameObject.SetActive(false);
                rtPause.anchoredPosition = new Vector3(0, 1920, 0);
                clickPause = false;
            });
        }
    }
    public void ButtonHome()
    {
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        LoadingHandle.loadingHandle.LoadingScene("Home");
    }
    public void ButtonPlay()
    {
        SoundController.soundController.ButtonClick_2();
        // Resumes by reusing ButtonPause's toggle, which closes the pause panel when popupShow is
        // pause.
        ButtonPause();
    }
    public void ButtonSound()
    {
        SoundController.soundController.ButtonClick_2();
        // Sound and music are toggled together: both prefs are written and both audio sources are
        // muted or unmuted.
        if (isSound)
        {
            isSound = false;
            imgSound.sprite = sSound[1];
            PlayerPrefs.SetString("SOUND", "OFF");
            PlayerPrefs.SetString("MUSIC", "OFF");
            SoundController.soundController._audio.mute = true;
            MusicController.musicController._audio.mute = true;
        }
        else
        {
            isSound = true;
            imgSound.sprite = sSound[0];
            PlayerPrefs.SetString("SOUND", "ON");
            PlayerPrefs.SetString("MUSIC", "ON");
            SoundController.soundController._audio.mute = false;
            MusicController.musicController._audio.mute = false;
        }
    }
    public void ButtonRetry()
    {
        if (PlayerPrefs.GetInt("HELPGAME") == 1)
            return;
        // The retry prompt can open only during GAME_PLAY; unlike pause, no click guard is used.
        if (Units.state == Units.StateGame.GAME_PLAY)
        {
            SoundController.soundController.ButtonClick_1(0);
            // popupShow is set before the tween, so an Escape during the slide-in already goes to
            // ButtonNoRetry.
            popupShow = PopupShow.retry;
            Units.state = Units.StateGame.GAME_PAUSE;
            panelPopup.SetActive(true);
            rtReplay.gameObject.SetActive(true);
            LeanTween.moveY(rtReplay, 0, timeShowPopup).setEase(LeanTweenType.easeOutCubic);
        }
    }
    public void ButtonYesRetry()
    {
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        // Reloads MainLevel with NUMBER_LEVEL unchanged, which restarts the same level.
        LoadingHandle.loadingHandle.LoadingScene("MainLevel");
    }
    public void ButtonNoRetry()
    {
        SoundController.soundController.ButtonClick_2();
        LeanTween.moveY(rtReplay, -1920, timeShowPopup).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            popupShow = PopupShow.none;
            Units.state = Units.StateGame.GAME_PLAY;
            panelPopup.SetActive(false);
            rtReplay.gameObject.SetActive(false);
            rtReplay.anchoredPosition = new Vector3(0, 1920, 0);
        });
    }
    public void Button_Hint()
    {
        if (PlayerPrefs.GetInt("HELPGAME") == 1)
        {
            return;
        }
        ShowPopupHint();
    }
    public void ShowPopupHint()
    {
        // After a hint has been granted this round, the popup stays closed.
        if (showHint)
        {
            return;
        }
        SoundController.soundController.ButtonClick_1(0);
        popupShow = PopupShow.hint;
        Units.state = Units.StateGame.GAME_PAUSE;
        panelPopup.SetActive(true);
        rtHint.SetActive(true);
        txtCoin.text = PlayerPrefs.GetInt("Coins").ToString();
        // Picks the video or no-video button based on whether a rewarded video is loaded when the
        // popup opens.
        if (!brirara_Lib.googleMobileAdsController.rewardBasedVideo.IsLoaded())
        {
            objNoVideo.SetActive(true);
            objVideo.SetActive(false);
        }
        else
        {
            objVideo.SetActive(true);
            objNoVideo.SetActive(false);
        }
        SetTextDescription();
        LeanTween.scale(rtHint, Vector3.one, timeShowPopup * 0.75f).setEase(LeanTweenType.easeOutCubic);
    }
    public void SetTextDescription()
    {
        // Modes without a case here, such as Traps, leave the text as it was.
        switch (GameManager.modeGame)
        {
            case GameManager.ModeGame.Classic:
            case GameManager.ModeGame.Ice_Floor:
                txtDescriptionHint.text = "A road segment will be built.";
                break;
            case GameManager.ModeGame.Enemies:
                txtDescriptionHint.text = "Kill all Enemies";
                break;
            case GameManager.ModeGame.Time_Trial:
                txtDescriptionHint.text = "+15 seconds";
                break;
        }
    }
    public void HideHint()
    {
        SoundController.soundController.ButtonClick_2();
        // Shrinks the panel over 0.25 s; the callback resumes play only when no reward is in
        // progress.
        LeanTween.scale(rtHint, Vector3.zero, timeShowPopup / 2).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            popupShow = PopupShow.none;
            if (!reward)
            {
                Units.state = Units.StateGame.GAME_PLAY;
            }
            panelPopup.SetActive(false);
            rtHint.gameObject.SetActive(false);
        });
    }
    public void HideHintVideo()
    {
        // Same as HideHint but without the click sound and with a 0.125 s delay before shrinking.
        LeanTween.scale(rtHint, Vector3.zero, timeShowPopup / 2).setDelay(timeShowPopup / 4).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {
            popupShow = PopupShow.none;
            if (!reward)
            {
                Units.state = Units.StateGame.GAME_PLAY;
            }
            panelPopup.SetActive(false);
            rtHint.gameObject.SetActive(false);
        });
    }
    public void Button_Buy()
    {
        SoundController.soundController.ButtonClick_2();
        // A hint costs 25 coins; for example, 30 coins leaves 5 after purchase.
        if (PlayerPrefs.GetInt("Coins") >= 25)
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - 25);
            txtCoin.text = PlayerPrefs.GetInt("Coins").ToString();
            // Reward runs before HideHint, so reward is already set when the hide callback checks
            // it.
            Reward();
            HideHint();
        }
        else
        {
            StartCoroutine(ShowTextNotEnoughtCoin());
        }
    }
    public void Button_WatchVideo()
    {
        SoundController.soundController.ButtonClick_2();
        // Only requests the rewarded video; granting the hint is not done here.
        brirara_Lib.googleMobileAdsController.ShowRewardVideo();
    }
    public void Reward()
    {
        showHint = true;
        switch (GameManager.modeGame)
        {
            case GameManager.ModeGame.Classic:
            case GameManager.ModeGame.Ice_Floor:
                // Classic and Ice_Floor show the help line and leave reward false, so closing the
                // hint resumes play right away.
                GamePlayController.gamePlayController.mapHandle.lineHelp.SetActive(true);
                break;
            case GameManager.ModeGame.Enemies:
                reward = true;
                GamePlayController.gamePlayController.mapHandle.DestroyEnemies();
                break;
            case GameManager.ModeGame.Time_Trial:
                reward = true;
                StartCoroutine(TimeRunEffect());
                break;
        }
    }
    IEnumerator TimeRunEffect()
    {
        // Waits 0.25 s, plays the sound and effect, and waits 0.25 s more. It then counts the
        // displayed time up by one per frame for 15 frames, so 20 shows 21 up to 35. After that it
        // adds 15 to the real timer, waits 0.5 s and resumes play.
        yield return new WaitForSeconds(timeShowPopup / 2);
        SoundController.soundController.GetTime();
        CreateEffectTimeHint();
        yield return new WaitForSeconds(timeShowPopup / 2);
        int timeCurrent = GamePlayController.gamePlayController.timeTrial;
        for (int i = 0; i < 15; i++)
        {
            timeCurrent++;
            txtTime.text = timeCurrent.ToString();
            yield return null;
        }
        GamePlayController.gamePlayController.timeTrial += 15;
        yield return new WaitForSeconds(0.5f);
        Units.state = Units.StateGame.GAME_PLAY;
    }
    public void CreateEffectTimeHint()
    {
        GameObject effect = Instantiate(objEffectTimeHint, txtTime.transform.position, Quaternion.identity);
        // The spawned effect is destroyed after one second.
        Destroy(effect, 1f);
    }
    public void CreateEffectKillEnemies(Vector3 position)
    {
        GameObject effect = Instantiate(objEffectEnemies, position, Quaternion.identity);
        // The kill effect is destroyed after 0.75 s.
        Destroy(effect, 0.75f);
    }
    public IEnumerator ShowTextNotEnoughtCoin()
    {
        notEnoughtCoin.SetActive(true);
        yield return new WaitForSeconds(1);
        notEnoughtCoin.SetActive(false);
    }
    public void ShowFullAds()
    {
        // Interstitials are shown only from level 2 onward.
        if (GameManager.NUMBER_LEVEL > 1)
            brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
    }
    public void ShowPopupWin()
    {
        SoundController.soundController.SoundWin();
        popupShow = PopupShow.win;
        // The best level is stored per modeGameCircle and only raised; for example, a best of 7 is
        // kept after winning level 5.
        if (GameManager.GetBestLevel(GameManager.modeGameCircle) < GameManager.NUMBER_LEVEL)
        {
            GameManager.SaveBestLevel(GameManager.modeGameCircle, GameManager.NUMBER_LEVEL);
        }
        Units.state = Units.StateGame.GAME_WIN;
        panelPopup.SetActive(true);
        rtWin.gameObject.SetActive(true);
        LeanTween.moveY(rtWin, 0, timeShowPopup).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            // Once the win panel has arrived, the pointing hand is placed on the Next button.
            HandleHand(rtNext.transform.position);
        });
        PoolingManager.poolingManager.CreateEffectFireWorld();
    }
    public void HandleHand(Vector2 position)
    {
        // Starts the hand offset by (+0.25, -0.5) from the target and ping-pongs it to (+0.1,
        // -0.15) every 0.5 s without end; each button that leaves the win popup hides it.
        brirara_Lib.SetActiveHandle(true);
        brirara_Lib.hand.transform.position = new Vector3(position.x + 0.25f, position.y - 0.5f, 0);
        LeanTween.move(brirara_Lib.hand,new Vector3(position.x + 0.1f, position.y -0.15f,0),0.5f).setLoopPingPong().setRepeat(-1);
    }
    public void ButtonHomeWin()
    {
        brirara_Lib.SetActiveHandle(false);
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        LoadingHandle.loadingHandle.LoadingScene("Home");
    }
    public void ButtonNext()
    {
        brirara_Lib.SetActiveHandle(false);
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        // Increments, then clamps to the mode's range: level 100 in Classic stays 100, and
        // Ice_Floor caps at 45.
        GameManager.NUMBER_LEVEL++;

        switch (GameManager.modeGame)
        {
            case GameManager.ModeGame.Classic:
            case GameManager.ModeGame.Enemies:
            case GameManager.ModeGame.Time_Trial:
            case GameManager.ModeGame.Traps:
                GameManager.NUMBER_LEVEL = Mathf.Clamp(GameManager.NUMBER_LEVEL, 1, 100);
                break;

            case GameManager.ModeGame.Ice_Floor:
                GameManager.NUMBER_LEVEL = Mathf.Clamp(GameManager.NUMBER_LEVEL, 1, 45);
                break;
        }

        LoadingHandle.loadingHandle.LoadingScene("MainLevel");
    }
    public void ButtonReplay()
    {
        brirara_Lib.SetActiveHandle(false);
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        // Slides the win panel out, parks it at y = 1920, then runs the shared replay logic.
        LeanTween.moveY(rtWin, -1920, timeShowPopup).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {

            panelPopup.SetActive(false);
            rtWin.gameObject.SetActive(false);
            rtWin.anchoredPosition = new Vector3(0, 1920, 0);
            ButtonReplayWin();
        });
    }
    public void ButtonReplayWin()
    {
        popupShow = PopupShow.none;
        // Shared by the win and lose replay buttons. GAME_LOSE stops InputHandle from taking
        // swipes until play resumes. Time_Trial restarts in the same scene, and other modes reload
        // MainLevel.
        Units.state = Units.StateGame.GAME_LOSE;
        if (GameManager.modeGame == GameManager.ModeGame.Time_Trial)
        {
            // Each replay mirrors the map on alternate axes: with rotateMap false it flips y and
            // sets the flag, and the next replay flips x and clears it.
            if (Units.rotateMap)
            {
                Units.rotateMap = false;
                Vector3 scale = GamePlayController.gamePlayController.mapHandle.tfContainer.localScale;
                GamePlayController.gamePlayController.mapHandle.tfContainer.localScale = new Vector3(-scale.x, scale.y, scale.z);
            }
            else
            {
                Units.rotateMap = true;
                Vector3 scale = GamePlayController.gamePlayController.mapHandle.tfContainer.localScale;
                GamePlayController.gamePlayController.mapHandle.tfContainer.localScale = new Vector3(scale.x, -scale.y, scale.z);
            }
            // Stops the timer and resets the start, finish and ball direction before play resumes
            // one second later.
            GamePlayController.gamePlayController.StopTime();
            GamePlayController.gamePlayController.mapHandle.SetStart_Finish();
            GamePlayController.gamePlayController.ball.ResetLineRender();
            GamePlayController.gamePlayController.ball.SetEnableDir();
            GamePlayController.gamePlayController.ball.SetActiveDir();
            LeanTween.delayedCall(1f, () =>
            {
                Units.state = Units.StateGame.GAME_PLAY;
                // Clearing showHint and reward lets the replayed round buy a hint again.
                showHint = false;
                reward = false;
                GamePlayController.gamePlayController.stopTime = false;
                if(GameManager.modeGame == GameManager.ModeGame.Time_Trial)
                {
                    StartCoroutine(GamePlayController.gamePlayController.StartModeTime());
                }
            });
        }
        else
            LoadingHandle.loadingHandle.LoadingScene("MainLevel");
    }
    public void ShowLose()
    {
        // No lose sound is played in Time_Trial mode.
        if (GameManager.modeGame != GameManager.ModeGame.Time_Trial){
            SoundController.soundController.SoundLose();
        }
        // popupShow is set right away, so Escape from the lose popup goes home.
        popupShow = PopupShow.lose;
        Units.state = Units.StateGame.GAME_LOSE;
        panelPopup.SetActive(true);
        rtLose.gameObject.SetActive(true);
        LeanTween.moveY(rtLose, 0, timeShowPopup).setEase(LeanTweenType.easeOutCubic);
    }
    public void Button_HomeLose()
    {
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        LoadingHandle.loadingHandle.LoadingScene("Home");
    }
    public void Button_ReplayLose()
    {
        ShowFullAds();
        SoundController.soundController.ButtonClick_2();
        // Slides the lose panel out, parks it at y = 1920, then reuses the win-replay logic.
        LeanTween.moveY(rtLose, -1920, timeShowPopup).setEase(LeanTweenType.easeInCubic).setOnComplete(() =>
        {

            panelPopup.SetActive(false);
            rtLose.gameObject.SetActive(false);
            rtLose.anchoredPosition = new Vector3(0, 1920, 0);
            ButtonReplayWin();
        });
    }
    public void UpdateLevel()
    {
        // Shows, for example, "Classic - 12".
        txtLevel.text = GameManager.modeGame.ToString() + " - " + GameManager.NUMBER_LEVEL.ToString();
    }
    public void UpdateTime(int time)
    {
        txtTime.text = time.ToString();
    }
    public void EffectTime(int time)
    {
        // Grows the number to 2.75 times its size while fading it out over 0.5 s. The callback
        // resets its scale and opaque color and hides it, ready for the next call.
        txtTimeEffect.gameObject.SetActive(true);
        txtTimeEffect.text = time.ToString();
        LeanTween.scale(txtTimeEffect.gameObject, 2.75f * Vector3.one, 0.5f);
        LeanTween.alphaText(rtTimeEffect, 0, 0.5f).setOnComplete(() =>
        {
            txtTimeEffect.transform.localScale = Vector3.one;
            txtTimeEffect.color = new Color32(240, 15, 80, 255);
            txtTimeEffect.gameObject.SetActive(false);
        });
    }
}
