// Stand-in for the Realm .NET database (namespace Realms): stored lists, live query results,
// change notifications (IRealmCollection, ChangeSet) and the collection extension methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Realms
{
    public delegate void NotificationCallbackDelegate<T>(IRealmCollection<T> sender, ChangeSet changes);

    public interface IRealmCollection<T> : IReadOnlyList<T>, INotifyCollectionChanged
    {
        IDisposable SubscribeForNotifications(NotificationCallbackDelegate<T> callback);
    }

    /// <summary>What changed in a collection since the last call, as indices.</summary>
    public class ChangeSet
    {
        public int[] InsertedIndices { get; }
        public int[] DeletedIndices { get; }
        /// <summary>Indices of modified objects in the collection as it is now.</summary>
        public int[] NewModifiedIndices { get; }
        public bool IsCleared { get; }

        internal ChangeSet(int[] inserted, int[] deleted, int[] newModified, bool cleared)
        {
            InsertedIndices = inserted;
            DeletedIndices = deleted;
            NewModifiedIndices = newModified;
            IsCleared = cleared;
        }
    }

    internal interface IRealmList
    {
        RealmObjectBase Owner { get; }

        string Name { get; }

        IList Items { get; }

        /// <summary>Replaces the items without the write checks (the store's own use).</summary>
        void Reset(IEnumerable<object> items);
    }

    /// <summary>
    /// A to-many list. While its owner is unmanaged it is a plain list; once the owner is stored,
    /// changes need a write transaction and unmanaged objects put into it are added to the realm.
    /// </summary>
    internal sealed class RealmList<T> : IList<T>, IRealmList
    {
        private readonly List<T> _items = new List<T>();

        public RealmObjectBase Owner { get; }
        public string Name { get; }
        IList IRealmList.Items => _items;

        public RealmList(RealmObjectBase owner, string name)
        {
            Owner = owner;
            Name = name;
        }

        void IRealmList.Reset(IEnumerable<object> items)
        {
            var copy = items.Cast<T>().ToList();
            _items.Clear();
            _items.AddRange(copy);
        }

        private void Check() => Owner.Realm?.CheckWrite(Owner);

        private T Prepare(T item)
        {
            Check();
            return Owner.IsManaged && item is RealmObjectBase o ? (T)(object)Owner.Realm.Adopt(o) : item;
        }

        public T this[int index] { get => _items[index]; set => _items[index] = Prepare(value); }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _items.Add(Prepare(item));
        public void Insert(int index, T item) => _items.Insert(index, Prepare(item));
        public bool Contains(T item) => _items.Contains(item);
        public int IndexOf(T item) => _items.IndexOf(item);
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Clear() { Check(); _items.Clear(); }
        public bool Remove(T item) { Check(); return _items.Remove(item); }
        public void RemoveAt(int index) { Check(); _items.RemoveAt(index); }
    }

    /// <summary>
    /// A live query: LINQ to objects over the realm's current objects, run again at each
    /// enumeration; queries built on it keep the realm, for notifications.
    /// </summary>
    internal sealed class RealmResults<T> : IOrderedQueryable<T>, IQueryProvider
    {
        private readonly IQueryable<T> _inner;

        internal Realm Realm { get; }

        internal RealmResults(Realm realm, IQueryable<T> inner)
        {
            Realm = realm;
            _inner = inner;
        }

        public Type ElementType => typeof(T);
        public Expression Expression => _inner.Expression;
        public IQueryProvider Provider => this;
        public IEnumerator<T> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IQueryable CreateQuery(Expression expression)
        {
            var q = _inner.Provider.CreateQuery(expression);
            return (IQueryable)Activator.CreateInstance(typeof(RealmResults<>).MakeGenericType(q.ElementType),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Realm, q }, null);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new RealmResults<TElement>(Realm, _inner.Provider.CreateQuery<TElement>(expression));
        public object Execute(Expression expression) => _inner.Provider.Execute(expression);
        public TResult Execute<TResult>(Expression expression) => _inner.Provider.Execute<TResult>(expression);
    }

    /// <summary>A query's results as a collection that raises CollectionChanged after each commit.</summary>
    internal sealed class RealmCollection<T> : IRealmCollection<T>
    {
        private readonly IQueryable<T> _query;
        private NotifyCollectionChangedEventHandler _changed;
        private IDisposable _token;

        public Realm Realm { get; }
        public int Count => _query.Count();
        public T this[int index] => _query.ElementAt(index);
        public IEnumerator<T> GetEnumerator() => _query.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                _token ??= Realm.Subscribe(_query, Raise, false);
                _changed += value;
            }
            remove
            {
                _changed -= value;
                if (_changed == null)
                {
                    _token?.Dispose();
                    _token = null;
                }
            }
        }

        internal RealmCollection(Realm realm, IQueryable<T> query)
        {
            Realm = realm;
            _query = query;
        }

        public IDisposable SubscribeForNotifications(NotificationCallbackDelegate<T> callback) =>
            Realm.Subscribe(_query, (changes, before, now) => callback(this, changes), true);

        private void Raise(ChangeSet c, IList before, IList now)
        {
            if (c.DeletedIndices.Length > 0) _changed?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, c.DeletedIndices.Select(i => before[i]).ToList()));
            if (c.InsertedIndices.Length > 0) _changed?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, c.InsertedIndices.Select(i => now[i]).ToList()));
            var modified = c.NewModifiedIndices.Select(i => now[i]).ToList();
            if (modified.Count > 0) _changed?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, modified, modified));
        }
    }

    public static class CollectionExtensions
    {
        private static readonly Regex ContainsQuery = new Regex(@"^\s*(\w+)\s+CONTAINS(\[c\])?\s+\$(\d+)\s*$", RegexOptions.IgnoreCase);

        private static Realm RealmOf<T>(IQueryable<T> query) =>
            (query as RealmResults<T>)?.Realm ?? throw new ArgumentException("The query does not come from a realm.", nameof(query));

        public static IRealmCollection<T> AsRealmCollection<T>(this IQueryable<T> query) => new RealmCollection<T>(RealmOf(query), query);

        /// <summary>
        /// The callback gets null first, then a ChangeSet after each commit that changes the
        /// results; through the subscriber's SynchronizationContext when it had one.
        /// </summary>
        public static IDisposable SubscribeForNotifications<T>(this IQueryable<T> query, NotificationCallbackDelegate<T> callback) =>
            query.AsRealmCollection().SubscribeForNotifications(callback);

        /// <summary>The query language forms in use: "field CONTAINS $n" and "field CONTAINS[c] $n".</summary>
        public static IQueryable<T> Filter<T>(this IQueryable<T> query, string predicate, params RealmValue[] arguments)
        {
            var m = ContainsQuery.Match(predicate);
            if (!m.Success) throw new NotSupportedException($"Unsupported query: {predicate}");
            var field = m.Groups[1].Value;
            var prop = ObjectInfo.Get(typeof(T)).Props.FirstOrDefault(p => p.Name == field || p.Info.Name == field)
                ?? throw new ArgumentException($"{typeof(T).Name} has no property '{field}'.");
            var text = (string)arguments[int.Parse(m.Groups[3].Value)];
            var comparison = m.Groups[2].Success ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            Func<object, bool> matches = o => text != null && prop.Get(o) is string s && s.Contains(text, comparison);
            return query.Where(o => matches(o));
        }

        /// <summary>Fills target with source's items (the weaver's copy of a list into the realm).</summary>
        public static void PopulateCollection<T>(ICollection<T> source, ICollection<T> target, bool update, bool skipDefaults)
        {
            if (source == null) return;
            var items = source.ToList();
            target.Clear();
            foreach (var item in items) target.Add(item);
        }
    }
}
