// Stands in for the engine's (Unity) scene loading: the host builds the scene's objects with it
// (setting what the inspector would before Awake, marking prefab fields), registers assets for
// Resources.Load, runs frames and resets everything between tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static class Scene
    {
        /// <summary>Where Debug.Log and the stand-ins' notes go (standard error by default).</summary>
        public static TextWriter Log { get; set; } = Console.Error;
        /// <summary>Application.platform: the platform the build was made for (the desktop build is the Windows player).</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
        internal static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
        static readonly List<(Type owner, string field)> prefabs = new List<(Type, string)>();
        static readonly List<(Type owner, string field)> empty = new List<(Type, string)>();

        /// <summary>Application.persistentDataPath (created if missing); PlayerPrefs live there.</summary>
        public static string DataPath
        {
            get => Application.persistentDataPath;
            set
            {
                Application.persistentDataPath = value;
                PlayerPrefs.Forget();
            }
        }

        /// <summary>An asset that Resources.Load(path) returns.</summary>
        public static void Register(string path, UnityEngine.Object asset) => assets[path] = asset;

        /// <summary>The field (of Owner or a subclass) gets a template kept out of the scene when it is filled.</summary>
        public static void MarkPrefab(Type owner, string field) => prefabs.Add((owner, field));
        internal static bool IsPrefab(Type type, string field) => prefabs.Any(p => p.field == field && p.owner.IsAssignableFrom(type));

        /// <summary>The field (of Owner or a subclass) stays empty, as the inspector left it: the fill passes it by.</summary>
        public static void LeaveEmpty(Type owner, string field) => empty.Add((owner, field));
        internal static bool IsLeftEmpty(Type type, string field) => empty.Any(p => p.field == field && p.owner.IsAssignableFrom(type));

        /// <summary>A new scene object carrying T; setup runs before the fill and Awake, as the inspector's values would.</summary>
        public static T Add<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component => Make(name, parent, false, setup);

        /// <summary>A template carrying T, kept out of the scene; Instantiate gives a live copy.</summary>
        public static T Prefab<T>(string name, Action<T> setup = null) where T : Component => Make(name, null, true, setup);

        static T Make<T>(string name, Transform parent, bool prefab, Action<T> setup) where T : Component
        {
            Engine.Begin();
            try
            {
                var go = new GameObject(name);
                if (prefab)
                    Engine.MakeTemplate(go);
                else if (parent != null)
                    go.transform.SetParent(parent, false);
                T c = go.GetComponent<T>() ?? go.AddComponent<T>();
                setup?.Invoke(c);
                return c;
            }
            finally
            {
                Engine.End();
            }
        }

        /// <summary>Sets a field (any visibility, declared anywhere in the class chain) as the inspector would.</summary>
        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);
        public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);
        static FieldInfo Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                    return f;
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Runs frames of the loop.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame();
        }

        /// <summary>Destroys every object and clears the registries, the clock, the main-thread queue and the prefab marks.</summary>
        public static void Reset()
        {
            Engine.Reset();
            assets.Clear();
            prefabs.Clear();
            empty.Clear();
            PlayerPrefs.Forget();
        }
    }
}
