// Stand-in for Unity (UnityEngine): the MonoBehaviour life cycle — messages found by reflection
// (private and inherited too), Awake/OnEnable on activation, OnDisable, Destroy/OnDestroy, the
// per-frame message passes, SendMessage. Reset() is never sent as a message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Life
    {
        // attached behaviours of scene objects, in creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        // While > 0 (scene building, Instantiate), Awake/OnEnable wait; the touched roots are refreshed after.
        static int suspended;
        static readonly List<GameObject> suspendedTouched = new List<GameObject>();

        internal static void Clear()
        {
            behaviours.Clear(); pendingDestroy.Clear(); suspended = 0; suspendedTouched.Clear();
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            behaviours.Add(mb);
        }

        // ---- reflection ----
        internal static MethodInfo Message(Type t, string name)
        {
            var key = (t, name);
            lock (messageCache)
            {
                if (messageCache.TryGetValue(key, out var m)) return m;
                m = FindMethod(t, name, 0, null);
                messageCache[key] = m;
                return m;
            }
        }

        // An instance method by name with that many parameters (any visibility, up the class chain,
        // stopping at Unity's own base classes).
        internal static MethodInfo FindMethod(Type t, string name, int paramCount, object arg)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != paramCount) continue;
                    if (paramCount == 1 && arg != null && !CanConvert(arg, ps[0].ParameterType)) continue;
                    return m;
                }
            }
            return null;
        }

        static bool CanConvert(object arg, Type to)
        {
            if (to.IsInstanceOfType(arg)) return true;
            if (arg is string s) { try { ConvertArg(s, to); return true; } catch { return false; } }
            return to.IsPrimitive && arg is IConvertible;
        }

        internal static object ConvertArg(object value, Type to)
        {
            if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            if (value is string s)
            {
                if (to.IsEnum) return Enum.Parse(to, s, true);
                if (to == typeof(bool)) return s == "1" || bool.Parse(s);
                return Convert.ChangeType(s, to, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, to, CultureInfo.InvariantCulture);
        }

        // Calls a message if the object has it; an exception is logged and ends only that call.
        internal static object CallMessage(Object target, string name)
        {
            var m = Message(target.GetType(), name);
            if (m == null) return null;
            return Call(target, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // ---- activation ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour && !c.go.template) Refresh(c.go, false);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || mb.go.template || suspended > 0) return;
            if (mb.enabledFlag && mb.go.activeInHierarchy)
            {
                if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake"); }
                if (!mb.onEnabled && mb.enabledFlag && !mb.destroyed) { mb.onEnabled = true; CallMessage(mb, "OnEnable"); }
            }
            else if (mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
        }

        internal static void Suspend() => suspended++;
        internal static void Resume(params GameObject[] touched)
        {
            suspendedTouched.AddRange(touched.Where(g => g != null));
            if (--suspended > 0) return;
            var list = suspendedTouched.Distinct().ToArray();
            suspendedTouched.Clear();
            foreach (var g in list) Refresh(g);
        }

        // Brings the life-cycle state of go's subtree in line with activeInHierarchy: Awake (once)
        // and OnEnable for behaviours that became active, OnDisable (and coroutines stopped) for
        // those that became inactive.
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (go == null || go.template || go.destroyed) return;
            if (suspended > 0) { suspendedTouched.Add(go); return; }
            bool active = go.activeInHierarchy;
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (active && go.activeInHierarchy)
                {
                    if (!mb.awoken) { mb.awoken = true; CallMessage(mb, "Awake"); }
                    if (mb.enabledFlag && !mb.onEnabled && !mb.destroyed && go.activeInHierarchy) { mb.onEnabled = true; CallMessage(mb, "OnEnable"); }
                }
                else if (!active)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
                    Scheduler.StopAll(mb);
                }
            }
            if (children)
                foreach (var ch in go.tr.children.ToArray())
                    if (!ch.destroyed) Refresh(ch.go);
        }

        // ---- per-frame passes ----
        internal static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (CallMessage(mb, "Start") is System.Collections.IEnumerator e && !mb.destroyed) Scheduler.Start(mb, e, "Start");
            }
        }

        internal static void RunPass(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, message);
        }

        internal static void BroadcastAll(string message)
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed) CallMessage(mb, message);
        }

        // ---- SendMessage ----
        internal static bool SendMessage(GameObject go, string methodName, object value, bool logErrors)
        {
            bool found = false;
            foreach (var c in go.comps.ToArray())
            {
                // Receivers are called even when the object is inactive or the behaviour is
                // disabled. Unity does not send messages to inactive objects.
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                // A string argument is converted to the parameter's type, so "3" reaches an int
                // parameter as 3 and "1" reaches a bool parameter as true. Unity passes the value
                // only to a parameter it fits and does not parse strings.
                var m = (value != null ? FindMethod(mb.GetType(), methodName, 1, value) : null) ?? FindMethod(mb.GetType(), methodName, 0, null);
                if (m == null && value == null) m = FindMethod(mb.GetType(), methodName, 1, null);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                Call(mb, m, ps.Length == 1 ? new[] { ConvertArg(value, ps[0].ParameterType) } : null);
            }
            return found;
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay) => pendingDestroy.Add((o, Time.timeD + Math.Max(0f, delay)));

        // Destroys what is due; at the end of a frame, or between console commands.
        internal static void ProcessDestroys()
        {
            if (pendingDestroy.Count == 0) return;
            var due = pendingDestroy.Where(p => p.due <= Time.timeD + 1e-5).ToList();
            pendingDestroy.RemoveAll(p => p.due <= Time.timeD + 1e-5);
            foreach (var p in due) if (!Object.IsNull(p.obj)) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object o)
        {
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
                        if (mb.awoken) CallMessage(mb, "OnDestroy");
                        Forget(mb);
                    }
                    c.go?.comps.Remove(c);
                    c.destroyed = true;
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
            foreach (var g in all)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) CallMessage(mb, "OnDestroy");
            if (go.destroyed) return;
            go.tr.Siblings().Remove(go.tr);
            go.tr.parentT = null;
            foreach (var g in all)
            {
                foreach (var c in g.comps) { if (c is MonoBehaviour mb) Forget(mb); c.destroyed = true; }
                g.destroyed = true;
            }
            GameObject.live.RemoveAll(g => g.destroyed);
        }

        static void Forget(MonoBehaviour mb)
        {
            Scheduler.StopAll(mb);
            Scheduler.CancelAll(mb);
            behaviours.Remove(mb);
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.tr.children) Collect(ch.go, into);
        }
    }
}
