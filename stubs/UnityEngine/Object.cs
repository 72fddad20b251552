// Stand-in for Unity's UnityEngine.Object, Component, Behaviour and MonoBehaviour, written for
// this project: lifetime, null-equality of destroyed objects, Instantiate (clones through EngineLoop), Destroy
// (at the end of the frame), Find* and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object model for the engine loop: each object gets an incrementing id that serves as its
    /// hash. A destroyed flag makes the object compare equal to null and convert to false.
    /// Instantiate, Destroy and the Find calls hand off to EngineLoop, and behaviours send
    /// OnEnable/OnDisable only once awoken and running.
    /// </summary>
    public class Object
    {
        private static int _nextId;
        [NonSerialized] internal int _id = ++_nextId;
        internal static int NextId() => ++_nextId;
        [NonSerialized] internal string _name = "";
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal bool _destroyQueued;

        public string name
        {
            get => this is Component c ? c._gameObject._name : _name;
            set { if (this is Component c) c._gameObject._name = value; else _name = value; }
        }

        public HideFlags hideFlags { get; set; }
        public override string ToString() => $"{name} ({GetType().Name})";
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)EngineLoop.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineLoop.Clone(original, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj) || obj._destroyQueued) return;
            obj._destroyQueued = t <= 0;
            EngineLoop.QueueDestroy(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject._sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => EngineLoop.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineLoop.FindObjects(typeof(T)).Cast<T>().ToArray();
    }

    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool _enabled = true;
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_awoken && !_destroyed && _gameObject.IsRunning) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
        internal bool IsRunning => _enabled && !_destroyed && _gameObject.IsRunning;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == routine);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);
    }
}
