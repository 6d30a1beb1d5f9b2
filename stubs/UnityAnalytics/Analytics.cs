// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics; analytics service, not available here).
// Nothing is sent: every call is kept, with its arguments, in a public static list that tests can read
// and clear.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // Test-only, not part of the SDK: every call, as (method name, arguments), in order. CustomEvent
        // keeps a copy of the event data as it was when sent.
        public static readonly List<(string method, object[] args)> standInCalls = new List<(string method, object[] args)>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            standInCalls.Add(("CustomEvent", new object[] { customEventName, new Dictionary<string, object>(eventData) }));
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            standInCalls.Add(("Transaction", new object[] { productId, amount, currency }));
        }
    }
}
