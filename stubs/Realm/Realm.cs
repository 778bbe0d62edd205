// Stand-in for the Realm .NET database (namespace Realms): Realm, its transactions and
// configurations. A small in-process object store that keeps its objects in memory and writes
// the whole store to its file as JSON on each commit; it loads that file when opened.
//
// File format (a run or a test seeds a new realm by writing it):
//   { "<Class>": [ { "<property>": value, ... }, ... ], ... }
// <Class> is the class's [MapTo] name, else its C# name; <property> is the property's [MapTo]
// name, else its C# name (on loading, the C# name is accepted too; a missing property keeps the
// value that the constructor gives). Values: strings, numbers and booleans as JSON; ObjectId as
// its 24-digit hex string; DateTimeOffset as ISO 8601 text ("o"); byte[] as base64; enums by
// name; lists as arrays. A link holds the key of the linked object: its primary key, or for a
// class without [PrimaryKey] the number in that object's "$id" (written for such objects only).
// A seed may leave out "$id" for a keyless object that nothing links to.
// Example:
//   { "UserGroup": [ { "_id": "north", "workgroupName": "North", "users": [ "65f0c0ffee0000000000000a" ] } ],
//     "UserObject": [ { "_id": "65f0c0ffee0000000000000a", "firstName": "Ann", "isActive": true,
//                       "lastUsedTestGears": [ 1 ] } ],
//     "StringRealmObject": [ { "$id": 1, "value": "BEAMEX MC6" } ] }
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Sync;

namespace Realms
{
    public abstract class RealmConfigurationBase
    {
        public string DatabasePath { get; set; }
    }

    public class RealmConfiguration : RealmConfigurationBase
    {
        public RealmConfiguration(string path) => DatabasePath = path;
    }

    /// <summary>A write transaction: Dispose without Commit rolls the changes back.</summary>
    public sealed class Transaction : IDisposable
    {
        private readonly Realm _realm;
        private bool _done;

        internal Transaction(Realm realm) => _realm = realm;

        public void Commit()
        {
            if (_done) throw new InvalidOperationException("The transaction has already ended.");
            _done = true;
            _realm.EndWrite(true);
        }

        public void Dispose()
        {
            if (!_done) _realm.EndWrite(false);
            _done = true;
        }
    }

    public sealed class Realm
    {
        private static readonly Dictionary<string, Realm> Open = new Dictionary<string, Realm>();
        private static Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private readonly string _path;
        private readonly Dictionary<Type, List<RealmObjectBase>> _store = new Dictionary<Type, List<RealmObjectBase>>();
        private readonly List<Subscription> _subscriptions = new List<Subscription>();
        /// <summary>Each stored object's JSON at the last commit, in store order.</summary>
        private Dictionary<RealmObjectBase, string> _committed = new Dictionary<RealmObjectBase, string>();
        private Transaction _transaction;
        private bool _loading;
        private long _nextId;

        /// <summary>There is no sync server: the session's waits end at once.</summary>
        public SyncSession SyncSession { get; } = new SyncSession();
        public bool IsInTransaction => _transaction != null;

        private Realm(string path)
        {
            _path = path;
            if (File.Exists(path)) Load(File.ReadAllText(path));
        }

        /// <summary>One store per file within the process; it is read from the file when first opened.</summary>
        public static Realm GetInstance(RealmConfigurationBase config)
        {
            var path = Path.GetFullPath(config.DatabasePath);
            lock (Open)
            {
                if (!Open.TryGetValue(path, out var realm)) Open[path] = realm = new Realm(path);
                return realm;
            }
        }

        public static Realm GetInstance(string databasePath) => GetInstance(new RealmConfiguration(databasePath));

        public Transaction BeginWrite()
        {
            if (_transaction != null) throw new InvalidOperationException("The Realm is already in a write transaction.");
            return _transaction = new Transaction(this);
        }

        public void Write(Action action)
        {
            using var transaction = BeginWrite();
            action();
            transaction.Commit();
        }

        /// <summary>
        /// Stores obj and every unmanaged object that it links to. With update, an object whose
        /// primary key is already stored is copied onto the stored one, which is returned.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            Manage(new RealmObjectBase[] { obj }, update);
            return (T)RealmObjectBase.Canon(obj);
        }

        /// <summary>Deletes obj: it becomes invalid and the links and lists that held it drop it.</summary>
        public void Remove(IRealmObjectBase obj)
        {
            var o = (RealmObjectBase)RealmObjectBase.Canon(obj);
            CheckWrite(o);
            if (o._realm != this) throw new ArgumentException("The object is not managed by this Realm.", nameof(obj));
            Bucket(o.GetType()).Remove(o);
            o._removed = true;
            foreach (var other in AllObjects().ToList())
            {
                foreach (var p in ObjectInfo.Of(other).Props)
                {
                    if (p.IsList && p.Get(other) is IRealmList l && l.Items.Contains(o)) l.Reset(l.Items.Cast<object>().Where(x => x != o));
                    else if (p.IsLink && p.Get(other) == o) p.Store(other, null);
                }
            }
        }

        /// <summary>The stored objects of class T, as a live query.</summary>
        public IQueryable<T> All<T>() where T : RealmObject => new RealmResults<T>(this, Live<T>().AsQueryable());

        public T Find<T>(ObjectId? primaryKey) where T : RealmObject => primaryKey == null ? null : (T)FindByKey(typeof(T), primaryKey.Value);

        public T Find<T>(string primaryKey) where T : RealmObject => primaryKey == null ? null : (T)FindByKey(typeof(T), primaryKey);

        private IEnumerable<T> Live<T>()
        {
            foreach (var o in Bucket(typeof(T)).ToArray()) yield return (T)(object)o;
        }

        private List<RealmObjectBase> Bucket(Type type)
        {
            if (!_store.TryGetValue(type, out var list)) _store[type] = list = new List<RealmObjectBase>();
            return list;
        }

        private IEnumerable<RealmObjectBase> AllObjects() => _store.Values.SelectMany(l => l);

        private static object Norm(object key) => key is int i ? (long)i : key;

        private RealmObjectBase FindByKey(Type type, object key)
        {
            var pk = ObjectInfo.Get(type).Key;
            key = Norm(key);
            return Bucket(type).FirstOrDefault(o => Equals(pk == null ? o._rowId : Norm(pk.Get(o)), key));
        }

        internal void CheckWrite(RealmObjectBase o)
        {
            if (_loading) return;
            if (_transaction == null) throw new InvalidOperationException("Cannot modify managed objects outside of a write transaction.");
            if (o != null && o._removed) throw new InvalidOperationException("Attempted to modify an object that has been removed from the Realm.");
        }

        /// <summary>The stored form of o: o itself once stored here, adding it first if it is unmanaged.</summary>
        internal RealmObjectBase Adopt(RealmObjectBase o)
        {
            if (!o.IsManaged) Manage(new[] { o }, false);
            else if (o._realm != this) throw new InvalidOperationException("The object is managed by another Realm.");
            return (RealmObjectBase)RealmObjectBase.Canon(o);
        }

        /// <summary>
        /// Makes the roots and every unmanaged object they reach managed: reads their values while
        /// unmanaged, marks them stored, then writes the values back (hand-written accessors store
        /// under their names). Plain values first, then links and lists.
        /// </summary>
        private void Manage(IEnumerable<RealmObjectBase> roots, bool update)
        {
            CheckWrite(null);
            var order = new List<RealmObjectBase>();
            var values = new Dictionary<RealmObjectBase, object[]>();
            var queue = new Queue<RealmObjectBase>(roots);
            while (queue.Count > 0)
            {
                var o = queue.Dequeue();
                if (o == null || values.ContainsKey(o)) continue;
                if (o.IsManaged)
                {
                    if (o._realm != this) throw new InvalidOperationException("The object is managed by another Realm.");
                    continue;
                }
                var vals = values[o] = ObjectInfo.Of(o).Props.Select(p => p.IsList ? ObjectInfo.Items(p.Get(o)) : p.Get(o)).ToArray();
                order.Add(o);
                foreach (var link in vals.SelectMany(v => v is object[] items ? items : new[] { v }).OfType<RealmObjectBase>()) queue.Enqueue(link);
            }
            foreach (var o in order)
            {
                var info = ObjectInfo.Of(o);
                var existing = info.Key == null || _loading ? null : FindByKey(o.GetType(), values[o][info.Props.IndexOf(info.Key)]);
                if (existing != null && !update) throw new InvalidOperationException($"A {info.Name} object with the primary key {info.Key.Get(o)} is already stored.");
                o._alias = existing;
                if (existing == null)
                {
                    o._realm = this;
                    o._rowId = o._rowId != 0 ? o._rowId : ++_nextId;
                    Bucket(o.GetType()).Add(o);
                }
                for (var i = 0; i < info.Props.Count; i++)
                {
                    if (!info.Props[i].IsList && !info.Props[i].IsLink) info.Props[i].Store(existing ?? o, values[o][i]);
                }
            }
            foreach (var o in order)
            {
                var info = ObjectInfo.Of(o);
                var target = (RealmObjectBase)RealmObjectBase.Canon(o);
                for (var i = 0; i < info.Props.Count; i++)
                {
                    var p = info.Props[i];
                    if (p.IsList) ObjectInfo.SetList(target, p, ((object[])values[o][i]).Select(RealmObjectBase.Canon));
                    else if (p.IsLink) p.Store(target, RealmObjectBase.Canon(values[o][i]));
                }
            }
            foreach (var o in order.Where(o => o._alias != null)) Alias(o, o._alias);
        }

        /// <summary>
        /// Lets an object merged into a stored one by an Add with update share that one's row and
        /// lists (its other auto-property values stay its own).
        /// </summary>
        private void Alias(RealmObjectBase o, RealmObjectBase target)
        {
            o._realm = this;
            o._row = target._row;
            o._lists = target._lists;
            foreach (var p in ObjectInfo.Of(o).Props.Where(p => p.IsList && p.Backing != null)) p.Backing.SetValue(o, p.Get(target));
            var shared = ObjectInfo.Fields(target.GetType()).Select(f => f.GetValue(target)).OfType<IRealmList>().Where(l => l.Owner == target).ToList();
            foreach (var f in ObjectInfo.Fields(o.GetType()))
            {
                if (f.GetValue(o) is IRealmList l && l.Owner == o && shared.FirstOrDefault(t => t.Name == l.Name) is IRealmList s) f.SetValue(o, s);
            }
        }

        internal void EndWrite(bool commit)
        {
            if (!commit)
            {
                Restore();
                _transaction = null;
                return;
            }
            // Unmanaged objects put into auto-property links join the realm, as Realm does on set.
            var loose = AllObjects().SelectMany(o => ObjectInfo.Of(o).Props.SelectMany(p => p.IsList ? ObjectInfo.Items(p.Get(o)) : new[] { p.Get(o) }))
                .OfType<RealmObjectBase>().Where(x => !x.IsManaged).ToList();
            if (loose.Count > 0) Manage(loose, false);
            var now = Snapshot();
            var modified = new HashSet<RealmObjectBase>(now.Where(kv => _committed.TryGetValue(kv.Key, out var old) && old != kv.Value).Select(kv => kv.Key));
            var changed = modified.Count > 0 || now.Count != _committed.Count || now.Keys.Any(o => !_committed.ContainsKey(o));
            _committed = now;
            _transaction = null;
            if (!changed) return;
            Save();
            foreach (var s in _subscriptions.ToList()) s.Fire(modified);
        }

        /// <summary>Puts back the objects and values of the last commit; objects added since become invalid.</summary>
        private void Restore()
        {
            _loading = true;
            try
            {
                foreach (var o in AllObjects().Where(o => !_committed.ContainsKey(o)).ToList()) o._removed = true;
                _store.Clear();
                foreach (var o in _committed.Keys)
                {
                    o._removed = false;
                    Bucket(o.GetType()).Add(o);
                }
                foreach (var (o, text) in _committed)
                {
                    if (Snap(o).ToString(Formatting.None) != text) Apply(o, Parse(text), FindByKey);
                }
            }
            finally
            {
                _loading = false;
            }
        }

        private Dictionary<RealmObjectBase, string> Snapshot() => AllObjects().ToDictionary(o => o, o => Snap(o).ToString(Formatting.None));

        private void Save()
        {
            var root = new JObject();
            foreach (var (type, objects) in _store.Where(kv => kv.Value.Count > 0))
            {
                root[ObjectInfo.Get(type).Name] = new JArray(objects.Select(o => Parse(_committed[o])));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path + ".tmp", root.ToString(Formatting.Indented));
            File.Move(_path + ".tmp", _path, true);
        }

        private void Load(string text)
        {
            var loaded = new List<(RealmObjectBase, JObject)>();
            var byKey = new Dictionary<(Type, object), RealmObjectBase>();
            foreach (var (name, objects) in Parse(text))
            {
                var type = TypeByName(name);
                foreach (JObject j in (JArray)objects)
                {
                    var o = (RealmObjectBase)Activator.CreateInstance(type, true);
                    var pk = ObjectInfo.Of(o).Key;
                    o._rowId = pk == null ? (long?)j["$id"] ?? 0 : 0;
                    _nextId = Math.Max(_nextId, o._rowId);
                    var key = pk == null ? (o._rowId != 0 ? o._rowId : (object)null) : Field(j, pk) is JToken k ? Norm(Decode(pk.Type, k, null)) : null;
                    if (key != null) byKey[(type, key)] = o;
                    loaded.Add((o, j));
                }
            }
            foreach (var (o, j) in loaded) Apply(o, j, (t, k) => byKey.TryGetValue((t, Norm(k)), out var x) ? x : null);
            _loading = true;
            try
            {
                Manage(loaded.Select(x => x.Item1), false);
            }
            finally
            {
                _loading = false;
            }
            _committed = Snapshot();
        }

        private static JObject Parse(string text)
        {
            using var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
            return JObject.Load(reader);
        }

        private static JToken Field(JObject j, Prop p) => j[p.Name] ?? j[p.Info.Name];

        /// <summary>Sets o's properties from its JSON (a missing one is left as it is); links through lookup.</summary>
        private void Apply(RealmObjectBase o, JObject j, Func<Type, object, RealmObjectBase> lookup)
        {
            foreach (var p in ObjectInfo.Of(o).Props)
            {
                if (!(Field(j, p) is JToken v)) continue;
                if (p.IsList) ObjectInfo.SetList(o, p, ((JArray)v).Select(x => Decode(p.Elem, x, lookup)).ToList());
                else if (o.IsManaged) p.Store(o, Decode(p.Type, v, lookup));
                else p.Set(o, Decode(p.Type, v, lookup));
            }
        }

        private JObject Snap(RealmObjectBase o)
        {
            var info = ObjectInfo.Of(o);
            var j = info.Key == null ? new JObject { ["$id"] = o._rowId } : new JObject();
            foreach (var p in info.Props)
            {
                j[p.Name] = p.IsList ? new JArray(ObjectInfo.Items(p.Get(o)).Select(Encode)) : Encode(p.Get(o));
            }
            return j;
        }

        private static JToken Encode(object v)
        {
            switch (RealmObjectBase.Canon(v))
            {
                case null: return JValue.CreateNull();
                case RealmObjectBase o:
                    var info = ObjectInfo.Get(o.GetType());
                    return info.Key == null ? new JValue(o._rowId) : Encode(info.Key.Get(o));
                case ObjectId id: return id.ToString();
                case DateTimeOffset d: return d.ToString("o", CultureInfo.InvariantCulture);
                case byte[] bytes: return Convert.ToBase64String(bytes);
                case Enum e: return e.ToString();
                default: return new JValue(v);
            }
        }

        private static object Decode(Type type, JToken j, Func<Type, object, RealmObjectBase> lookup)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            if (j.Type == JTokenType.Null) return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            type = underlying ?? type;
            if (typeof(RealmObjectBase).IsAssignableFrom(type))
            {
                var pk = ObjectInfo.Get(type).Key;
                return lookup(type, pk == null ? (long)j : Decode(pk.Type, j, null)) ?? throw new InvalidDataException($"No stored {type.Name} has the key {j}.");
            }
            if (type == typeof(ObjectId)) return ObjectId.Parse((string)j);
            if (type == typeof(DateTimeOffset)) return DateTimeOffset.Parse((string)j, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            if (type == typeof(byte[])) return Convert.FromBase64String((string)j);
            return type.IsEnum ? Enum.Parse(type, j.ToString()) : j.ToObject(type);
        }

        /// <summary>The stored class of that name among the loaded assemblies.</summary>
        private static Type TypeByName(string name)
        {
            lock (Open)
            {
                if (_types.TryGetValue(name, out var type)) return type;
                _types = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a =>
                    {
                        try
                        {
                            return a.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            return e.Types.Where(t => t != null).ToArray();
                        }
                    })
                    .Where(t => typeof(RealmObjectBase).IsAssignableFrom(t) && !t.IsAbstract)
                    .GroupBy(t => ObjectInfo.Get(t).Name)
                    .ToDictionary(g => g.Key, g => g.First());
                return _types.TryGetValue(name, out type) ? type : throw new InvalidDataException($"No stored class is named {name}.");
            }
        }

        internal IDisposable Subscribe(IEnumerable query, Action<ChangeSet, IList, IList> callback, bool initial)
        {
            var s = new Subscription(this, query, callback);
            _subscriptions.Add(s);
            if (initial) s.Deliver(null, s.Last, s.Last);
            return s;
        }

        /// <summary>
        /// A query watched for changes; it remembers the results of the last delivery. Calls go
        /// through the subscriber's SynchronizationContext when it had one, else run at once.
        /// </summary>
        private sealed class Subscription : IDisposable
        {
            private readonly Realm _realm;
            private readonly IEnumerable _query;
            private readonly Action<ChangeSet, IList, IList> _callback;
            private readonly SynchronizationContext _context = SynchronizationContext.Current;
            private bool _disposed;

            public List<object> Last;

            public Subscription(Realm realm, IEnumerable query, Action<ChangeSet, IList, IList> callback)
            {
                _realm = realm;
                _query = query;
                _callback = callback;
                Last = query.Cast<object>().ToList();
            }

            public void Fire(HashSet<RealmObjectBase> modified)
            {
                var before = Last;
                var now = Last = _query.Cast<object>().ToList();
                var was = new HashSet<object>(before, ReferenceEqualityComparer.Instance);
                var isNow = new HashSet<object>(now, ReferenceEqualityComparer.Instance);
                bool Modified(object x) => x is RealmObjectBase o && modified.Contains(o);
                int[] Indices(List<object> list, Func<object, bool> test) => list.Select((x, i) => test(x) ? i : -1).Where(i => i >= 0).ToArray();
                var changes = new ChangeSet(
                    Indices(now, x => !was.Contains(x)),
                    Indices(before, x => !isNow.Contains(x)),
                    Indices(now, x => was.Contains(x) && Modified(x)),
                    now.Count == 0 && before.Count > 0);
                if (changes.InsertedIndices.Length + changes.DeletedIndices.Length + changes.NewModifiedIndices.Length > 0) Deliver(changes, before, now);
            }

            public void Deliver(ChangeSet changes, IList before, IList now)
            {
                if (_context == null) _callback(changes, before, now);
                else _context.Post(_ => { if (!_disposed) _callback(changes, before, now); }, null);
            }

            public void Dispose()
            {
                _disposed = true;
                _realm._subscriptions.Remove(this);
            }
        }
    }
}
