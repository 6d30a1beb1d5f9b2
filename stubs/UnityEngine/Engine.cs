// Stand-in for the Unity engine's player loop (Unity engine is not available here): object registry, lifecycle calls,
// coroutines, destruction at the end of the frame and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> sceneSetups = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static string activeScene = "";

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        // As Unity does, an exception in a script is logged and the frame goes on.
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void Call(Component target, string method)
        {
            MethodInfo m;
            var key = (target.GetType(), method);
            if (!_methods.TryGetValue(key, out m))
            {
                for (var type = target.GetType(); m == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                // Any message whose method returns IEnumerator is started as a coroutine here,
                // Awake and Update included; Unity runs Start and some event messages as
                // coroutines, but rejects Update and Awake as coroutines.
                var routine = m.Invoke(target, null) as IEnumerator;
                if (routine != null)
                {
                    ((MonoBehaviour)target).StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.inScene || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    yield return go;
                    continue;
                }
                foreach (var c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || !go.inScene)
                {
                    continue;
                }
                foreach (var c in go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b != null && !b.destroyed && b.enabled && b.awakened)
                    {
                        yield return b;
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy && go.inScene)
                {
                    go.DeactivateTree();
                }
                DestroyTree(go);
                go.transform.SetParentInternal(null);
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                var b = c as Behaviour;
                if (b != null && b.enabled && b.awakened && c.gameObject.activeInHierarchy)
                {
                    b.RunDisable();
                }
                EndComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.Children())
            {
                DestroyTree(child.gameObject);
            }
            foreach (var c in go.components.ToArray())
            {
                EndComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void EndComponent(Component c)
        {
            (c as MonoBehaviour)?.StopAllCoroutines();
            var b = c as Behaviour;
            if (b != null && b.awakened)
            {
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void Frame(float dt)
        {
            LoadPendingScene();
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var b in LiveBehaviours())
            {
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // No FixedUpdate pass and no physics step run in this frame; Unity calls FixedUpdate
            // on its own fixed timestep before Update.
            Run("Update");
            RunCoroutines(false);
            Run("LateUpdate");
            Run("OnGUI");
            RunCoroutines(true);
            foreach (var obj in _destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            _destroyQueue.Clear();
            LoadPendingScene();
        }

        static void Run(string method)
        {
            // As in Unity, a behaviour enabled or activated during a pass first runs in the next pass.
            foreach (var b in LiveBehaviours().ToList())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, method);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var go in objects.ToArray())
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    foreach (var c in mb.coroutines.ToArray())
                    {
                        if (!c.done && c.atEndOfFrame == endOfFrame && !mb.destroyed)
                        {
                            c.Step();
                        }
                    }
                }
            }
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && go.inScene)
                {
                    DestroyNow(go);
                }
            }
            _destroyQueue.Clear();
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            Action setup;
            if (sceneSetups.TryGetValue(name, out setup))
            {
                setup();
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour _owner;
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        internal bool done;
        internal bool atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            _owner.coroutines.Remove(this);
        }

        bool Waiting()
        {
            var seconds = _wait as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time < seconds.until;
            }
            var other = _wait as Coroutine;
            if (other != null)
            {
                return !other.done;
            }
            var custom = _wait as CustomYieldInstruction;
            if (custom != null)
            {
                return custom.keepWaiting;
            }
            return false;
        }

        internal void Step()
        {
            if (done || Waiting())
            {
                return;
            }
            _wait = null;
            atEndOfFrame = false;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Stop();
                    Engine.Report(e);
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                if (done)
                {
                    return;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    seconds.until = Time.time + seconds.seconds;
                }
                atEndOfFrame = current is WaitForEndOfFrame;
                _wait = current;
                return;
            }
            Stop();
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, this class does not implement IEnumerator, so it
    /// cannot be iterated or nested as a routine; Coroutine.Waiting reads keepWaiting directly
    /// instead.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
