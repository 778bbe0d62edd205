// Stands in for the engine's (Unity) player loop: the scene's roots and prefab templates, the
// life cycle messages, coroutines, the frame loop with its main-thread synchronization context,
// Instantiate (copying serialized fields, references inside the copied tree remapped) and Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>(), templates = new List<GameObject>();
        static readonly List<Component> pending = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();
        static int building;
        static bool atEnd;
        const int MaxFillDepth = 8;

        internal static List<GameObject> RootList(GameObject go) => go.template ? templates : roots;

        // ---- creation, scene fill and life cycle ----

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is Transform)
                roots.Add(go);
            else
            {
                // Inside a build step (Begin or Instantiate), Awake and OnEnable wait for the
                // outer End and the reference filling before it, whereas Unity's AddComponent runs
                // them before it returns.
                building++;
                pending.Add(c);
                End();
            }
        }

        internal static void Begin()
        {
            FrameContext.Instance.Install();
            building++;
        }

        /// <summary>Ends a build step: fills the new components' empty references, then runs Awake/OnEnable.</summary>
        internal static void End()
        {
            if (--building > 0)
                return;
            while (pending.Count > 0)
            {
                Component[] batch = pending.ToArray();
                pending.Clear();
                building++;
                foreach (Component c in batch)
                    if (!c.destroyed)
                        Fill(c.gameObject, 0, new List<Type>());
                building--;
                foreach (GameObject go in batch.Select(c => c.gameObject).Distinct())
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb)
                            Sync(mb);
            }
        }

        /// <summary>
        /// Empty serialized references are filled with new child objects, or templates for prefab
        /// fields, and empty sprite or texture fields with 1×1 textures, up to eight levels deep;
        /// in Unity an unassigned reference stays null.
        /// </summary>
        static void Fill(GameObject go, int depth, List<Type> chain)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.filled)
                    continue;
                c.filled = true;
                if (c.GetType().Assembly == typeof(Engine).Assembly)
                    continue;
                chain.Add(c.GetType());
                foreach (FieldInfo f in SerializedFields(c.GetType()))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) is Object o && o)
                        continue;
                    if (ft == typeof(Sprite) || ft == typeof(Texture2D) || ft == typeof(Texture))
                    {
                        var tex = new Texture2D(1, 1) { name = f.Name };
                        f.SetValue(c, ft == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(.5f, .5f)) : tex);
                        continue;
                    }
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                        continue;
                    Type make = ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform) ? typeof(RectTransform)
                        : ft == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : ft.IsAbstract ? null : ft;
                    if (make == null || depth >= MaxFillDepth || chain.Contains(make) || Scene.IsLeftEmpty(c.GetType(), f.Name))
                        continue;
                    var child = new GameObject(f.Name);
                    if (Scene.IsPrefab(c.GetType(), f.Name))
                        MakeTemplate(child);
                    else
                        child.transform.SetParent(go.transform, false);
                    Component made = child.GetComponent(make) ?? child.AddComponent(make);
                    Fill(child, depth + 1, chain);
                    f.SetValue(c, ft == typeof(GameObject) ? child : made);
                }
                chain.RemoveAt(chain.Count - 1);
            }
        }

        internal static void MakeTemplate(GameObject go)
        {
            roots.Remove(go);
            templates.Add(go);
            go.template = true;
        }

        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                    Sync(mb);
            foreach (Transform t in go.transform.children.ToArray())
                Refresh(t.gameObject);
        }

        /// <summary>Awake once the object is active in the hierarchy, then OnEnable/OnDisable as its state changes.</summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (building > 0 || mb.destroyed)
                return;
            GameObject go = mb.gameObject;
            if (!mb.awoken && go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
            if (on != mb.isOn)
            {
                mb.isOn = on;
                Call(mb, on ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy)
                mb.StopAllCoroutines();
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            if (t.parentT == parent)
                return;
            if (t.parentT != null)
                t.parentT.children.Remove(t);
            else
            {
                roots.Remove(t.gameObject);
                templates.Remove(t.gameObject);
            }
            t.parentT = parent;
            if (parent != null)
                parent.children.Add(t);
            else
                (t.gameObject.template ? templates : roots).Add(t.gameObject);
            // No OnTransformParentChanged message is sent, unlike Unity; only OnEnable and
            // OnDisable follow a change of activeInHierarchy.
            Refresh(t.gameObject);
        }

        internal static object Call(object target, string name)
        {
            if (!messages.TryGetValue((target.GetType(), name), out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != typeof(object); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(target.GetType(), name)] = m;
            }
            try
            {
                return m?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            mb.routines.Add(co);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutine(Coroutine co)
        {
            if (co == null)
                return;
            co.done = true;
            co.owner.routines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    StopRoutine(co);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    StopRoutine(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    co.stack.Push(inner);
                    continue;
                }
                (co.wait, co.frame, co.atEnd) = (top.Current, Time.frameCount, atEnd);
                if (top.Current is WaitForSeconds w)
                    co.until = Time.time + w.seconds - 1e-4f;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endPhase)
        {
            if (co.wait is WaitForEndOfFrame)
                return endPhase && (co.frame < Time.frameCount || !co.atEnd);
            if (endPhase || co.frame >= Time.frameCount)
                return false;
            // Any other yielded value, a Coroutine aside, resumes on the next frame, so a yield
            // that Unity ties to FixedUpdate or to an operation finishing waits just one frame
            // here.
            return co.wait is WaitForSeconds ? Time.time >= co.until : !(co.wait is Coroutine c) || c.done;
        }

        static void Resume(bool endPhase)
        {
            atEnd = endPhase;
            foreach (Coroutine co in routines.ToArray())
                if (!co.done && Ready(co, endPhase))
                    Step(co);
            routines.RemoveAll(c => c.done);
            atEnd = false;
        }

        // ---- the frame ----

        static IEnumerable<MonoBehaviour> Live(GameObject go) =>
            !go.activeInHierarchy ? Enumerable.Empty<MonoBehaviour>()
            : go.components.OfType<MonoBehaviour>().Where(m => m.isOn)
                .Concat(go.transform.children.ToArray().SelectMany(t => Live(t.gameObject)));

        internal static void Frame()
        {
            FrameContext.Instance.Install();
            FrameContext.Instance.RunPosted();
            MonoBehaviour[] live = roots.ToArray().SelectMany(Live).ToArray();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.isOn)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e && mb.isOn)
                        mb.StartCoroutine(e);
                }
            // FixedUpdate is never called, unlike in Unity's loop.
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.isOn)
                    Call(mb, "Update");
            Resume(false);
            foreach (MonoBehaviour mb in live)
                if (mb.started && mb.isOn)
                    Call(mb, "LateUpdate");
            // Destroyed objects go before rendering, so end-of-frame routines no longer see them.
            DestroyDoomed();
            Resume(true);
            DestroyDoomed();
            Time.frameCount++;
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch)
                    DestroyNow(o);
            }
        }

        // ---- destroy ----

        internal static void DestroyLater(Object o)
        {
            if (o && !doomed.Contains(o))
                doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
                return;
            switch (o)
            {
                case GameObject g:
                    MonoBehaviour[] all = g.GetComponentsInChildren<MonoBehaviour>(true);
                    foreach (MonoBehaviour mb in all)
                        Quiet(mb, false);
                    foreach (MonoBehaviour mb in all)
                        Quiet(mb, true);
                    if (g.transform.parentT != null)
                        g.transform.parentT.children.Remove(g.transform);
                    roots.Remove(g);
                    templates.Remove(g);
                    Mark(g);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m)
                    {
                        Quiet(m, false);
                        Quiet(m, true);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Quiet(MonoBehaviour mb, bool destroy)
        {
            mb.StopAllCoroutines();
            if (!destroy && mb.isOn)
            {
                mb.isOn = false;
                Call(mb, "OnDisable");
            }
            else if (destroy && mb.awoken)
                Call(mb, "OnDestroy");
        }

        static void Mark(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            foreach (Transform t in g.transform.children)
                Mark(t.gameObject);
        }

        internal static void Reset()
        {
            foreach (GameObject g in roots.Concat(templates).ToArray())
                Mark(g);
            roots.Clear();
            templates.Clear();
            pending.Clear();
            routines.Clear();
            doomed.Clear();
            building = 0;
            Time.frameCount = 0;
            FrameContext.Instance.Clear();
            FrameContext.Instance.Install();
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)New(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, map, so is SerializedScriptableObject);
                copy.name = so.name + "(Clone)";
                return (T)(object)copy;
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, such as a texture, comes back as the same instance, where Unity's
            // Instantiate returns a new copy.
            if (src == null)
                return original;
            Begin();
            try
            {
                GameObject root = CloneTree(src, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                    if (pair.Key is Component c)
                        CopyFields(c, pair.Value, map, c is SerializedMonoBehaviour);
                root.name = src.name + "(Clone)";
                if (parent != null)
                    root.transform.SetParent(parent, false);
                return (T)map[original];
            }
            finally
            {
                End();
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)New(c.GetType());
                copy.filled = true;
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>The fields that the engine serializes: public or [SerializeField], not [NonSerialized], static, const or readonly.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fields.TryGetValue(type, out FieldInfo[] found))
                return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly));
            return fields[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool odin)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object v = Copy(f.GetValue(from), map, odin);
                if (v != Skip)
                    f.SetValue(to, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, bool odin)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            // A plain object reached twice maps to one copy, so sharing and cycles survive the
            // clone; Unity's serializer, without [SerializeReference] or Odin, stores such fields
            // by value and makes separate copies.
            if (map.TryGetValue(v, out object done))
                return done;
            if (v is Object)
                return v;
            Type t = v.GetType();
            switch (v)
            {
                case Delegate _:
                    return Skip;
                case UnityEventBase e:
                    return map[v] = e.CloneWith(x => map.TryGetValue(x, out object y) ? y : x);
                case Array a:
                    Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                    map[v] = arr;
                    for (int i = 0; i < a.Length; i++)
                        arr.SetValue(Element(a.GetValue(i), map, odin), i);
                    return arr;
                case IList list when t.IsGenericType:
                    var newList = (IList)Activator.CreateInstance(t);
                    map[v] = newList;
                    foreach (object x in list)
                        newList.Add(Element(x, map, odin));
                    return newList;
                case IDictionary dict when odin:
                    var newDict = (IDictionary)Activator.CreateInstance(t);
                    map[v] = newDict;
                    foreach (DictionaryEntry x in dict)
                        newDict[Element(x.Key, map, odin)] = Element(x.Value, map, odin);
                    return newDict;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("System") == true)
                return Skip;
            object copy = map[v] = New(t);
            CopyFields(v, copy, map, odin);
            return copy;
        }

        static object Element(object v, Dictionary<object, object> map, bool odin)
        {
            object c = Copy(v, map, odin);
            return c == Skip ? v : c;
        }
    }

    /// <summary>Runs the continuations that async code posts to the main thread in the frame loop.</summary>
    sealed class FrameContext : SynchronizationContext
    {
        internal static readonly FrameContext Instance = new FrameContext();
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);

        /// <summary>
        /// Send is not overridden, so the base class runs the callback at once on the calling
        /// thread, unlike Unity's context, which passes a Send from another thread to the main
        /// thread and waits.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Enqueue((d, state));
            signal.Set();
        }

        internal void Install()
        {
            if (Current != this)
                SetSynchronizationContext(this);
        }
        internal void Clear()
        {
            while (queue.TryDequeue(out _)) { }
        }

        internal void RunPosted()
        {
            // With nothing queued, the frame blocks up to 2 ms for a post from another thread;
            // Unity's context does not wait.
            if (queue.IsEmpty)
                signal.WaitOne(2);
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out (SendOrPostCallback d, object s) item); n--)
            {
                try
                {
                    item.d(item.s);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
