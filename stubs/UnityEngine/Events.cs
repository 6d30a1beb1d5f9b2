// Stand-in for UnityEngine.Events (Unity engine is not available here): runtime listeners plus the persistent calls
// that a prefab binds (a target component and a method name, with an optional argument).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object[] args)
        {
            if (target == null)
            {
                return;
            }
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var parameters = m.GetParameters();
            if (parameters.Length == 0)
            {
                m.Invoke(target, null);
            }
            else if (argument != null)
            {
                var type = parameters[0].ParameterType;
                m.Invoke(target, new[] { type.IsEnum ? Enum.Parse(type, argument) : Convert.ChangeType(argument, type) });
            }
            else
            {
                m.Invoke(target, args);
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            ClearRuntime();
        }

        protected abstract void ClearRuntime();

        protected void InvokePersistent(object[] args)
        {
            foreach (var call in calls.ToArray())
            {
                call.Invoke(args);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> _listeners = new List<UnityAction>();

        /// <summary>
        /// Unlike Unity's UnityEvent, this class has no RemoveListener, so a runtime listener goes
        /// away only through RemoveAllListeners.
        /// </summary>
        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        protected override void ClearRuntime()
        {
            _listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in _listeners.ToArray())
            {
                l();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _listeners.RemoveAll(l => l == call);
        }

        protected override void ClearRuntime()
        {
            _listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var l in _listeners.ToArray())
            {
                l(arg0);
            }
        }
    }
}
