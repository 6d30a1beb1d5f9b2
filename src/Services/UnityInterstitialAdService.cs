/*
 * Implements the interstitial ad service on Unity Ads using its default zone. There is nothing to
 * set up, so the SDK is asked for readiness each time. A show request plays the ad and answers
 * asynchronously through the result callback. That callback reports finished or skipped views to
 * AfterPlayActionsManager after the viewer is done, so the delay counts from the end of the ad
 * rather than its start.
 */
using System;
using UnityEngine.Advertisements;

namespace Services
{
    public class UnityInterstitialAdService : IInterstitialAdService
    {
        public const string cUnityAdsDefaultZoneName = "defaultZone";
        public const string cUnityAdsDoubleRewardZoneName = "rewardedVideoZone";

        public string serviceName
        {
            get { return "unityads"; }
        }

        /// <summary>
        /// Empty because Unity Ads needs no per-service setup here.
        /// </summary>
        public void Init()
        {
        }

        public bool GetIsPrepared()
        {
            return Advertisement.IsReady(cUnityAdsDefaultZoneName);
        }

        public bool InterstitialAdShow(Action onDone, Action onNoAdLoaded)
        {
            AdsManager.Log("Unity Ads - Ad show request");
            // When no ad is ready in the zone, onNoAdLoaded runs at once and false is returned.
            if (Advertisement.IsReady(cUnityAdsDefaultZoneName))
            {
                AdsManager.Log("Unity Ads - Show");
                GlobalManager.AnalyticsDesignEvent("UnityAd", "Show", string.Empty, 0L);
                // Returned as is when Show returns. A result callback that runs after that answers
                // through onDone or, when the ad failed, onNoAdLoaded.
                bool resultBool = true;

                Advertisement.Show(cUnityAdsDefaultZoneName, new ShowOptions
                {
                    resultCallback = (result) =>
                    {
                        switch (result)
                        {
                            // Only a full or skipped view counts as shown for ad timing; a failed
                            // show leaves the delay and the counters as they were.
                            case ShowResult.Finished:
                                AfterPlayActionsManager.SetLastAdShownNow();
                                GlobalManager.AnalyticsDesignEvent("UnityAd", "Finished", string.Empty, 0L);
                                resultBool = true;
                                break;
                            case ShowResult.Failed:
                                resultBool = false;
                                break;
                            case ShowResult.Skipped:
                                AfterPlayActionsManager.SetLastAdShownNow();
                                GlobalManager.AnalyticsDesignEvent("UnityAd", "Skipped", string.Empty, 0L);
                                resultBool = false;
                                break;
                            default:
                                break;
                        }

                        // A failed show answers through onNoAdLoaded; Finished, Skipped and any
                        // other result answer through onDone.
                        Action answer = result == ShowResult.Failed ? onNoAdLoaded : onDone;
                        if (answer != null)
                        {
                            answer();
                        }
                    }
                });

                return resultBool;
            }

            if (onNoAdLoaded != null)
            {
                onNoAdLoaded();
            }

            return false;
        }
    }
}
