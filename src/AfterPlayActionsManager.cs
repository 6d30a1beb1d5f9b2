/*
 * Decides whether a game-end moment may show an interstitial ad; when no ad is shown, it runs the
 * follow-up action and may flag the rate-the-app dialog. Callers go through DoAfterPlayActions or
 * InterstitialAdShowTry, which count the request, test it in CanShowNextAd against the timing
 * limits and hand the callbacks to Services.AdsManager. Ad providers call SetLastAdShownNow when
 * an ad actually displays or finishes, which restarts the realtime delay and clears the per-kind
 * counters. All limits start at built-in defaults and can be replaced from the JSON in PlayerPrefs
 * key "ads_timing" through UpdateSettings.
 */
using System;
using UnityEngine;

public static class AfterPlayActionsManager
{
    private static int _minimalDelaySec = 30;
    private static int _afterCallsCountFirst = 3;
    private static int _afterCallsCountSuccessGame = 3;
    private static int _afterCallsCount = 7;
    private static TimeSpan _afterTimeSpanFirst = new TimeSpan(0, 1, 0);
    private static TimeSpan _afterTimeSpanSuccessGame = new TimeSpan(0, 3, 0);
    private static TimeSpan _afterTimeSpan = new TimeSpan(0, 4, 0);

    /// <summary>
    /// Wall-clock time of the last show that InterstitialAdShowTry reported as true; because it
    /// starts at class load, even the first ad waits _afterTimeSpanFirst before the time rule can
    /// pass.
    /// </summary>
    private static DateTime _lastAdShow = DateTime.Now;

    /// <summary>
    /// Counts every request that passed the no-ads check and is never reset here, so it only drives
    /// the first-ad rule while _counterShown is 0.
    /// </summary>
    private static int _counterShowRequestsGlobal;
    private static int _counterShowRequestsSuccess;
    private static int _counterShowRequests;
    private static int _counterShown;

    /// <summary>
    /// Realtime stamp of the last show reported by a provider, used for the hard minimal delay;
    /// unlike _lastAdShow, the ad services set it, not the show request.
    /// </summary>
    private static float _lastAdShownRealtime;

    /// <summary>
    /// Runs on first use of the class, so the minimal delay counts from then, and stored settings
    /// replace the field defaults before any decision is made.
    /// </summary>
    static AfterPlayActionsManager()
    {
        _lastAdShownRealtime = Time.realtimeSinceStartup;
        UpdateSettings();
    }

    public static float timeSinceLastAdShown
    {
        get { return (Time.realtimeSinceStartup - _lastAdShownRealtime); }
    }

    internal static void SetLastAdShownNow()
    {
        _lastAdShownRealtime = Time.realtimeSinceStartup;
        _counterShowRequestsSuccess = 0;
        _counterShowRequests = 0;
        _counterShown++;
    }

    /// <summary>
    /// The rules apply in order: the minimal delay blocks everything; then enough time since
    /// _lastAdShow allows an ad; then enough requests of the same kind. Example with defaults: a
    /// failed game ends 40 s after the last ad, the last show was 2 minutes ago, and there have
    /// been 7 failed-game requests since. The time rule fails because it needs 4 minutes, but the
    /// count rule passes with 7 &gt;= 7, so the result is true. Before any ad has shown, the 4th
    /// request overall passes because 4 &gt; 3.
    /// </summary>
    private static bool CanShowNextAd(bool successGameEnd)
    {
        if (timeSinceLastAdShown < _minimalDelaySec)
        {
            // delay need between ad shows
            return false;
        }

        var currentAfterTime = successGameEnd ? _afterTimeSpanSuccessGame : _afterTimeSpan;

        if (((_counterShown != 0) && _lastAdShow < DateTime.Now.Subtract(currentAfterTime))
            || ((_counterShown == 0) && _lastAdShow < DateTime.Now.Subtract(_afterTimeSpanFirst)))
        {
            // after some time from last ad
            return true;
        }

        var currentAfterCallsCount = successGameEnd ? _afterCallsCountSuccessGame : _afterCallsCount;
        if (((successGameEnd == false) && _counterShowRequests >= currentAfterCallsCount)
            || ((successGameEnd == true) && _counterShowRequestsSuccess >= currentAfterCallsCount)
            || ((_counterShown == 0) && _counterShowRequestsGlobal > _afterCallsCountFirst))
        {
            // after some calls requests from last ad show
            return true;
        }

        return false;
    }

    #region Public interface

    /// <summary>
    /// When an ad is shown, afterActions goes to the ad as its callback and this method returns at
    /// once. Otherwise the rate dialog may be flagged (more than 15 stars and not shown before) and
    /// afterActions runs now. The flag is cleared first, so it stays false whenever an ad is shown.
    /// </summary>
    public static void DoAfterPlayActions(bool successGame, bool playAgainSameLevel, Action afterActions)
    {
        RateTheAppRequestDialog.showDialogRequested = false;
        if (InterstitialAdShowTry(successGame, afterActions)) return;

        if (!RateTheAppRequestDialog.RateDialogAlreadyShown())
        {
            if (PlayerProgressData.starsCount > 15)
            {
                RateTheAppRequestDialog.showDialogRequested = true;
            }
        }

        if (afterActions != null) afterActions();
    }

    /// <summary>
    /// Uses the same action for both the finished outcome and the no-ad outcome.
    /// </summary>
    public static bool InterstitialAdShowTry(bool successGameEnd, Action nextAction = null)
    {
        return InterstitialAdShowTry(successGameEnd, nextAction, nextAction);
    }

    public static bool InterstitialAdShowTry(bool successGameEnd, Action onDone, Action onNoAdLoaded)
    {
        // Returns before counting, and no callback runs, so the caller must carry on by itself
        // when false comes back.
        if (Services.AdsManager.noAdsModeEnabled) return false; // disable all ad, save battery on weak devices

        bool adShown = false;
        // Counting before CanShowNextAd lets the current request itself reach the call threshold.
        _counterShowRequestsGlobal++;
        if (successGameEnd)
        {
            _counterShowRequestsSuccess++;
        }
        else
        {
            _counterShowRequests++;
        }

        if (CanShowNextAd(successGameEnd))
        {
            adShown = Services.AdsManager.InterstitialAdShow(onDone, onNoAdLoaded);
        }

        // The counters are reset here as well as in SetLastAdShownNow, so the count rule starts
        // over even if the provider reports the display later.
        if (adShown)
        {
            _lastAdShow = DateTime.Now;
            _counterShowRequestsSuccess = 0;
            _counterShowRequests = 0;
        }

        return adShown;
    }

    #endregion

    public static void UpdateSettings()
    {
        try
        {
            // An empty or missing key leaves the current values. A parse error throws before any
            // field is assigned, so a bad string also keeps every previous value.
            var adsTimingConfigStr = PlayerPrefs.GetString("ads_timing");
            if (!String.IsNullOrEmpty(adsTimingConfigStr))
            {
                var adsTimingConfig = LitJson.JsonMapper.ToObject<AdsTimingConfig>(adsTimingConfigStr);
                _minimalDelaySec = adsTimingConfig.minimalDelaySec;
                _afterCallsCountFirst = adsTimingConfig.afterCallsCountFirst;
                _afterCallsCountSuccessGame = adsTimingConfig.afterCallsCountSuccessGame;
                _afterCallsCount = adsTimingConfig.afterCallsCount;
                // The JSON stores these three spans as whole seconds.
                _afterTimeSpanFirst = TimeSpan.FromSeconds(adsTimingConfig.afterTimeFirst);
                _afterTimeSpanSuccessGame = TimeSpan.FromSeconds(adsTimingConfig.afterTimeSuccessGame);
                _afterTimeSpan = TimeSpan.FromSeconds(adsTimingConfig.afterTime);
            }
        }
        catch (Exception exception)
        {
            Debug.LogWarning("Error during configure ad timing from 'ads_timing'! Exception: " + exception.Message);
        }
    }

    /// <summary>
    /// JSON shape for "ads_timing". The constructor sets the same defaults as the manager fields,
    /// so properties absent from the JSON keep those values after mapping.
    /// </summary>
    public class AdsTimingConfig
    {
        public AdsTimingConfig()
        {
            minimalDelaySec = 30;
            afterCallsCountFirst = 3;
            afterCallsCountSuccessGame = 3;
            afterCallsCount = 7;

            afterTimeFirst = 60;
            afterTimeSuccessGame = 60*3;
            afterTime = 60*4;
        }

        public int minimalDelaySec { get; set; }
        public int afterCallsCountFirst { get; set; }
        public int afterCallsCountSuccessGame { get; set; }
        public int afterCallsCount { get; set; }
        public int afterTimeFirst { get; set; }
        public int afterTimeSuccessGame { get; set; }
        public int afterTime { get; set; }
    }
}
