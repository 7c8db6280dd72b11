// Stand-in for Unity (UnityEngine.Events): UnityEvent and UnityAction. Runtime listeners
// (AddListener) and persistent calls (set in the inspector; a prefab description gives them, see
// Resources.cs); Invoke calls the persistent ones first, then the listeners in order, and an
// exception propagates to the caller as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // target object and public method name; RemoveAllListeners leaves them, as in Unity
        [NonSerialized] internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();
        internal abstract int Count { get; }
        public abstract void RemoveAllListeners();
        public int GetPersistentEventCount() => persistent.Count;

        // A method taking the event's argument, or else one taking none; a destroyed target is skipped.
        internal void InvokePersistent(params object[] args)
        {
            foreach (var call in persistent.ToArray())
            {
                if (Object.IsNull(call.Key)) continue;
                var methods = call.Key.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.Value).ToList();
                var withArg = methods.FirstOrDefault(m => args.Length == 1 && m.GetParameters().Length == 1
                                                          && (args[0] == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
                var method = withArg ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                             ?? throw new MissingMethodException(call.Key.GetType().Name, call.Value);
                try { method.Invoke(call.Key, withArg != null ? args : null); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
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
