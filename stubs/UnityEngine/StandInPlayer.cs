// Stand-in for Unity (UnityEngine.StandIn): the player loop and the console driver — not Unity API.
// The host registers scene builders, loads the first scene with SceneManager.LoadScene and calls
// Run; tests call Reset, Frame/RunFor, Execute and the helpers below. Game code runs only on the
// thread that calls these methods.
//
// A frame: frameCount + 1; pending scene loads; due destroys; Start for new behaviours; FixedUpdate;
// Update; due invokes; coroutines; LateUpdate; end-of-frame coroutines; destroys; then time advances
// by the step (Time.fixedDeltaTime; game time scaled by timeScale). Time.time is the frame's start.
//
// Console commands (one a line; blank lines and lines starting with # are skipped):
//   click NAME            pointer down, up and click on the active object of that name, or else on the
//                         newest active object whose Text shows NAME (Button ->
//                         onClick if interactable, Toggle -> flips isOn, Dropdown -> shows its
//                         items (click an item's text to choose it), EventTrigger entries,
//                         any IPointer*Handler), dispatched like Unity: the nearest object up the
//                         parents that handles the event gets it; an object with a Collider also
//                         gets OnMouseDown/OnMouseUp/OnMouseUpAsButton.
//   type NAME TEXT        InputField: focus, set text (rest of the line, may be empty; onValueChanged),
//                         then onEndEdit.
//   key KEYCODE [KEYCODE ...]  the keys are down together and held from now until the end of the next
//                         frame (key LeftShift Q: a key with a modifier).
//   axis NAME VALUE       an input axis ("Mouse X", "Mouse Y", "Mouse ScrollWheel"; NAME may hold spaces) at
//                         VALUE, held like a key; mouse buttons held then stay held with it (a drag).
//   send NAME METHOD [ARG]  calls METHOD on every behaviour of that object that has it; ARG is given
//                         as a string or converted to the parameter's type (int, float, bool, enum).
//                         NAME may hold spaces (the most leading words that name an active object).
//   wait SECONDS          runs frames for that much game time (unscaled), paced in real time.
//   show                  prints "NAME: text" for every active Text under a Canvas and
//                         "NAME [input]: text" for every active InputField (in hierarchy order;
//                         line breaks shown as \n). An InputField's own text component is not
//                         printed apart; its placeholder only while the field is empty. Then
//                         "NAME [camera]: position (x, y, z), angles (x, y, z)" for the main camera.
//   quit                  ends Run.
// When several active objects share NAME, the most recently created one is used; NAME#K picks the
// K-th of them in creation order (from 1), for rows built alike.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class StandInPlayer
    {
        // Unity's Mono runtime has the Windows code pages (Encoding.GetEncoding(1251)); .NET has them once registered.
        static StandInPlayer() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        // Real seconds slept per frame = step * Pace (0: no pacing).
        public static float Pace { get; set; } = 1f;
        internal static readonly List<string> openedUrls = new List<string>();
        // URLs passed to Application.OpenURL since the last Reset
        public static IReadOnlyList<string> OpenedUrls { get { lock (openedUrls) return openedUrls.ToArray(); } }

        public static float Step { get => Time.step; set => Time.fixedDeltaTime = value; }
        public static string ResourcesRoot { get => Resources.Root; set => Resources.Root = value; }
        public static bool QuitRequested => Application.quitRequested;
        public static IReadOnlyList<string> LoggedErrors { get { lock (Debug.errors) return Debug.errors.ToArray(); } }

        public static void SetDataPath(string path) { Application.dataDir = path; PlayerPrefs.Reload(); }
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void ClearLoggedErrors() { lock (Debug.errors) Debug.errors.Clear(); }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.builders.RemoveAll(b => b.Key == name);
            SceneManager.builders.Add(new KeyValuePair<string, Action>(name, build));
        }

        // Destroys everything (no messages) and clears scenes, time, input, invokes, coroutines,
        // logged errors, resource caches and in-memory PlayerPrefs. Paths and Pace are kept.
        public static void Reset()
        {
            foreach (var g in GameObject.live.ToArray())
            {
                foreach (var c in g.comps) c.destroyed = true;
                g.destroyed = true;
            }
            GameObject.live.Clear(); GameObject.roots.Clear();
            Life.Clear(); Scheduler.Clear(); SceneManager.Clear(); EventSystem.Clear(); InputField.ClearFocus();
            Time.Reset(); Input.Clear(); Resources.ClearCache(); PlayerPrefs.Reload();
            ClearLoggedErrors();
            lock (openedUrls) openedUrls.Clear();
            Application.quitRequested = false;
            GUIUtility.systemCopyBuffer = "";
        }

        // ---- the player loop ----
        public static void Frame()
        {
            Time.frames++;
            SceneManager.ProcessPending();
            Life.ProcessDestroys();
            Life.RunStarts();
            Life.RunPass("FixedUpdate");
            Life.RunPass("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines(false);
            Life.RunPass("LateUpdate");
            Scheduler.RunCoroutines(true);
            Life.ProcessDestroys();
            Time.framesEnded++;
            Time.timeD += Time.deltaTime;
            Time.unscaledD += Time.step;
        }

        public static void Frames(int count) { for (int i = 0; i < count && !Application.quitRequested; i++) PacedFrame(); }

        // Frames for that much unscaled game time, each paced in real time.
        public static void RunFor(float seconds) => Frames((int)Math.Ceiling(seconds / Time.step - 1e-4));

        static readonly System.Diagnostics.Stopwatch pacer = System.Diagnostics.Stopwatch.StartNew();
        static double nextFrameAt;
        static void PacedFrame()
        {
            if (Pace > 0)
            {
                double now = pacer.Elapsed.TotalSeconds;
                if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
                nextFrameAt = Math.Max(nextFrameAt, now - Time.step * Pace) + Time.step * Pace;
            }
            Frame();
        }

        // The host's main loop: frames at the step, paced in real time; between frames one command
        // from input when a line is there. Ends on quit, on Application.Quit, or at the end of input
        // (after the commands already read). Then OnApplicationQuit is sent and PlayerPrefs saved.
        public static void Run(TextReader input, TextWriter output)
        {
            var queue = new ConcurrentQueue<string>();
            bool ended = false;
            var reader = new Thread(() =>
            {
                try { string line; while ((line = input.ReadLine()) != null) queue.Enqueue(line); }
                catch (Exception e) { Debug.Write("[StandIn] input: " + e.Message); }
                Volatile.Write(ref ended, true);
            }) { IsBackground = true, Name = "StandIn input" };
            reader.Start();
            while (!Application.quitRequested)
            {
                PacedFrame();
                if (Application.quitRequested) break;
                if (queue.TryDequeue(out var line)) { if (!Execute(line, output)) break; }
                else if (Volatile.Read(ref ended) && queue.IsEmpty) break;
            }
            Quit();
        }

        // What the player does when it stops: OnApplicationQuit to every behaviour, PlayerPrefs saved.
        public static void Quit()
        {
            Life.BroadcastAll("OnApplicationQuit");
            try { PlayerPrefs.Save(); } catch (Exception e) { Debug.Write("[StandIn] PlayerPrefs: " + e.Message); }
        }

        // ---- console commands ----
        public static bool Execute(string line, TextWriter output)
        {
            line = (line ?? "").Trim('\r', '\n');
            string trimmed = line.Trim();
            if (trimmed.Length == 0 || trimmed.StartsWith("#")) return true;
            int sp = trimmed.IndexOf(' ');
            string cmd = sp < 0 ? trimmed : trimmed.Substring(0, sp);
            string rest = sp < 0 ? "" : trimmed.Substring(sp + 1);
            try
            {
                switch (cmd.ToLowerInvariant())
                {
                    case "quit": case "exit": return false;
                    case "click": Click(rest.Trim(), output); break;
                    case "type":
                    {
                        string after = line.TrimStart().Substring(cmd.Length);
                        after = after.StartsWith(" ") ? after.Substring(1) : after;
                        int nameEnd = after.IndexOf(' ');
                        string name = nameEnd < 0 ? after : after.Substring(0, nameEnd);
                        TypeText(name, nameEnd < 0 ? "" : after.Substring(nameEnd + 1), output);
                        break;
                    }
                    case "key":
                        foreach (string name in rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                            if (Enum.TryParse(name, true, out KeyCode k) && Enum.IsDefined(typeof(KeyCode), k)) PressKey(k);
                            else output.WriteLine("unknown key: " + name);
                        break;
                    case "axis":
                    {
                        int lastSpace = rest.LastIndexOf(' ');
                        if (lastSpace > 0 && float.TryParse(rest.Substring(lastSpace + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
                            Input.HoldAxis(rest.Substring(0, lastSpace).Trim(), value);
                        else output.WriteLine("usage: axis NAME VALUE");
                        break;
                    }
                    case "send":
                    {
                        var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length < 2) { output.WriteLine("usage: send NAME METHOD [ARG]"); break; }
                        // A name may hold spaces ("Cell 0_1"): the most words that name an active object.
                        int n = parts.Length - 1;
                        while (n > 1 && FindActive(string.Join(" ", parts, 0, n)) == null) n--;
                        Send(string.Join(" ", parts, 0, n), parts[n], n + 1 < parts.Length ? string.Join(" ", parts, n + 1, parts.Length - n - 1) : null, output);
                        break;
                    }
                    case "wait":
                        if (float.TryParse(rest.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float secs)) RunFor(secs);
                        else output.WriteLine("usage: wait SECONDS");
                        break;
                    case "show": output.Write(Show()); break;
                    default: output.WriteLine("unknown command: " + cmd); break;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            output.Flush();
            Life.ProcessDestroys();
            return !Application.quitRequested;
        }

        // The active object of that name; the most recently created wins.
        public static GameObject FindActive(string name)
        {
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k) && k > 0)
                return GameObject.live.Where(g => !g.destroyed && g.activeInHierarchy && g.name == name.Substring(0, hash)).OrderBy(g => g.id).Skip(k - 1).FirstOrDefault();
            return GameObject.live.Where(g => !g.destroyed && g.activeInHierarchy && g.name == name).OrderByDescending(g => g.id).FirstOrDefault();
        }

        // The newest active object showing this text (a click on a label reaches the card or button under it).
        static GameObject FindByText(string text) =>
            GameObject.live.Where(g => !g.destroyed && g.activeInHierarchy && g.comps.OfType<UI.Text>().Any(t => t.text == text))
                .OrderByDescending(g => g.id).FirstOrDefault();

        static GameObject Target(string name, TextWriter output)
        {
            var go = FindActive(name);
            if (go == null)
                output?.WriteLine(GameObject.live.Any(g => !g.destroyed && g.name == name) ? "not active: " + name : "no object named: " + name);
            return go;
        }

        // Pointer down, up and click as Unity's event system sends them. False if nothing handled it.
        public static bool Click(string name) => Click(name, null);
        static bool Click(string name, TextWriter output)
        {
            var go = FindActive(name) ?? FindByText(name) ?? Target(name, output);
            if (go == null) return false;
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1, position = Input.mousePosition };
            Input.BeginClick();
            bool any;
            try
            {
                any = Dispatch<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                any |= Dispatch<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                any |= Dispatch<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                if (go.GetComponent<Collider>() != null)
                    foreach (var m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }) any |= Life.SendMessage(go, m, null, false);
            }
            finally { Input.EndClick(); }
            if (!any) output?.WriteLine("nothing to click on: " + name);
            return any;
        }

        // Pointer enter/exit/down/up/click on the named object (for hovering in tests).
        public static bool Pointer(string name, EventTriggerType kind)
        {
            var go = FindActive(name);
            if (go == null) return false;
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            switch (kind)
            {
                case EventTriggerType.PointerEnter: return Dispatch<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                case EventTriggerType.PointerExit: return Dispatch<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                case EventTriggerType.PointerDown: return Dispatch<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                case EventTriggerType.PointerUp: return Dispatch<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                case EventTriggerType.PointerClick: return Dispatch<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                default: return false;
            }
        }

        // Like ExecuteEvents.ExecuteHierarchy: the first object up from go that has enabled handlers.
        static bool Dispatch<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go.tr; t != null; t = t.parentT)
            {
                var handlers = t.go.comps.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                return true;
            }
            return false;
        }

        public static bool TypeText(string name, string text) => TypeText(name, text, null);
        static bool TypeText(string name, string text, TextWriter output)
        {
            var go = Target(name, output);
            if (go == null) return false;
            var field = go.GetComponent<InputField>();
            if (field == null) { output?.WriteLine("not an InputField: " + name); return false; }
            if (!field.IsInteractable() || field.readOnly) { output?.WriteLine("not editable: " + name); return false; }
            field.Select();
            try
            {
                field.text = text ?? "";
                field.onEndEdit.Invoke(field.text);
            }
            catch (Exception e) { Debug.LogException(e); }
            field.DeactivateInputField();
            return true;
        }

        static bool Send(string name, string method, string arg, TextWriter output)
        {
            var go = Target(name, output);
            if (go == null) return false;
            bool found = Life.SendMessage(go, method, arg, false);
            if (!found) output?.WriteLine("no method " + method + " on " + name);
            return found;
        }

        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var r in GameObject.roots.ToArray()) ShowTree(r.go, false, sb);
            var camera = Camera.main;
            if (camera != null)
                sb.Append(camera.name).Append(" [camera]: position ").Append(camera.transform.position).Append(", angles ").Append(camera.transform.eulerAngles).Append('\n');
            return sb.ToString();
        }

        static void ShowTree(GameObject go, bool underCanvas, StringBuilder sb)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            underCanvas |= go.GetComponent<Canvas>() != null;
            if (underCanvas)
            {
                var input = go.GetComponent<InputField>();
                if (input != null && input.enabled) sb.Append(go.name).Append(" [input]: ").Append(Escape(input.text)).Append('\n');
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled && !IsInputPart(text)) sb.Append(go.name).Append(": ").Append(Escape(text.text)).Append('\n');
            }
            foreach (var c in go.tr.children.ToArray()) ShowTree(c.go, underCanvas, sb);
        }

        static bool IsInputPart(Text text)
        {
            var field = text.GetComponentInParent<InputField>();
            return field != null && (field.textComponent == text || field.placeholder == text && field.text.Length > 0);
        }

        static string Escape(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");
    }
}
