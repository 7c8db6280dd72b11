// Stand-in for Unity (UnityEngine): MonoBehaviour — coroutines, Invoke by name, print; the yield
// instructions. The scheduling itself lives in Scheduler.cs, the messages in Life.cs.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // life-cycle state (see Life.cs)
        internal bool awoken, started, onEnabled, registered;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        // A method found by name that returns IEnumerator runs as a coroutine; any other method
        // (e.g. void, no parameters) is simply called at once. The argument is passed when the
        // method takes one parameter.
        public Coroutine StartCoroutine(string methodName, object value) => Scheduler.StartByName(this, methodName, value);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, routine);
        public void StopCoroutine(string methodName) => Scheduler.Stop(this, methodName);
        public void StopAllCoroutines() => Scheduler.StopAll(this);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);
        public bool IsInvoking() => Scheduler.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Scheduler.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int lastStepFrame = -1;
        internal double resumeAt;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
