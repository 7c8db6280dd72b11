// Stand-in for Unity (UnityEngine): the static services — Application (dataPath = persistentDataPath:
// a writable folder, Data/ under the working directory unless set, seeded from the build's Data/),
// Time, Screen, SystemInfo, PlayerPrefs (a JSON file under persistentDataPath),
// GUIUtility.systemCopyBuffer, Debug (console output; errors and exceptions recorded), Input (state
// set by the console driver), KeyCode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        internal static string dataDir;   // null: Data/ under the working directory
        internal static bool quitRequested;
        static string seeded;

        // The data folder starts with what the build ships in Data/ next to the program (as a player's
        // data folder holds the files shipped with it): the files it lacks are copied in once.
        internal static string DataDir()
        {
            var d = dataDir ?? Path.Combine(Directory.GetCurrentDirectory(), "Data");
            Directory.CreateDirectory(d);
            lock (typeof(Application))
            {
                if (seeded == d) return d;
                var shipped = Path.Combine(AppContext.BaseDirectory, "Data");
                if (Directory.Exists(shipped) && Path.GetFullPath(shipped) != Path.GetFullPath(d))
                    foreach (var f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                    {
                        var to = Path.Combine(d, Path.GetRelativePath(shipped, f));
                        Directory.CreateDirectory(Path.GetDirectoryName(to));
                        if (!File.Exists(to)) File.Copy(f, to);
                    }
                seeded = d;
            }
            return d;
        }
        /// <summary>
        /// Here dataPath and persistentDataPath both give the same Data folder. In Unity they are
        /// two different folders: the read-only game data and a writable per-user folder.
        /// </summary>
        public static string dataPath => DataDir();
        public static string persistentDataPath => DataDir();
        public static string streamingAssetsPath => Path.Combine(DataDir(), "StreamingAssets");
        /// <summary>
        /// The platform is always WindowsPlayer in this stub, whatever system it runs on. Unity
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// The version is always "1.0" in this stub. Unity returns the version set in the player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;

        /// <summary>
        /// In this stub OpenURL opens nothing: it only records the URL in StandInPlayer.openedUrls
        /// and logs it. Unity opens the URL with the system's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (UnityEngine.StandIn.StandInPlayer.openedUrls) UnityEngine.StandIn.StandInPlayer.openedUrls.Add(url);
            Debug.Write("[Application] OpenURL " + url);
        }
        public static void Quit()
        {
            Debug.Write("[Application] Quit");
            quitRequested = true;
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledD;
        internal static float step = 0.02f;
        internal static int frames, framesEnded;
        internal static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static float scale = 1f;

        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        /// <summary>
        /// In this stub deltaTime is the fixed step (0.02 by default) times timeScale, not the
        /// measured length of the frame as in Unity. For example, timeScale 0.5 always gives 0.01,
        /// and a new fixedDeltaTime also changes deltaTime.
        /// </summary>
        public static float deltaTime => step * scale;
        public static float unscaledDeltaTime => step;
        public static float fixedDeltaTime { get => step; set { if (value > 0) step = value; } }
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount => frames;

        internal static void Reset() { timeD = unscaledD = 0; frames = framesEnded = 0; scale = 1f; clock.Restart(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is always 1920 by 1080 and dpi is always 96 in this stub. Unity reports
        /// the actual display or window.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
    }

    public static class SystemInfo
    {
        static string id;
        /// <summary>
        /// In this stub the identifier is the SHA-1 hex of a fixed prefix plus the machine name and
        /// user name, so two users on one machine get different values. Unity derives it from the
        /// device's hardware.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id != null) return id;
                using (var sha = System.Security.Cryptography.SHA1.Create())
                {
                    var hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes("standin:" + Environment.MachineName + ":" + Environment.UserName));
                    return id = string.Concat(hash.Select(b => b.ToString("x2")));
                }
            }
        }
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public class GUIUtility
    {
        /// <summary>
        /// Only an in-memory string here, starting empty. Unity's systemCopyBuffer reads and writes
        /// the operating system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    // Values are kept in memory and written to <persistentDataPath>/PlayerPrefs.json by Save() (and
    // when the player quits); they are read from that file on first use after a start or Reset.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                        using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                            foreach (var p in doc.RootElement.EnumerateObject())
                            {
                                var e = p.Value.EnumerateObject().First();
                                values[p.Name] = e.Name == "int" ? e.Value.GetInt32() : e.Name == "float" ? e.Value.GetSingle() : (object)e.Value.GetString();
                            }
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + FilePath + ": " + e.Message); }
                return values;
            }
        }
        internal static void Reload() { lock (gate) values = null; }

        public static void SetInt(string key, int value) { lock (gate) Data[key] = value; }
        public static void SetFloat(string key, float value) { lock (gate) Data[key] = value; }
        public static void SetString(string key, string value) { lock (gate) Data[key] = value ?? ""; }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (gate) return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { lock (gate) return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) Data.Remove(key); }
        public static void DeleteAll() { lock (gate) Data.Clear(); }
        public static void Save()
        {
            lock (gate)
            {
                using (var ms = new MemoryStream())
                {
                    using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (var kv in Data)
                        {
                            w.WriteStartObject(kv.Key);
                            if (kv.Value is int i) w.WriteNumber("int", i);
                            else if (kv.Value is float f) w.WriteNumber("float", f);
                            else w.WriteString("string", (string)kv.Value);
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(FilePath, ms.ToArray());
                }
            }
        }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        internal static readonly List<string> errors = new List<string>();

        internal static void Write(string line)
        {
            lock (gate) { Console.Error.WriteLine(line); Console.Error.Flush(); }
        }
        static void Record(string line) { lock (errors) errors.Add(line); Write(line); }

        public static void Log(object message) => Write("[Log] " + message);
        /// <summary>
        /// The context object is ignored by every Debug overload in this stub, and all output goes
        /// to standard error. In Unity the context links the message to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Record("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Record("[Exception] " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    // Key state: a key pressed (by the driver's `key` command) is down and held from then until the
    // end of the next frame, still held for the commands run right after that frame (a click with
    // the key held), and up during the frame after. Mouse buttons are KeyCode.Mouse0...; a click
    // releases them (below).
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touches = new List<Touch>();

        internal static void Press(KeyCode k) { lock (pressedAt) pressedAt[k] = Time.framesEnded; }
        internal static void Clear() { lock (pressedAt) pressedAt.Clear(); lock (axes) { axes.Clear(); axisSetAt.Clear(); } touches.Clear(); mousePosition = Vector3.zero; }

        // An axis (the driver's `axis` command) is held like a key: until the end of the next frame and for the
        // commands right after it. Mouse buttons held when it comes stay held with it (moving with a button down).
        static readonly Dictionary<string, int> axisSetAt = new Dictionary<string, int>();
        internal static void HoldAxis(string name, float value)
        {
            for (var k = KeyCode.Mouse0; k <= KeyCode.Mouse6; k++) if (GetKey(k)) Press(k);
            lock (axes) { axes[name] = value; axisSetAt[name] = Time.framesEnded; }
        }

        static int Phase(KeyCode k) // 0 none, 1 down+held, 2 up, 3 held (between frames)
        {
            lock (pressedAt)
            {
                if (!pressedAt.TryGetValue(k, out int f)) return 0;
                int n = Time.framesEnded - f;
                if (n <= 0) return 1;
                if (n == 1) return Time.frames == Time.framesEnded ? 3 : 2;
                pressedAt.Remove(k);
                return 0;
            }
        }
        public static bool GetKey(KeyCode key) => !released.Contains(key) && Phase(key) % 2 == 1;
        public static bool GetKeyDown(KeyCode key) => !released.Contains(key) && Phase(key) == 1;
        public static bool GetKeyUp(KeyCode key) => released.Contains(key) || Phase(key) == 2;

        // A click is the release of the mouse buttons held for it (`key Mouse1` before `click` is a right
        // click), or of the left one: while its pointer events run, GetMouseButtonUp is true for them.
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        internal static void BeginClick()
        {
            for (var k = KeyCode.Mouse0; k <= KeyCode.Mouse6; k++) if (Phase(k) % 2 == 1) released.Add(k);
            if (released.Count == 0) released.Add(KeyCode.Mouse0);
        }
        internal static void EndClick()
        {
            lock (pressedAt) foreach (var k in released) pressedAt.Remove(k);
            released.Clear();
        }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { lock (pressedAt) return pressedAt.Keys.ToArray().Any(GetKey); } }
        /// <summary>
        /// In this stub anyKeyDown is the same as anyKey, so it stays true for as long as a key is
        /// held. Unity's anyKeyDown is true only in the frame the key went down.
        /// </summary>
        public static bool anyKeyDown => anyKey;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The value is returned exactly as the driver set it, with no smoothing. Unity's GetAxis
        /// moves toward the input over time by the axis sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            lock (axes)
            {
                if (!axisSetAt.TryGetValue(axisName, out int f)) return 0f;
                int n = Time.framesEnded - f;
                if (n <= 0 || n == 1 && Time.frames == Time.framesEnded) return axes[axisName];
                axes.Remove(axisName); axisSetAt.Remove(axisName);
                return 0f;
            }
        }
        /// <summary>
        /// Gives the same value as GetAxis here. In Unity GetAxisRaw is the unsmoothed value, while
        /// GetAxis is smoothed.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39,
        LeftParen = 40, RightParen = 41, Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
        Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }
}
