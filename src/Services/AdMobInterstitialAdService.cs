/*
 * Wraps a Google Mobile Ads interstitial for the ads service interface. RequestInterstitialAd
 * creates an ad, wires its load, fail and close events, and starts loading. The event handlers
 * post their work through Dispatcher instead of acting inside the SDK callback. InterstitialAdShow
 * shows a loaded ad, attaching the caller's callbacks to that instance, or reports that no ad is
 * available.
 */
using GoogleMobileAds.Common;
using GoogleMobileAds.Api;

namespace Services
{
    /// <summary>
    /// Loads at most one interstitial at a time and drops it once closed or failed to load, so the
    /// next show call requests a new one.
    /// </summary>
    public class AdMobInterstitialAdService : IInterstitialAdService
    {
        const string cAdMobAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        
        private InterstitialAd _interstitialAd;
        
        public string serviceName { get { return "admob"; } }


        public void Init()
        {
            if (_interstitialAd == null)
            {
                RequestInterstitialAd();
            }
        }

        public bool GetIsPrepared()
        {
            return _interstitialAd != null && _interstitialAd.IsLoaded();
        }

        internal void RequestInterstitialAd()
        {
            // A loaded ad is kept. A non-null ad that has not finished loading is replaced by a
            // new request.
            if (_interstitialAd != null && _interstitialAd.IsLoaded())
            {
                return;
            }

            DispatcherInitialize.Init();
            
            AdsManager.Log("AdMob - InterstitialAd request ...");

            _interstitialAd = new InterstitialAd(cAdMobAdUnitId);
            _interstitialAd.OnAdLoaded += (sender, args) => 
                {
                    Dispatcher.instance.Post(() =>
                    {
                        AdsManager.Log("AdMob - InterstitialAd loaded ...");
                    });
                };

            _interstitialAd.OnAdFailedToLoad += (sender, args) => 
                {
                    Dispatcher.instance.Post(() =>
                    {
                        // Destroying and clearing the field makes the next Init or show call
                        // request a fresh ad.
                        _interstitialAd.Destroy();
                        _interstitialAd = null;
                    });
                };

            _interstitialAd.OnAdClosed += (sender, args) => 
                {
                    Dispatcher.instance.Post(() =>
                    {
                        AdsManager.Log("AdMob - InterstitialAd closed ...");
                        _interstitialAd.Destroy();
                        _interstitialAd = null;
                    });
                };


            AdRequest request = new AdRequest.Builder().Build();
            _interstitialAd.LoadAd(request);
        }

        public bool InterstitialAdShow(System.Action onDone, System.Action onNoAdLoaded)
        {
            // A request started here has only begun loading, so whether it shows now depends on
            // the IsLoaded check below.
            if (_interstitialAd == null)
            {
                RequestInterstitialAd();
            }
            
            if (_interstitialAd != null && _interstitialAd.IsLoaded())
            {
                // The caller's handlers go on this ad instance, which is destroyed after closing,
                // so they are not carried over to later ads.
                if (onNoAdLoaded != null)
                {
                    _interstitialAd.OnAdFailedToLoad += (sender, args) => 
                        {
                            Dispatcher.instance.Post(onNoAdLoaded);
                        };
                }

                if (onDone != null)
                {
                    _interstitialAd.OnAdClosed += (sender, args) => 
                        {
                            Dispatcher.instance.Post(onDone);
                        };
                }

                GlobalManager.AnalyticsDesignEvent("Ads", "Show", "AdMob", 0L);
                
                // Records the time of this ad display through AfterPlayActionsManager.
                AfterPlayActionsManager.SetLastAdShownNow();

                _interstitialAd.Show();

                return true;
            }
            else
            {
                // On this path onNoAdLoaded runs synchronously, not posted through Dispatcher.
                if (onNoAdLoaded != null)
                {
                    onNoAdLoaded();
                }
            }

            return false;
        }

        internal bool interstitialAdLoaded { get { return _interstitialAd != null && _interstitialAd.IsLoaded(); } }
    }
}
