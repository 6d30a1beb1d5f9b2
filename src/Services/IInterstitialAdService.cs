using System;

namespace Services
{
    /// <summary>
    /// One interstitial network as AdsManager sees it. serviceName is the key of the network's weight
    /// in the "ad_services_weights" title data.
    /// </summary>
    public interface IInterstitialAdService
    {
        string serviceName { get; }

        void Init();

        bool GetIsPrepared();

        bool InterstitialAdShow(Action onDone, Action onNoAdLoaded);
    }
}
