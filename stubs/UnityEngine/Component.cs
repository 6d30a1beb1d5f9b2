// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine is not available here): lifecycle by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
            internal set { go = value; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.Children())
            {
                Collect(child, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool awakened;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (go != null && go.activeInHierarchy && go.inScene)
                {
                    if (value)
                    {
                        RunAwake();
                        RunEnable();
                    }
                    else if (awakened)
                    {
                        RunDisable();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && go != null && go.activeInHierarchy; }
        }

        internal void RunAwake()
        {
            if (!awakened)
            {
                awakened = true;
                Engine.Call(this, "Awake");
            }
        }

        internal void RunEnable()
        {
            Engine.Call(this, "OnEnable");
        }

        internal void RunDisable()
        {
            Engine.Call(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Nothing here checks whether the GameObject is active, so a coroutine starts on an
        /// inactive object as well; Unity refuses to start a coroutine on an inactive GameObject
        /// and logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
            {
                c.Stop();
            }
        }
    }
}
