// Stand-in for the AppsFlyer Unity SDK (install attribution and event tracking, not available here).
// Nothing is sent and no conversion data ever arrives: every call is kept, with its arguments, in a
// public static list that tests can read and clear.
using System.Collections.Generic;

public static class AppsFlyer
{
    // Test-only, not part of the SDK: every call, as (method name, arguments), in order. trackRichEvent
    // keeps a copy of the event values as they were when sent.
    public static readonly List<(string method, object[] args)> standInCalls = new List<(string method, object[] args)>();

    public static void setAppsFlyerKey(string key)
    {
        standInCalls.Add(("setAppsFlyerKey", new object[] { key }));
    }

    public static void setCustomerUserID(string id)
    {
        standInCalls.Add(("setCustomerUserID", new object[] { id }));
    }

    public static void setAppID(string appId)
    {
        standInCalls.Add(("setAppID", new object[] { appId }));
    }

    public static void setIsDebug(bool isDebug)
    {
        standInCalls.Add(("setIsDebug", new object[] { isDebug }));
    }

    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
        standInCalls.Add(("loadConversionData", new object[] { callbackObject, callbackMethod, callbackFailedMethod }));
    }

    public static void trackAppLaunch()
    {
        standInCalls.Add(("trackAppLaunch", new object[0]));
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        standInCalls.Add(("trackRichEvent", new object[] { eventName, new Dictionary<string, string>(eventValues) }));
    }
}
