// Stand-in for Unity (UnityEngine.Events): UnityEvent and UnityAction. Runtime listeners (AddListener)
// and persistent ones (set in the inspector: a prefab description gives "calls": [{ "target":
// "Path:Type", "methodName": "OnClick" }], a public method with no parameter or with the event's
// one). Invoke calls the persistent ones, then the runtime ones, in order; an exception propagates
// to the caller as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();
        internal abstract int Count { get; }
        public abstract void RemoveAllListeners();
        public int GetPersistentEventCount() => calls.Count;

        internal void InvokePersistent(params object[] args)
        {
            foreach (var call in calls.ToArray())
            {
                if (Object.IsNull(call.target)) continue;
                var method = call.target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == args.Length)
                    ?? call.target.GetType().GetMethods().First(m => m.Name == call.methodName && m.GetParameters().Length == 0);
                method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
            }
        }
        // stand-in only: how many runtime listeners are attached
        public int standInListenerCount => Count;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public UnityEvent() { }
        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        internal override int Count => listeners.Count;
        public void Invoke() { InvokePersistent(); foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        internal override int Count => listeners.Count;
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var l in listeners.ToArray()) l(arg0); }
    }
}
