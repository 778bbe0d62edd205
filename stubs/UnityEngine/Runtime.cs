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
        public const float Step = 0.05f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * Step;
        public static float deltaTime => Step;
    }

    public static class Debug
    {
        static void Write(string prefix, object message) => Scene.Log.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogWarning(object message, Object context) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
        public static void LogError(object message, Object context) => Write("error: ", message);
        public static void LogException(Exception exception) => Write("exception: ", exception);
        public static void LogException(Exception exception, Object context) => Write("exception: ", exception);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        static string dataPath;
        public static string persistentDataPath
        {
            get => dataPath ??= Path.GetFullPath(".data");
            internal set
            {
                dataPath = Path.GetFullPath(value);
                Directory.CreateDirectory(dataPath);
            }
        }
        public static RuntimePlatform platform => Scene.Platform;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Commands.Say("open: " + url);
        public static void Quit() => Scene.QuitRequested = true;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store S => store ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
        internal static void Forget() => store = null;

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => S.floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Put(S.ints, key, value);
        public static void SetFloat(string key, float value) => Put(S.floats, key, value);
        public static void SetString(string key, string value) => Put(S.strings, key, value);
        static void Put<T>(Dictionary<string, T> values, string key, T value)
        {
            S.ints.Remove(key);
            S.floats.Remove(key);
            S.strings.Remove(key);
            values[key] = value;
            Save();
        }
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            if (S.ints.Remove(key) | S.floats.Remove(key) | S.strings.Remove(key))
                Save();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Scene.assets.TryGetValue(path, out Object a) ? a as T : null;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator root;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool atEnd, done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
