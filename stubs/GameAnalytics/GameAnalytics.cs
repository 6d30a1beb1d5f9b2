// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics; analytics service, not
// available here). Nothing is sent: every New...Event call is kept, with its arguments, in a public static
// list that tests can read and clear. The SDK's enums (GAProgressionStatus, GAResourceFlowType, ...) are
// declared by the project in src/GameAnalyticsSDK, which this assembly cannot name, so those parameters
// are typed System.Enum (an enum value converts to it implicitly).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        // Test-only, not part of the SDK: every event call, as (method name, arguments), in order.
        public static readonly List<(string method, object[] args)> standInCalls = new List<(string method, object[] args)>();

        public static Setup.Settings SettingsGA { get; } = new Setup.Settings();

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            standInCalls.Add(("NewBusinessEvent", new object[] { currency, amount, itemType, itemId, cartType }));
        }

        public static void NewDesignEvent(string eventName)
        {
            standInCalls.Add(("NewDesignEvent", new object[] { eventName }));
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            standInCalls.Add(("NewDesignEvent", new object[] { eventName, eventValue }));
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01)
        {
            standInCalls.Add(("NewProgressionEvent", new object[] { progressionStatus, progression01 }));
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02,
            string progression03, int score)
        {
            standInCalls.Add(("NewProgressionEvent",
                new object[] { progressionStatus, progression01, progression02, progression03, score }));
        }

        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
        {
            standInCalls.Add(("NewResourceEvent", new object[] { flowType, currency, amount, itemType, itemId }));
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
    public class Settings
    {
        // One build string per platform: [0] iOS, [1] Android.
        public readonly string[] Build = new string[2];
    }
}
