// Stand-in for Unity's core services (UnityEngine: Debug, Application, Resources, PlayerPrefs, Screen, SystemInfo,
// Input, RenderSettings, UnityWebRequest.EscapeURL) and the inspector attributes, written for this project.
// Stand-in-only settings: the environment variable UNITY_PERSISTENT_DATA_PATH names the folder that holds
// Application.persistentDataPath and the PlayerPrefs file (default: <temp>/unity-persistent-data);
// Resources.Register(path, asset) fills the registry that Resources.Load reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.RaiseLog(text, message is Exception e ? e.StackTrace ?? "" : "", type);
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        // Every Debug message (a test may count the errors).
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        // The platform of the build (Directory.Build.props' UnityPlatform).
#if UNITY_IOS
        public static RuntimePlatform platform => RuntimePlatform.IPhonePlayer;
#else
        public static RuntimePlatform platform => RuntimePlatform.Android;
#endif
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        // Sends OnApplicationQuit to every running behaviour; the host calls it before it exits.
        public static void Quit() => EngineLoop.SendApplicationQuit();
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // Stand-in only: makes `asset` loadable under `path`. A GameObject becomes a prefab asset (no messages).
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) EngineLoop.ChangeHierarchy(go, () => go.transform.root.gameObject._isAsset = true);
            _assets[path] = asset;
        }

        internal static void Reset() => _assets.Clear();

        // A component type loads the component of that type on the registered prefab.
        public static T Load<T>(string path) where T : Object
        {
            if (!_assets.TryGetValue(path, out Object o) || o is T) return o as T;
            return o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)go.GetComponent(typeof(T)) : null;
        }
    }

    // Kept in PlayerPrefs.json in Application.persistentDataPath, written at each change so that a host that
    // simply exits keeps them.
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, int> Values => _values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        internal static void Reset() => _values = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
    }

    public static class Input
    {
        internal static int _downFrame = -1;
        internal static bool _tapping;
        public static Vector3 mousePosition { get; internal set; }
        // A tap (EngineLoop.Tap) presses and releases the left button within the next frame.
        public static bool GetMouseButtonDown(int button) => button == 0 && (_tapping || Time.frameCount == _downFrame);
        public static bool GetMouseButtonUp(int button) => GetMouseButtonDown(button);
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f);
    }

    // ---- inspector attributes: markers only ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
