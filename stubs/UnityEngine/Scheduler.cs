// Stand-in for Unity (UnityEngine): the coroutine and Invoke scheduler driven by the player loop.
// Coroutines: the first step runs inside StartCoroutine; null -> next frame; WaitForSeconds -> game
// (scaled) time; WaitForEndOfFrame -> end of the frame; a yielded IEnumerator (also WWW and other
// CustomYieldInstructions) runs nested; a yielded Coroutine is waited for. Invokes: by method name,
// game time, at most one call per behaviour and name per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scheduler
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        class InvokeEntry
        {
            public MonoBehaviour target; public string name; public MethodInfo method;
            public double due; public float rate; public bool cancelled; public int lastFrame = -1;
        }

        internal static void Clear() { coroutines.Clear(); invokes.Clear(); }

        static bool CanRun(MonoBehaviour mb) => !mb.destroyed && (mb.go == null || mb.go.activeInHierarchy);

        // ---- coroutines ----
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine is logged as an error here and StartCoroutine gets null back, unlike
            // Unity, which throws a NullReferenceException.
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!CanRun(owner))
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName, object value)
        {
            var m = Life.FindMethod(owner.GetType(), methodName, value != null ? 1 : 0, value) ?? Life.FindMethod(owner.GetType(), methodName, 0, null)
                    ?? Life.FindMethod(owner.GetType(), methodName, 1, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new[] { Life.ConvertArg(value, m.GetParameters()[0].ParameterType) } : null;
            object result;
            try { result = m.Invoke(owner, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            return result is IEnumerator en ? Start(owner, en, methodName) : null;
        }

        static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            c.endOfFrame = false; c.waitFor = null; c.resumeAt = 0;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.resumeAt = Time.timeD + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; return;
                    case Coroutine other: if (!other.done) c.waitFor = other; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return; // null or anything else: next frame
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            coroutines.Remove(c);
        }

        // Runs the coroutines that are due (after Update), or those waiting for the end of frame.
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!CanRun(c.owner)) { Finish(c); continue; }
                if (endOfFrame) { if (c.endOfFrame) Step(c); continue; }
                if (c.endOfFrame || c.lastStepFrame >= Time.frameCount) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (c.resumeAt > Time.timeD + 1e-5) continue;
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine) { if (routine != null && routine.owner == owner) Finish(routine); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && c.routine == routine) Finish(c);
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner && c.methodName == methodName) Finish(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner) Finish(c);
        }

        // ---- invokes ----
        internal static void Invoke(MonoBehaviour target, string methodName, float time, float rate)
        {
            var m = Life.FindMethod(target.GetType(), methodName, 0, null);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { target = target, name = methodName, method = m, due = Time.timeD + Math.Max(0f, time), rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            foreach (var e in invokes) if (e.target == (object)target && (methodName == null || e.name == methodName)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName) =>
            invokes.Exists(e => !e.cancelled && e.target == (object)target && (methodName == null || e.name == methodName));

        internal static void CancelAll(MonoBehaviour target) => CancelInvoke(target, null);

        internal static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (e.cancelled || e.due > Time.timeD + 1e-5 || e.lastFrame == Time.frameCount) continue;
                if (e.target.destroyed) { e.cancelled = true; continue; }
                e.lastFrame = Time.frameCount;
                if (e.rate < 0) e.cancelled = true;
                else e.due += Math.Max(e.rate, 1e-5f);
                try { e.method.Invoke(e.target, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
