// Stand-in for the Chartboost SDK (ad service, not available here): interstitial ads by location.
// cacheInterstitial caches an ad at once and raises didCacheInterstitial (or didFailToLoadInterstitial
// with NoAdFound when a test has set standInNoFill); showInterstitial "shows" a cached ad, raising
// didDisplayInterstitial and then didCloseInterstitial and didDismissInterstitial, as if the player
// closed it. Requests and shows are recorded in public static lists that tests can read and clear.
// Chartboost is partial: the analytics members (isInitialized, trackLevelInfo) are in
// ChartboostAnalytics.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        NoAdFound,
        PrefetchingIncomplete
    }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();

        private CBLocation()
        {
        }
    }

    public partial class Chartboost : MonoBehaviour
    {
        // Test-only, not part of the SDK: the location of every cacheInterstitial call, in order.
        public static readonly List<CBLocation> standInCacheRequests = new List<CBLocation>();

        // Test-only, not part of the SDK: the location of every interstitial that was shown, in order.
        public static readonly List<CBLocation> standInShown = new List<CBLocation>();

        // Test-only, not part of the SDK: when a test sets it to true, cacheInterstitial finds no ad
        // and raises didFailToLoadInterstitial with NoAdFound. False by default.
        public static bool standInNoFill;

        // Test-only, not part of the SDK: the last value given to setShouldPrefetchVideoContent.
        public static bool standInShouldPrefetchVideoContent { get; private set; }

        private static readonly HashSet<CBLocation> _cachedInterstitials = new HashSet<CBLocation>();

        public static event Action<CBLocation> didCacheInterstitial;

        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

        public static event Action<CBLocation> didDisplayInterstitial;

        public static event Action<CBLocation> didCloseInterstitial;

        public static event Action<CBLocation> didDismissInterstitial;

        // Makes the SDK's object, kept across scene loads as the SDK keeps it.
        public static Chartboost Create()
        {
            var gameObject = new GameObject("Chartboost");
            DontDestroyOnLoad(gameObject);
            return gameObject.AddComponent<Chartboost>();
        }

        public static void setShouldPrefetchVideoContent(bool shouldPrefetch)
        {
            standInShouldPrefetchVideoContent = shouldPrefetch;
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return _cachedInterstitials.Contains(location);
        }

        public static void cacheInterstitial(CBLocation location)
        {
            standInCacheRequests.Add(location);
            if (standInNoFill)
            {
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                return;
            }

            _cachedInterstitials.Add(location);
            didCacheInterstitial?.Invoke(location);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!_cachedInterstitials.Remove(location))
            {
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
                return;
            }

            standInShown.Add(location);
            didDisplayInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
        }
    }
}
