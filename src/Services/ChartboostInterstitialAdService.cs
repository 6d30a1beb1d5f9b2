/*
 * Wraps the Chartboost SDK as an interstitial ad service at the SDK's default location. Init finds
 * or creates the Chartboost object, starts caching an ad and subscribes to the SDK's static
 * events. InterstitialAdShow stores the caller's callbacks and starts the display; the close,
 * dismiss or failure events later route to one of those callbacks through InterstitialAdDone. A
 * display event reports the show to AfterPlayActionsManager, so its delay starts when the ad
 * appears.
 */
using System;
using ChartboostSDK;
using UnityEngine;

namespace Services
{
    public class ChartboostInterstitialAdService : IInterstitialAdService
    {
        private Chartboost _chartboost;
        private bool _initialized;
        /// <summary>
        /// Set by a load-failure event and cleared just before each show, so InterstitialAdDone
        /// picks onNoAdLoaded only when a failure arrived after the show began.
        /// </summary>
        private bool _loadFail;
        private Action _onDoneAction;
        private Action _onNoAdLoadedAction;
        /// <summary>
        /// Stamped at construction, so the 20-second retry window in GetIsPrepared counts from then
        /// until the first request.
        /// </summary>
        private float _lastRequestSentTime = Time.realtimeSinceStartup;

        public string serviceName
        {
            get { return "chartboost"; }
        }

        public void Init()
        {
            if (_chartboost == null)
            {
                _chartboost = UnityEngine.Object.FindObjectOfType<Chartboost>();
                if (_chartboost == null)
                {
                    _chartboost = Chartboost.Create();
                }

                Chartboost.setShouldPrefetchVideoContent(true);
                RequestInterstitialAd();
            }

            // The SDK events are static, so this guard keeps repeated Init calls from adding
            // duplicate handlers that would run the callbacks more than once.
            if (_initialized == false)
            {
                _initialized = true;
                Chartboost.didCloseInterstitial += (location) => { InterstitialAdDone(); };
                Chartboost.didDismissInterstitial += (location) => { InterstitialAdDone(); };
                Chartboost.didCacheInterstitial += (location) => { AdsManager.Log("Chartboost - interstitial cached"); };
                Chartboost.didFailToLoadInterstitial += (location, error) =>
                {
                    _loadFail = true;

                    // These two errors count as an ordinary lack of ads and only go to the ads
                    // log; any other error is logged as a warning.
                    if (error == CBImpressionError.NoAdFound || error == CBImpressionError.PrefetchingIncomplete)
                    {
                        AdsManager.Log("Chartboost - can't load interstitial Reason: " + error);
                    }
                    else
                    {
                        Debug.LogWarning("Chartboost - fail to load interstitial Error: " + error);
                    }
                };

                Chartboost.didDisplayInterstitial += (location) => { AfterPlayActionsManager.SetLastAdShownNow(); };
            }
        }

        public bool GetIsPrepared()
        {
            bool isAvailable = (_chartboost != null && Chartboost.hasInterstitial(CBLocation.Default));
            // Retries caching at most once per 20 seconds while no ad is ready, so polling this
            // method does not flood the SDK with requests.
            if (Time.realtimeSinceStartup - _lastRequestSentTime > 20.0f && isAvailable == false)
            {
                RequestInterstitialAd();
            }

            return isAvailable;
        }

        /// <summary>
        /// Runs on close and on dismiss alike; the callbacks are cleared afterwards, so a second
        /// event for the same show calls nothing.
        /// </summary>
        private void InterstitialAdDone()
        {
            if (_loadFail)
            {
                if (_onNoAdLoadedAction != null)
                {
                    _onNoAdLoadedAction();
                }
            }
            else
            {
                if (_onDoneAction != null)
                {
                    _onDoneAction();
                }
            }

            // cleanup
            _onDoneAction = null;
            _onNoAdLoadedAction = null;
        }

        internal void RequestInterstitialAd()
        {
            // Skips the request when an ad is already cached, which also keeps
            // _lastRequestSentTime from moving.
            if (_chartboost != null && Chartboost.hasInterstitial(CBLocation.Default))
            {
                return;
            }

            AdsManager.Log("Chartboost - Interstitial cache request ...");
            Chartboost.cacheInterstitial(CBLocation.Default);
            _lastRequestSentTime = Time.realtimeSinceStartup;
        }

        public bool InterstitialAdShow(Action onDone, Action onNoAdLoaded)
        {
            if (_chartboost != null && Chartboost.hasInterstitial(CBLocation.Default) == false)
            {
                // reload ad 
                RequestInterstitialAd();
            }

            if (_chartboost != null && Chartboost.hasInterstitial(CBLocation.Default))
            {
                GlobalManager.AnalyticsDesignEvent("Ads", "Show", "Chartboost", 0L);

                // The callbacks are stored only once an ad is ready; when none is, onNoAdLoaded
                // runs right away below and nothing is kept for later events.
                _onDoneAction = onDone;
                _onNoAdLoadedAction = onNoAdLoaded;
                _loadFail = false;
                Chartboost.showInterstitial(CBLocation.Default);
                return true;
            }

            if (onNoAdLoaded != null)
            {
                onNoAdLoaded();
            }

            return false;
        }
    }
}
