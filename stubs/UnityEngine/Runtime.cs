// Stands in for the engine's (Unity) runtime services: Time (a fixed-step frame clock), Debug,
// Application, PlayerPrefs (a JSON file in the persistent data path), Resources (assets that the
// scene registered), the coroutine yield instructions and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// deltaTime is fixed at 0.05 s here, so time is frameCount × 0.05 (frame 20 gives 1 s); in
        /// Unity deltaTime follows the real frame time.
        /// </summary>
        public const float Step = 0.05f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * Step;
        public static float deltaTime => Step;
    }

    public static class Debug
    {
        static void Write(string prefix, object message) => Scene.Log.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
        public static void LogException(Exception exception) => Write("exception: ", exception);
    }

    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8 }

    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get => dataPath;
            internal set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }
        public static RuntimePlatform platform => Scene.Platform;
        /// <summary>
        /// Always false here, so editor-only branches never run; Unity gives true inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Commands.Say("open: " + url);
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub returns the machine's name, not the opaque device identifier that Unity
        /// returns.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Loaded => store ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        internal static void Forget() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => Loaded.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Loaded.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Put(Loaded.ints, key, value);
        public static void SetString(string key, string value) => Put(Loaded.strings, key, value);
        static void Put<T>(Dictionary<string, T> values, string key, T value)
        {
            Loaded.ints.Remove(key);
            Loaded.strings.Remove(key);
            values[key] = value;
            // The file is written on every set here; Unity keeps changes in memory until Save or
            // quit.
            Save();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Loaded, Formatting.Indented));
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Scene.assets.TryGetValue(path, out Object a) ? a as T : null;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool atEnd, done;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
