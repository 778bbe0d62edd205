// Stand-in for the Realm .NET database (namespace Realms): the base classes of stored objects and
// the schema that the store reads from each class by reflection (there is no weaver here).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Realms
{
    public interface IRealmObjectBase
    {
    }

    /// <summary>
    /// A stored object. Once added, the object itself is the managed one (one CLR object per
    /// stored object). Hand-written accessors keep their values in the row through GetValue and
    /// SetValue; auto-properties keep theirs in their own fields.
    /// </summary>
    public abstract class RealmObjectBase : IRealmObjectBase, INotifyPropertyChanged
    {
        internal Realm _realm;
        internal bool _removed;
        internal long _rowId;
        /// <summary>The stored object that this one was merged into by an Add with update.</summary>
        internal RealmObjectBase _alias;
        internal Dictionary<string, object> _row = new Dictionary<string, object>();
        internal Dictionary<string, object> _lists = new Dictionary<string, object>();

        protected RealmObjectBase()
        {
            ObjectInfo.Get(GetType()).InitLists(this);
        }

        public bool IsManaged => _realm != null;

        /// <summary>False once the object has been removed from its realm.</summary>
        public bool IsValid => !_removed;

        public Realm Realm => _realm;

        public event PropertyChangedEventHandler PropertyChanged;

        protected RealmValue GetValue(string propertyName) => RealmValue.From(_row.TryGetValue(propertyName, out var v) ? v : null);

        protected void SetValue(string propertyName, RealmValue value)
        {
            var v = value.Raw;
            if (_realm != null)
            {
                _realm.CheckWrite(this);
                if (v is RealmObjectBase link) v = _realm.Adopt(link);
                if (ObjectInfo.Get(GetType()).Mirrors.TryGetValue(propertyName, out var field)) field.SetValue(this, v);
            }
            _row[propertyName] = v;
        }

        /// <summary>Sets a primary key: a managed object's key cannot change once set.</summary>
        protected void SetValueUnique(string propertyName, RealmValue value)
        {
            if (_row.TryGetValue(propertyName, out var old) && !Equals(old, value.Raw))
                throw new InvalidOperationException($"Once set, the primary key '{propertyName}' of an object cannot be changed.");
            SetValue(propertyName, value);
        }

        /// <summary>The object's list of that name; the same list before and after it is added.</summary>
        protected IList<T> GetListValue<T>(string propertyName)
        {
            if (!_lists.TryGetValue(propertyName, out var list)) _lists[propertyName] = list = new RealmList<T>(this, propertyName);
            return (IList<T>)list;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);

        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        internal static object Canon(object v) => v is RealmObjectBase o && o._alias != null ? o._alias : v;
    }

    public abstract class RealmObject : RealmObjectBase
    {
    }

    public abstract class EmbeddedObject : RealmObjectBase
    {
    }

    /// <summary>A stored property: its stored name, kind and how to read and write it.</summary>
    internal sealed class Prop
    {
        public PropertyInfo Info;
        public string Name;
        public Type Type;
        public Type Elem;
        public FieldInfo Backing;
        /// <summary>A hand-written accessor's own field (the one it uses while unmanaged).</summary>
        public FieldInfo Mirror;

        public bool IsList => Elem != null;
        public bool IsLink => typeof(RealmObjectBase).IsAssignableFrom(Type);
        public object Get(object o) => Info.GetValue(o);

        /// <summary>The store's own write: a hand-written accessor gets its row value and field set too.</summary>
        public void Store(RealmObjectBase o, object v)
        {
            if (Backing == null && !IsList)
            {
                o._row[Name] = v;
                Mirror?.SetValue(o, v);
            }
            Set(o, v);
        }

        public void Set(object o, object v)
        {
            if (Info.CanWrite) Info.SetValue(o, v);
            else Backing?.SetValue(o, v);
        }
    }

    /// <summary>
    /// The schema of a class. Stored: each public instance property that is not [Ignored] and is
    /// an auto-property, or carries [MapTo]/[WovenProperty] (hand-written accessors), or is an
    /// IList&lt;T&gt; whose getter hands out the object's own list (GetListValue). Computed
    /// properties are not stored.
    /// The program is woven by PropertyChanged.Fody, which starts each setter with an equality
    /// check against the field that the setter assigns; a hand-written accessor assigns its field
    /// only while unmanaged, so the store keeps that field equal to the stored value (Mirrors),
    /// or the check would drop a write. That field is found by name: the property's or the stored
    /// name, without leading underscores, ignoring case.
    /// </summary>
    internal sealed class ObjectInfo
    {
        private static readonly ConcurrentDictionary<Type, ObjectInfo> Cache = new ConcurrentDictionary<Type, ObjectInfo>();
        private readonly List<Prop> _candidates = new List<Prop>();
        private bool _probed;

        public readonly string Name;
        public readonly List<Prop> Props = new List<Prop>();
        public readonly Prop Key;
        public readonly Dictionary<string, FieldInfo> Mirrors = new Dictionary<string, FieldInfo>();

        private ObjectInfo(Type type)
        {
            Name = type.GetCustomAttribute<MapToAttribute>()?.Mapping ?? type.Name;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.DeclaringType.Assembly == typeof(RealmObjectBase).Assembly || p.GetIndexParameters().Length > 0
                    || !p.CanRead || p.IsDefined(typeof(IgnoredAttribute))) continue;
                var t = p.PropertyType;
                var prop = new Prop
                {
                    Info = p,
                    Name = p.GetCustomAttribute<MapToAttribute>()?.Mapping ?? p.Name,
                    Type = t,
                    Elem = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>) ? t.GetGenericArguments()[0] : null,
                    Backing = p.DeclaringType.GetField($"<{p.Name}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance),
                };
                var marked = prop.Backing != null || p.IsDefined(typeof(MapToAttribute)) || p.IsDefined(typeof(WovenPropertyAttribute));
                if (prop.IsList && !marked) _candidates.Add(prop);
                else if (marked && (prop.IsList || p.CanWrite)) Props.Add(prop);
            }
            Key = Props.FirstOrDefault(p => p.Info.IsDefined(typeof(PrimaryKeyAttribute)));
            static string Bare(string name) => name.TrimStart('_').ToLowerInvariant();
            var fields = Fields(type).ToList();
            foreach (var p in Props.Where(p => p.Backing == null && !p.IsList))
            {
                p.Mirror = fields.FirstOrDefault(f => f.FieldType == p.Type && (Bare(f.Name) == Bare(p.Info.Name) || Bare(f.Name) == Bare(p.Name)));
                if (p.Mirror != null) Mirrors[p.Name] = p.Mirror;
            }
        }

        public static ObjectInfo Get(Type type) => Cache.GetOrAdd(type, t => new ObjectInfo(t));

        /// <summary>The schema of o's class, with its hand-written list getters found on o.</summary>
        public static ObjectInfo Of(RealmObjectBase o)
        {
            var info = Get(o.GetType());
            lock (info._candidates)
            {
                if (info._probed) return info;
                info._probed = true;
                foreach (var c in info._candidates)
                {
                    try
                    {
                        if (c.Get(o) is IRealmList l && l.Owner == o) info.Props.Add(c);
                    }
                    catch (Exception)
                    {
                        // A computed getter that fails on a bare object is not a stored list.
                    }
                }
            }
            return info;
        }

        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(RealmObjectBase); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
            }
        }

        /// <summary>Gives a new object an empty list in each list auto-property (what the weaver does).</summary>
        public void InitLists(RealmObjectBase o)
        {
            foreach (var p in Props.Where(p => p.IsList && p.Backing != null && p.Backing.GetValue(o) == null)) p.Backing.SetValue(o, NewList(p, o));
        }

        private static IRealmList NewList(Prop p, RealmObjectBase owner) =>
            (IRealmList)Activator.CreateInstance(typeof(RealmList<>).MakeGenericType(p.Elem), owner, p.Name);

        /// <summary>Replaces the items of o's list p, giving an auto-property a list of its own first.</summary>
        public static void SetList(RealmObjectBase o, Prop p, IEnumerable<object> items)
        {
            if (!(p.Get(o) is IRealmList l && l.Owner == o))
            {
                if (p.Backing == null) return;
                p.Backing.SetValue(o, l = NewList(p, o));
            }
            l.Reset(items);
        }

        public static object[] Items(object list) => (list as IEnumerable)?.Cast<object>().ToArray() ?? Array.Empty<object>();
    }
}
