// Stand-in for UnityEngine's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable;
// the Java side of an Android device is not available here). No Java code runs: every call and static
// field read is kept in a public static list that tests can read and clear. A Runnable passed to
// "runOnUiThread" is run at once. Results are default values (null for strings), except that a result
// typed AndroidJavaObject is a new stand-in object named after where it came from (for example
// "com.unity3d.player.UnityPlayer.currentActivity"), whose own calls are recorded the same way.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        // Test-only, not part of Unity: every call and static field read, in order, as (target: the
        // class name or the stand-in object's name, kind: "Call", "CallStatic" or "GetStatic", member:
        // the method or field name, args).
        public static readonly List<(string target, string kind, string member, object[] args)> standInCalls =
            new List<(string target, string kind, string member, object[] args)>();

        private readonly string _name;

        internal AndroidJavaObject(string name)
        {
            _name = name;
        }

        public void Call(string methodName, params object[] args)
        {
            standInCalls.Add((_name, "Call", methodName, args));
            if (methodName == "runOnUiThread")
            {
                foreach (var arg in args)
                {
                    (arg as AndroidJavaRunnable)?.Invoke();
                }
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            standInCalls.Add((_name, "Call", methodName, args));
            return Result<T>(_name + "." + methodName + "()");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            standInCalls.Add((_name, "CallStatic", methodName, args));
            return Result<T>(_name + "." + methodName + "()");
        }

        public T GetStatic<T>(string fieldName)
        {
            standInCalls.Add((_name, "GetStatic", fieldName, new object[0]));
            return Result<T>(_name + "." + fieldName);
        }

        public void Dispose()
        {
        }

        private static T Result<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
