// Stand-in for Unity's player loop, written for this project. This is not a Unity type: the host (or a test)
// drives the engine stand-in through the static class EngineLoop:
//   EngineLoop.Step(deltaTime)  advances one frame: Time, Start (before a behaviour's first Update), triggers, Update,
//                               coroutines, LateUpdate, OnGUI, then Destroy.
//   EngineLoop.Tap(gameObject)  a click on an object (see EventSystems.cs).
//   EngineLoop.SendApplicationPause(bool)  OnApplicationPause/OnApplicationFocus to every running behaviour.
//   EngineLoop.Reset()          destroys every object and forgets prefabs, scenes and time (for tests).
// Prefabs are GameObjects registered with Resources.Register: assets, with no messages, not found by Find.
// Messages (Awake, OnEnable, Start, Update, ...) are methods of any visibility found by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();


        /// <summary>
        /// Unlike Unity, no FixedUpdate message is ever sent, and triggers are simulated once per
        /// frame between Start and Update rather than on a fixed timestep.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Behaviour[] list = _behaviours.ToArray();
            foreach (Behaviour b in list)
                if (!b._started && b.IsRunning) { b._started = true; Send(b, "Start"); }
            Physics.SimulateTriggers();
            foreach (Behaviour b in list)
                if (b._started && b.IsRunning) Send(b, "Update");
            RunCoroutines();
            foreach (Behaviour b in list)
                if (b._started && b.IsRunning) Send(b, "LateUpdate");
            // Runs one OnGUI pass per frame, while Unity calls OnGUI several times a frame, once
            // for each GUI event such as layout and repaint.
            GUILayout.BeginPass();
            foreach (Behaviour b in list)
                if (b._started && b.IsRunning) Send(b, "OnGUI");
            GUILayout.EndPass();
            foreach (var d in _destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                _destroyQueue.Remove(d);
                if (!d.obj._destroyed) DestroyNow(d.obj);
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in _objects.Where(g => !g._destroyed && g.transform._parent == null).ToList()) DestroyNow(g);
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
        }

        internal static void SendApplicationQuit()
        {
            foreach (Behaviour b in _behaviours.ToArray())
                if (b.IsRunning) Send(b, "OnApplicationQuit");
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (Behaviour b in _behaviours.ToArray())
            {
                if (!b.IsRunning) continue;
                Send(b, "OnApplicationFocus", !paused);
                Send(b, "OnApplicationPause", paused);
            }
        }

        // ---- objects and messages ----
        internal static void Register(GameObject go) => _objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => _objects.Where(g => !g._destroyed && !g.transform.root.gameObject._isAsset).ToList();

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return LiveObjects().Where(g => g.activeInHierarchy).Cast<Object>().ToList();
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).Cast<Object>().ToList();
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return _methods[(type, name)] = m;
        }

        // Calls a message if the object's type has it; exceptions are logged, as the engine does.
        internal static object Send(Object target, string name, params object[] args)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // Runs `change` (activation or re-parenting) and then sends Awake/OnEnable or OnDisable to what it changed.
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> subtree = go.transform.Subtree().Select(t => t.gameObject).ToList();
            HashSet<GameObject> before = subtree.Where(g => g.IsRunning).ToHashSet();
            change();
            foreach (GameObject g in subtree)
            {
                bool now = g.IsRunning;
                if (now && !before.Contains(g)) Activate(g);
                else if (!now && before.Contains(g)) Deactivate(g);
            }
        }

        private static void Activate(GameObject g)
        {
            foreach (Behaviour b in g._components.OfType<Behaviour>().ToArray())
            {
                if (!g.IsRunning) return;
                if (b._destroyed) continue;
                if (!b._awoken) { b._awoken = true; Send(b, "Awake"); }
                if (b._enabled && !b._destroyed && g.IsRunning) Send(b, "OnEnable");
            }
        }

        private static void Deactivate(GameObject g)
        {
            foreach (Behaviour b in g._components.OfType<Behaviour>().ToArray())
            {
                if (b._awoken && b._enabled && !b._destroyed) Send(b, "OnDisable");
                if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is Behaviour b)) return;
            _behaviours.Add(b);
            if (!c.gameObject.IsRunning) return;
            b._awoken = true;
            Send(b, "Awake");
            if (b._enabled && b.IsRunning) Send(b, "OnEnable");
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float delay) => _destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> subtree = go.transform.Subtree().Select(t => t.gameObject).ToList();
                foreach (GameObject g in subtree.Where(g => g.IsRunning).ToList()) Deactivate(g);
                foreach (GameObject g in subtree)
                    foreach (Behaviour b in g._components.OfType<Behaviour>().ToArray())
                        if (b._awoken && !b._destroyed) Send(b, "OnDestroy");
                go.transform._parent?._children.Remove(go.transform);
                go.transform._parent = null;
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g._components) Forget(c);
                    g._destroyed = true;
                    _objects.Remove(g);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b._awoken)
                {
                    if (b.IsRunning) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                Forget(c);
                c.gameObject._components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            if (c is Behaviour b) _behaviours.Remove(b);
            if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.IsRunning)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            _coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                c.Done = true;
                _coroutines.Remove(c);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c.Done && c.Ready()) c.Advance();
                if (c.Done) _coroutines.Remove(c);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal bool Done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            Owner = owner;
            _stack.Push(root);
        }

        internal bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds w: return Time.frameCount > _frame && Time.time >= w.ResumeAt;
                case Coroutine co: return co.Done;
                default: return Time.frameCount > _frame;
            }
        }

        internal void Advance()
        {
            _wait = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Done = true;
                    return;
                }
                if (!more) { _stack.Pop(); continue; }
                object y = top.Current;
                _frame = Time.frameCount;
                if (y is IEnumerator nested) { _stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) ws.ResumeAt = Time.time + ws.Seconds;
                _wait = y;
                return;
            }
            Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float ResumeAt;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    // Scene loads finish at once in this stand-in, so every operation is done when it is handed out.
    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        private static double _time;
        public static float time => (float)_time;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            _time = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            _time += deltaTime;
        }
    }
}
