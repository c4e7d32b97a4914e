// Stand-in for BRIRARA_Lib, the maker's shared library: ads and analytics only write what they
// would do (no ad network here, so no rewarded video is ever loaded), the tutorial's pointing
// hand, and the rate prompt's settings.
using UnityEngine;

namespace BRIRARA_Lib
{
    public class brirara_Lib
    {
        public static GoogleMobileAdsController googleMobileAdsController = new GoogleMobileAdsController();
        public static FbEvent fbEvent = new FbEvent();
        public static bool isRate = true;
        public static int countLevelRate = 3;
        public static bool isConnectedToInternet = true;
        static GameObject handObject;

        /// <summary>
        /// The pointing hand, made at first use and kept across scene loads.
        /// </summary>
        public static GameObject hand
        {
            get
            {
                if (handObject == null)
                {
                    handObject = new GameObject("Hand");
                    Object.DontDestroyOnLoad(handObject);
                    handObject.SetActive(false);
                }
                return handObject;
            }
        }

        public static void SetActiveHandle(bool value) => hand.SetActive(value);

        public static void Rate() => Debug.Log("[rate] the store page would open");
    }

    public class GoogleMobileAdsController
    {
        public RewardBasedVideo rewardBasedVideo = new RewardBasedVideo();
        public void ShowBanner() => Debug.Log("[ads] banner");
        public void ShowInterstitialAd() => Debug.Log("[ads] interstitial");
        public void ShowRewardVideo() => Debug.Log("[ads] reward video: none loaded");
    }

    public class RewardBasedVideo
    {
        public bool IsLoaded() => false;
    }

    public class FbEvent
    {
        public void LogNameScene(string mode, string level) => Debug.Log("[analytics] scene " + mode + " " + level);
        public void LogLevelWin(string mode, string level) => Debug.Log("[analytics] win " + mode + " " + level);
        public void LogLevelLose(string mode, string level) => Debug.Log("[analytics] lose " + mode + " " + level);
    }
}
