/*
 * Writes to the Unity log only while enabled is true, and enabled starts as the debug-build flag.
 * The Func overload builds its message only when logging is on.
 */
using System;
using UnityEngine;

namespace Common
{
    public static class ScriptLogger
    {
        public static bool enabled = Debug.isDebugBuild;

        public static void Log(string message)
        {
            if (enabled)
            {
                Debug.Log(message);
            }
        }

        public static void Log(Func<string> message)
        {
            if (enabled)
            {
                Debug.Log(message());
            }
        }
    }
}
