// Stand-in for the Chartboost SDK (ad service, not available here): its analytics part, the level
// tracking that GlobalManager calls. The ads part of Chartboost is in Chartboost.cs. isInitialized is
// true once the SDK's object exists (Chartboost.Create or one placed in a scene); trackLevelInfo sends
// nothing and keeps each call in a public static list that tests can read and clear. CBLevelType is
// declared by the project in src/ChartboostSDK, which this assembly cannot name, so that parameter is
// typed System.Enum (an enum value converts to it implicitly).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public partial class Chartboost : MonoBehaviour
    {
        // Test-only, not part of the SDK: every trackLevelInfo call, in order.
        public static readonly List<(string eventLabel, Enum type, int mainLevel, string description)> standInLevelInfo =
            new List<(string eventLabel, Enum type, int mainLevel, string description)>();

        public static bool isInitialized()
        {
            return FindObjectOfType<Chartboost>() != null;
        }

        public static void trackLevelInfo(string eventLabel, Enum type, int mainLevel, string description)
        {
            standInLevelInfo.Add((eventLabel, type, mainLevel, description));
        }
    }
}
