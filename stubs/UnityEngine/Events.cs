// Stand-in for Unity (UnityEngine.Events): UnityEvent and UnityAction. Runtime listeners (AddListener)
// and persistent calls (the inspector's wiring, read from prefab descriptions and kept by Instantiate;
// RemoveAllListeners leaves them). Invoke calls the persistent calls, then the listeners, in order; an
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
        // A persistent call: a method of the target by name; one with a parameter gets the event's
        // argument, else one without parameters is called. A destroyed target is skipped.
        internal class PersistentCall { public Object target; public string method; }
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void InvokePersistent(object[] args)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (Object.IsNull(call.target)) continue;
                var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == call.method).ToList();
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length && args.All(a => Fits(a, m.GetParameters()[0].ParameterType)))
                             ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                             ?? throw new MissingMethodException(call.target.GetType().Name, call.method);
                try { method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        static bool Fits(object arg, Type type) => arg == null ? !type.IsValueType : type.IsInstanceOfType(arg);

        public abstract void RemoveAllListeners();
        public int GetPersistentEventCount() => persistentCalls.Count;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public UnityEvent() { }
        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { InvokePersistent(new object[0]); foreach (var l in listeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { if (call != null) listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public override void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { InvokePersistent(new object[] { arg0 }); foreach (var l in listeners.ToArray()) l(arg0); }
    }
}
