// Stand-in for UnityEngine's static services (Unity engine is not available here): Time, Input, Screen, Application,
// SystemInfo, Debug and PlayerPrefs. Time and Input are driven by the host through UnityEngine.Host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = time = unscaledDeltaTime = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        internal static readonly bool[] mouseHeld = new bool[3];
        static readonly bool[] _mouseHeldBefore = new bool[3];
        static readonly bool[] _mouseDown = new bool[3];
        internal static Touch[] touchesNext = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool anyKeyDown
        {
            get { return _keysDown.Count > 0 || _mouseDown.Any(d => d); }
        }

        internal static void BeginFrame()
        {
            _keysDown.Clear();
            _keysDown.UnionWith(keysNext);
            keysNext.Clear();
            for (var i = 0; i < mouseHeld.Length; i++)
            {
                _mouseDown[i] = mouseHeld[i] && !_mouseHeldBefore[i];
                _mouseHeldBefore[i] = mouseHeld[i];
            }
            touches = touchesNext;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _mouseDown[button];
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
        public static float dpi { get; internal set; } = 320;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Czech = 6,
        Dutch = 9,
        English = 10,
        Polish = 27,
        Russian = 30,
        Spanish = 34
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        public static string version
        {
            get { return "1.0"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.example.game"; }
        }

        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            quitRequested = true;
        }

        // Test-only, not part of Unity: every URL passed to OpenURL, in order; nothing is opened.
        public static readonly List<string> standInOpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            standInOpenedUrls.Add(url);
        }
    }

    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Stand-in"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Desktop; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "standin-device-0001"; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void Save()
        {
        }
    }
}
