// Stand-in for Unity Ads (UnityEngine.Advertisements, ad service, not available here): a zone is
// ready unless a test has set standInNoFill, and Show "plays" the ad to the end at once, answering
// ShowResult.Finished through the options' resultCallback (Failed when nothing was ready). Shown zones
// are recorded in a public static list that tests can read and clear.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Test-only, not part of the SDK: the zone of every ad that Show played, in order.
        public static readonly List<string> standInShownZones = new List<string>();

        // Test-only, not part of the SDK: when a test sets it to true, no zone is ready. False by
        // default.
        public static bool standInNoFill;

        public static bool IsReady(string zoneId)
        {
            return !standInNoFill;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(zoneId))
            {
                standInShownZones.Add(zoneId);
                result = ShowResult.Finished;
            }

            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
