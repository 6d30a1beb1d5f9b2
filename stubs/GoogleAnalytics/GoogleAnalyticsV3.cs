// Stand-in for the Google Analytics for Unity plugin (GoogleAnalyticsV3 and its hit builders; analytics
// service, not available here). Nothing is sent: LogScreen and LogEvent keep each hit builder, with the
// values that were set on it, in a public static list that tests can read and clear.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    // Test-only, not part of the SDK: every hit logged by LogScreen or LogEvent, in order.
    public static readonly List<HitBuilder> standInHits = new List<HitBuilder>();

    public void LogScreen(AppViewHitBuilder builder)
    {
        standInHits.Add(builder);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        standInHits.Add(builder);
    }
}

public abstract class HitBuilder
{
    // Test-only, not part of the SDK: what was set on this hit, by name: "screenName", "eventCategory",
    // "eventAction", "eventLabel", "eventValue", "customDimension<index>", "customMetric<index>".
    public readonly Dictionary<string, object> standInValues = new Dictionary<string, object>();
}

public class AppViewHitBuilder : HitBuilder
{
    public AppViewHitBuilder SetScreenName(string screenName)
    {
        standInValues["screenName"] = screenName;
        return this;
    }

    public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value)
    {
        standInValues["customDimension" + dimensionNumber] = value;
        return this;
    }
}

public class EventHitBuilder : HitBuilder
{
    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        standInValues["eventCategory"] = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        standInValues["eventAction"] = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        standInValues["eventLabel"] = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        standInValues["eventValue"] = eventValue;
        return this;
    }

    public EventHitBuilder SetCustomDimension(int dimensionNumber, string value)
    {
        standInValues["customDimension" + dimensionNumber] = value;
        return this;
    }

    public EventHitBuilder SetCustomMetric(int metricNumber, string value)
    {
        standInValues["customMetric" + metricNumber] = value;
        return this;
    }
}
