// Stand-in for the Flurry Analytics Unity SDK (namespace Flurry: Flurry, IAnalytics, MonoSingleton<T>;
// analytics service, not available here). Nothing is sent: every call on the Flurry service is kept, with
// its arguments, in a public static list that tests can read and clear. The SDK's enums (LogLevel,
// EventRecordStatus, ...) are declared by the project in src/Flurry, which this assembly cannot name, so
// SetLogLevel takes a System.Enum and LogEvent returns nothing (no caller reads its result).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Flurry
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        // The one instance: an existing one in the scene, or else a new object holding it, kept across
        // scene loads.
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var gameObject = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(gameObject);
                        _instance = gameObject.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }

    public interface IAnalytics
    {
        void SetLogLevel(Enum level);

        void StartSession(string iOSApiKey, string androidApiKey);

        void LogAppVersion(string version);

        void LogEvent(string eventName);

        void LogEvent(string eventName, Dictionary<string, string> parameters);
    }

    public class Flurry : MonoSingleton<Flurry>, IAnalytics
    {
        // Test-only, not part of the SDK: every call, as (method name, arguments), in order. LogEvent
        // keeps a copy of the parameters as they were when logged.
        public static readonly List<(string method, object[] args)> standInCalls = new List<(string method, object[] args)>();

        public void SetLogLevel(Enum level)
        {
            standInCalls.Add(("SetLogLevel", new object[] { level }));
        }

        public void StartSession(string iOSApiKey, string androidApiKey)
        {
            standInCalls.Add(("StartSession", new object[] { iOSApiKey, androidApiKey }));
        }

        public void LogAppVersion(string version)
        {
            standInCalls.Add(("LogAppVersion", new object[] { version }));
        }

        public void LogEvent(string eventName)
        {
            standInCalls.Add(("LogEvent", new object[] { eventName }));
        }

        public void LogEvent(string eventName, Dictionary<string, string> parameters)
        {
            standInCalls.Add(("LogEvent", new object[] { eventName, new Dictionary<string, string>(parameters) }));
        }
    }
}
