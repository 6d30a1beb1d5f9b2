// Stand-in for the Google Mobile Ads SDK (ad service, not available here): an interstitial ad.
// LoadAd loads at once and raises OnAdLoaded (or OnAdFailedToLoad when a test has set standInNoFill);
// Show "shows" a loaded ad and raises OnAdClosed straight away, as if the player closed it. What was
// loaded and shown is recorded in public static lists that tests can read and clear.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class InterstitialAd
    {
        // Test-only, not part of the SDK: the ad unit id of every LoadAd call, in order.
        public static readonly List<string> standInLoadRequests = new List<string>();

        // Test-only, not part of the SDK: the ad unit id of every ad that Show displayed, in order.
        public static readonly List<string> standInShown = new List<string>();

        // Test-only, not part of the SDK: when a test sets it to true, LoadAd finds no ad and raises
        // OnAdFailedToLoad instead of OnAdLoaded. False by default.
        public static bool standInNoFill;

        private readonly string _adUnitId;
        private bool _loaded;
        private bool _destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            standInLoadRequests.Add(_adUnitId);
            if (_destroyed)
            {
                return;
            }

            if (standInNoFill)
            {
                _loaded = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
                return;
            }

            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        public void Show()
        {
            if (!_loaded || _destroyed)
            {
                return;
            }

            // An interstitial is shown once; a new one has to be loaded for the next show.
            _loaded = false;
            standInShown.Add(_adUnitId);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            _destroyed = true;
            _loaded = false;
        }
    }
}
