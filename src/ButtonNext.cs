/*
 * Handles mouse clicks on a next button: each accepted click plays a sound and shows an
 * interstitial ad, and only a won game with the win popup open advances the level and loads
 * MainLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonNext : MonoBehaviour {
    private bool isClick = false;

    private void OnMouseDown() {
        // Drops clicks during the 0.5 second lockout that ClickButton sets.
        if (isClick) return;
        StartCoroutine(ClickButton());

        SoundController.soundController.ButtonClick_1();

        BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
        

        if (Units.state == Units.StateGame.GAME_WIN && LineCreator.lineCreator.showPopup == LineCreator.ShowPopup.gamewin) {
            Units.LEVEL++;
            SceneManager.LoadSceneAsync("MainLevel");             
        }
    }

    IEnumerator ClickButton() {
        isClick = true;
        yield return new WaitForSeconds(0.5f);
        isClick = false;
    }
}
