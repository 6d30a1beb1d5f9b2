// Stand-in for UnityEngine.GameObject (Unity engine is not available here): components, active state, hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool keepOnLoad;
        bool _activeSelf = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t));
            var transform = transformType == null ? new Transform() : (Transform)Activator.CreateInstance(transformType);
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (var type in components.Where(t => t != transformType))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, GameObject source, Dictionary<Object, Object> map)
        {
            this.name = name;
            _activeSelf = source._activeSelf;
            layer = source.layer;
            tag = source.tag;
            map[source] = this;
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = this;
                components.Add(copy);
                map[c] = copy;
            }
            transform.CopyLocal(source.transform);
            Engine.Register(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            components.Add(new Transform { gameObject = this });
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = transform.parent;
                return _activeSelf && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        internal bool inScene
        {
            get { return !transform.root.gameObject.isAsset; }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!inScene)
            {
                return;
            }
            if (!wasActive && activeInHierarchy)
            {
                ActivateTree();
            }
            else if (wasActive && !activeInHierarchy)
            {
                DeactivateTree();
            }
        }

        internal void ActivateTree()
        {
            if (!activeInHierarchy || !inScene)
            {
                return;
            }
            foreach (var c in components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && !b.destroyed)
                {
                    b.RunAwake();
                    if (b.enabled)
                    {
                        b.RunEnable();
                    }
                }
            }
            foreach (var child in transform.Children())
            {
                child.gameObject.ActivateTree();
            }
        }

        internal void DeactivateTree()
        {
            foreach (var c in components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && !b.destroyed && b.enabled && b.awakened)
                {
                    b.RunDisable();
                }
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
            foreach (var child in transform.Children())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.DeactivateTree();
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // As Unity does, a component that requires a RectTransform (a UI graphic) turns the Transform into one.
            if (!(transform is RectTransform) && type.GetCustomAttributes(typeof(RequireComponent), true).Any(r => ((RequireComponent)r).m_Type0 == typeof(RectTransform)))
            {
                transform.ReplaceWithRect();
            }
            // Only a RectTransform requirement is honoured; Unity also adds any other component
            // named by RequireComponent, which this stub does not.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            var b = c as Behaviour;
            if (b != null && activeInHierarchy && inScene)
            {
                b.RunAwake();
                if (b.enabled && !b.destroyed)
                {
                    b.RunEnable();
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.GetComponentsInChildren<T>(includeInactive);
        }

        // Calls the method by name on every script of this object (not its children).
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // options is ignored here: Unity logs an error under RequireReceiver when no script
            // has the method, but this stub never does.
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.Call(c, methodName);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // Compares the whole name only; Unity also accepts a slash-separated path of parent
            // and child names.
            return Engine.FindObjects(typeof(Transform), false).Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
