using System;
using System.Collections.Generic;
using LitJson;
using Soomla.Store;
using UnityEngine;

namespace Services
{
    /// <summary>
    /// Owns the interstitial networks. A show goes to one network that has an ad ready, chosen at
    /// random in proportion to the weights from the "ad_services_weights" title data (JSON such as
    /// {"admob":2,"chartboost":1,"unityads":1}, keyed by serviceName). With no such data every
    /// network weighs 1; once data is given, a network it does not name weighs 0.
    /// </summary>
    public static class AdsManager
    {
        private const string cWeightsPrefsKey = "ad_services_weights";

        private static IInterstitialAdService[] _services;
        private static Dictionary<string, float> _weights;

        static AdsManager()
        {
            ReadWeights();
        }

        /// <summary>
        /// True once the player owns the no-ads lifetime item (Soomla gives it when the market
        /// purchase completes; StoreHelper then reports it to PlayFab).
        /// </summary>
        public static bool noAdsModeEnabled
        {
            get { return StoreInventory.GetItemBalance(StoreAssets.NO_ADS_LIFETIME_PRODUCT_ID) > 0; }
        }

        public static void Log(string message)
        {
            if (Constants.isTesterBuild || Debug.isDebugBuild)
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Called after PlayFab title data has been stored in PlayerPrefs. Title data comes right after
        /// login at start, so the networks are also created here and begin loading their ads.
        /// </summary>
        public static void UpdateWeights()
        {
            ReadWeights();

            if (!noAdsModeEnabled)
            {
                InitServices();
            }
        }

        /// <summary>
        /// Returns true when a network took the show; then exactly one of the callbacks runs, once,
        /// when the ad ends (or at once, if the network answers before returning). Returns false, with
        /// neither callback run, when no network has an ad ready or the network refused it: the caller
        /// goes on by itself.
        /// </summary>
        public static bool InterstitialAdShow(Action onDone, Action onNoAdLoaded)
        {
            if (noAdsModeEnabled)
            {
                return false;
            }

            // Init again on every show: a network whose last ad was used up requests the next one.
            InitServices();

            var service = ChooseReadyService();
            if (service == null)
            {
                Log("Ads - no interstitial ready");
                return false;
            }

            Log("Ads - interstitial show by " + service.serviceName);
            var callbacks = new ShowCallbacks(onDone, onNoAdLoaded);
            bool shown = service.InterstitialAdShow(callbacks.Done, callbacks.NoAdLoaded);
            return callbacks.ServiceReturned(shown);
        }

        private static void InitServices()
        {
            if (_services == null)
            {
                _services = new IInterstitialAdService[]
                {
                    new AdMobInterstitialAdService(),
                    new ChartboostInterstitialAdService(),
                    new UnityInterstitialAdService()
                };
            }

            foreach (var service in _services)
            {
                service.Init();
            }
        }

        private static float GetWeight(IInterstitialAdService service)
        {
            if (_weights == null)
            {
                return 1f;
            }

            float weight;
            return _weights.TryGetValue(service.serviceName, out weight) ? weight : 0f;
        }

        private static IInterstitialAdService ChooseReadyService()
        {
            var ready = new List<IInterstitialAdService>();
            float weightsSum = 0f;
            foreach (var service in _services)
            {
                if (GetWeight(service) > 0f && service.GetIsPrepared())
                {
                    ready.Add(service);
                    weightsSum += GetWeight(service);
                }
            }

            if (ready.Count == 0)
            {
                return null;
            }

            float pick = UnityEngine.Random.Range(0f, weightsSum);
            foreach (var service in ready)
            {
                pick -= GetWeight(service);
                if (pick < 0f)
                {
                    return service;
                }
            }

            return ready[ready.Count - 1];
        }

        private static void ReadWeights()
        {
            var weightsStr = PlayerPrefs.GetString(cWeightsPrefsKey);
            if (String.IsNullOrEmpty(weightsStr))
            {
                return;
            }

            try
            {
                var weightsData = JsonMapper.ToObject(weightsStr);
                var weights = new Dictionary<string, float>();
                foreach (var name in weightsData.Keys)
                {
                    var value = weightsData[name];
                    if (value.IsInt)
                    {
                        weights[name] = (int)value;
                    }
                    else if (value.IsLong)
                    {
                        weights[name] = (long)value;
                    }
                    else if (value.IsDouble)
                    {
                        weights[name] = (float)(double)value;
                    }
                }

                _weights = weights;
            }
            catch (Exception exception)
            {
                // Bad data leaves the current weights as they are.
                Debug.LogWarning("Error during configure ad weights from '" + cWeightsPrefsKey + "'! Exception: " + exception.Message);
            }
        }

        /// <summary>
        /// Networks answer a show differently: at once or later, sometimes with both callbacks, and
        /// some call back and still return false. This lets the caller's action run exactly once:
        /// after a true return, on the first callback; after a false return, never (the caller runs
        /// its own fallback).
        /// </summary>
        private class ShowCallbacks
        {
            private readonly Action _onDone;
            private readonly Action _onNoAdLoaded;
            private bool _returned;
            private bool _finished;
            private bool _answeredEarly;
            private Action _earlyAnswer;

            public ShowCallbacks(Action onDone, Action onNoAdLoaded)
            {
                _onDone = onDone;
                _onNoAdLoaded = onNoAdLoaded;
            }

            public void Done()
            {
                Answer(_onDone);
            }

            public void NoAdLoaded()
            {
                Answer(_onNoAdLoaded);
            }

            public bool ServiceReturned(bool shown)
            {
                _returned = true;
                if (!shown)
                {
                    _finished = true;
                    return false;
                }

                if (_answeredEarly)
                {
                    Run(_earlyAnswer);
                }

                return true;
            }

            private void Answer(Action action)
            {
                if (_finished)
                {
                    return;
                }

                if (!_returned)
                {
                    // Held until the network has said whether it showed the ad.
                    if (!_answeredEarly)
                    {
                        _answeredEarly = true;
                        _earlyAnswer = action;
                    }
                    return;
                }

                Run(action);
            }

            private void Run(Action action)
            {
                _finished = true;
                if (action != null)
                {
                    action();
                }
            }
        }
    }
}
