// Stand-in for Unity's UnityEngine.SceneManagement, written for this project. Scenes are known by name:
// the host registers them (stand-in only) with SceneManager.Register(name, build), where `build` creates the
// scene's objects when it loads. Build index 0 is the scene that is loaded at start ("Init"); registered scenes
// take the next indices. Loads and unloads finish at once and hand out a done AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int _handle;
        internal Scene(int handle) { _handle = handle; }
        private SceneManager.SceneData Data => SceneManager.Data(_handle);
        public bool isLoaded => Data?.Loaded ?? false;
        public GameObject[] GetRootGameObjects()
        {
            int h = _handle;
            return EngineLoop.LiveObjects().Where(g => g.transform.parent == null && g._sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        internal class SceneData
        {
            public string Name;
            public int Handle, BuildIndex;
            public bool Loaded;
            public Action Build;
        }

        internal const int DontDestroyHandle = -1;
        private static readonly List<SceneData> _scenes = new List<SceneData> { new SceneData { Name = "Init", Handle = 1, BuildIndex = 0, Loaded = true } };
        private static readonly SceneData _dontDestroy = new SceneData { Name = "DontDestroyOnLoad", Handle = DontDestroyHandle, BuildIndex = -1, Loaded = true };
        private static int _active = 1;
        private static int? _building;

        // Stand-in only: makes a scene known by name; `build` creates its objects each time it loads.
        public static void Register(string name, Action build = null)
        {
            SceneData d = _scenes.FirstOrDefault(s => s.Name == name);
            if (d == null) _scenes.Add(d = new SceneData { Name = name, Handle = _scenes.Count + 1, BuildIndex = _scenes.Count });
            d.Build = build;
        }

        internal static void Reset()
        {
            _scenes.RemoveRange(1, _scenes.Count - 1);
            _scenes[0].Loaded = true;
            _active = 1;
            _building = null;
        }

        internal static int CurrentHandle => _building ?? _active;
        internal static SceneData Data(int handle) => handle == DontDestroyHandle ? _dontDestroy : _scenes.FirstOrDefault(s => s.Handle == handle);

        public static Scene GetSceneByName(string name) => new Scene(_scenes.FirstOrDefault(s => s.Name == name)?.Handle ?? 0);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            _active = scene._handle;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(Find(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(Find(sceneName), mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(Find(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(Find(sceneBuildIndex));

        // An unknown scene is logged as an error and not loaded, as the engine does (register it with Register).
        private static SceneData Find(string name) => Known(_scenes.FirstOrDefault(s => s.Name == name), name);
        private static SceneData Find(int index) => Known(_scenes.FirstOrDefault(s => s.BuildIndex == index), index);
        private static SceneData Known(SceneData d, object key)
        {
            if (d == null) Debug.LogError($"Scene '{key}' couldn't be loaded because it is not known (SceneManager.Register).");
            return d;
        }

        private static AsyncOperation Load(SceneData d, LoadSceneMode mode)
        {
            if (d == null) return null;
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in _scenes.Where(s => s.Loaded).ToList()) Unload(s);
            d.Loaded = true;
            if (mode == LoadSceneMode.Single) _active = d.Handle;
            int? previous = _building;
            _building = d.Handle;
            try { d.Build?.Invoke(); }
            finally { _building = previous; }
            return new AsyncOperation();
        }

        private static AsyncOperation Unload(SceneData d)
        {
            if (d == null || !d.Loaded) return null;
            foreach (GameObject root in new Scene(d.Handle).GetRootGameObjects()) EngineLoop.DestroyNow(root);
            d.Loaded = false;
            if (_active == d.Handle) _active = _scenes.FirstOrDefault(s => s.Loaded)?.Handle ?? _active;
            return new AsyncOperation();
        }
    }
}
