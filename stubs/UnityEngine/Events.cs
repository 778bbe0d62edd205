// Stands in for the engine's (Unity) UnityEngine.Events and UnityEngine.EventSystems: UnityEvent
// with runtime listeners and persistent ones (those an inspector would hold, which Instantiate
// copies), the pointer and drag event data and handler interfaces that the typed commands deliver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> persistent = new List<Delegate>(), runtime = new List<Delegate>();

        protected IEnumerable<T> Calls<T>() where T : Delegate => persistent.Concat(runtime).Cast<T>().ToArray();
        public void RemoveAllListeners() => runtime.Clear();

        /// <summary>A copy with the persistent listeners, their targets mapped to the copied tree.</summary>
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(d => d.Target is Object && map(d.Target) is object t && t != d.Target
                ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        /// <summary>Stand-in only: adds a listener as an inspector entry would; it survives Instantiate.</summary>
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in Calls<UnityAction>())
                a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Calls<UnityAction<T0>>())
                a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
