// Stand-in for Unity (UnityEngine): Resources — reads the folder Resources/ next to the running
// assembly (Path.Combine(AppContext.BaseDirectory, "Resources"); StandInPlayer.ResourcesRoot changes
// it). A resource path has no extension and uses '/'.
//
// What Load<T>(path) finds:
//  - TextAsset: a text file <path> or <path>.<any extension> (.txt .json .bytes .csv ... tried first);
//    missing -> null.
//  - GameObject: a prefab description <path>.prefab.json (format below); missing -> null. The loaded
//    prefab is a template that is not in the scene (never active, gets no messages); Instantiate
//    makes live copies. The same template object is returned on every load.
//  - a ScriptableObject type: <path>.asset.json (format below); missing -> null.
//  - art (Sprite, Texture2D, Material, AudioClip, Font, RuntimeAnimatorController, SpriteAtlas, ...):
//    always a blank placeholder of that type named by the path's last part (the same object for the
//    same path), whether or not a file exists.
//  - non-generic Load(path): the first that exists of <path>.prefab.json (GameObject), .asset.json
//    (ScriptableObject), an image file (Texture2D), .mat (Material), an audio file (AudioClip), any
//    other file (TextAsset); otherwise null.
// LoadAll<T>(folder) looks at the files in that folder and its subfolders (sorted by path):
//  TextAsset: every text file (not .prefab.json/.asset.json/.sprites, not image/audio/.mat/.ttf);
//  GameObject: every .prefab.json; ScriptableObject types: every .asset.json of a fitting type;
//  Sprite: one per image file (.png .jpg .jpeg .tga .psd .gif .bmp), named by the file, plus one per
//  line of each "*.sprites" file (a list of sprite names, one a line); Texture2D: image files;
//  Material: .mat files; AudioClip: .wav .mp3 .ogg .aif files; Font: .ttf .otf files. Empty files are
//  fine: art is never read. Nothing found -> an empty array.
// FindObjectsOfTypeAll<T>() gives what LoadAll<T>("") finds plus loaded objects of that type.
//
// ---- Prefab format (<path>.prefab.json) ----
// { "name": "Panel",            optional (default: the file name)
//   "active": true,             optional (default true); also "tag", "layer"
//   "components": [             in order; "$type" is a type name (simple or full) of any loaded assembly
//     { "$type": "RectTransform", "anchorMin": [0, 0], "anchorMax": [1, 1], "sizeDelta": [0, 0] },
//     { "$type": "Image", "color": "#FFFFFFFF", "sprite": "Sprites/Panel", "type": "Sliced" },
//     { "$type": "MyPanel", "enabled": true, "title": "Title:Text", "close": "Buttons/Close", "sizes": [1, 2] } ],
//   "children": [ { "name": "Title", "components": [ { "$type": "Text", "text": "Hello" } ] },
//                 { "name": "Buttons", "children": [ { "name": "Close", "components": [ { "$type": "Button" } ] } ] } ] }
// A "RectTransform" entry (or "rect": true) makes the object's transform a RectTransform; a
// "Transform" entry sets localPosition/localEulerAngles/localScale. Other keys of a component entry
// name a field or a settable property (public or not, up the class chain) and give its value:
//  numbers, strings, booleans; enums by name ("Sliced", "A, B") or number; Vector2/3/4 as [x, y, ...]
//  or {"x":..}; Quaternion as [x, y, z] Euler angles or [x, y, z, w]; Color as [r, g, b(, a)] (0..1),
//  "#RRGGBB(AA)" or a name ("white"); Color32 as [r, g, b, a] (0..255); Rect as [x, y, w, h]; arrays
//  and List<T> as JSON arrays; [Serializable] classes and structs as objects; null.
//  A reference to a UnityEngine.Object is a string: first looked up inside the prefab as a path from
//  the root ("Child/GrandChild"; "" or "." is the root) with an optional ":TypeName" for one of that
//  object's components (without it, a Component-typed field takes that object's component of the
//  field's type); if no such object, it is a resource path loaded as the field's type
//  ("Sprites/Arrow", "Prefabs/Cell"). "res:Path" forces a resource path.
//  A UnityEvent (Button "onClick", Toggle/InputField/Dropdown "onValueChanged", "onEndEdit", an
//  EventTrigger entry's "callback") is a list of persistent calls, as the inspector wires them:
//  [{ "target": "Path[:TypeName]", "method": "OnClick" }, ...]; the target is a reference as above, a
//  method with one parameter gets the event's argument, else one without parameters is called. They
//  run before runtime listeners and are kept by Instantiate (targets inside the copy remapped). E.g.
//  { "$type": "EventTrigger", "triggers": [{ "eventID": "PointerDown", "callback": [{ "target": ".:Row", "method": "OnPress" }] }] }
//
// ---- ScriptableObject asset format (<path>.asset.json) ----
// { "$type": "DefaultNamespace.BuildSettings", "name": "Build", "serverUrl": "127.0.0.1", "level": 3 }
// "$type" may be left out when the loading call names the type (Load<T>). The other keys are field or
// property values as above; object references are resource paths. Awake and OnEnable run after the
// values are set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static string root;
        internal static string Root { get => root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); set { root = value; ClearCache(); } }
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
        static readonly string[] audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly string[] fontExt = { ".ttf", ".otf" };

        internal static void ClearCache() { lock (cache) cache.Clear(); }

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');
        static string Full(string path) => Path.Combine(Root, Norm(path).Replace('/', Path.DirectorySeparatorChar));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            string p = Norm(path);
            string key = type.FullName + "|" + p;
            lock (cache) if (cache.TryGetValue(key, out var c) && !Object.IsNull(c)) return c;
            var o = LoadUncached(p, type);
            if (o != null) lock (cache) cache[key] = o;
            return o;
        }

        static Object LoadUncached(string p, Type type)
        {
            string full = Full(p);
            if (type == typeof(GameObject)) return File.Exists(full + ".prefab.json") ? PrefabReader.ReadPrefab(full + ".prefab.json", p) : null;
            if (type == typeof(TextAsset)) { var f = TextFile(full); return f == null ? null : new TextAsset(Path.GetFileName(p), File.ReadAllBytes(f)); }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(GUISkin))
                return File.Exists(full + ".asset.json") ? PrefabReader.ReadAsset(full + ".asset.json", type, p) : null;
            if (type == typeof(Object))
            {
                if (File.Exists(full + ".prefab.json")) return Load(p, typeof(GameObject));
                if (File.Exists(full + ".asset.json")) return Load(p, typeof(ScriptableObject));
                var f = Existing(full).FirstOrDefault();
                if (f == null) return null;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (imageExt.Contains(ext)) return Load(p, typeof(Texture2D));
                if (ext == ".mat") return Load(p, typeof(Material));
                if (audioExt.Contains(ext)) return Load(p, typeof(AudioClip));
                return Load(p, typeof(TextAsset));
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = Load(p, typeof(GameObject)) as GameObject;
                return go != null ? go.GetComponent(type) : null;
            }
            return Placeholder(type, p);
        }

        // Files <full> and <full>.<ext> (not the prefab/asset descriptions).
        static IEnumerable<string> Existing(string full)
        {
            if (File.Exists(full)) yield return full;
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) yield break;
            foreach (var f in Directory.GetFiles(dir, stem + ".*").OrderBy(f => f, StringComparer.Ordinal))
                if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta")) yield return f;
        }

        static string TextFile(string full)
        {
            var files = Existing(full).Where(IsText).ToList();
            return files.FirstOrDefault(f => textExt.Contains(Path.GetExtension(f).ToLowerInvariant())) ?? files.FirstOrDefault();
        }

        static bool IsText(string f)
        {
            string ext = Path.GetExtension(f).ToLowerInvariant();
            return !f.EndsWith(".prefab.json") && !f.EndsWith(".asset.json") && ext != ".sprites" && ext != ".meta" && ext != ".mat"
                   && !imageExt.Contains(ext) && !audioExt.Contains(ext) && !fontExt.Contains(ext);
        }

        // A blank art object of that type, named by the path's last part; one per type and path.
        internal static Object Placeholder(Type type, string p)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            string key = "placeholder|" + type.FullName + "|" + p;
            lock (cache)
            {
                if (cache.TryGetValue(key, out var c)) return c;
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = p.Contains('/') ? p.Substring(p.LastIndexOf('/') + 1) : p;
                if (o is Texture t)
                {
                    var f = Existing(Full(p)).FirstOrDefault(x => imageExt.Contains(Path.GetExtension(x).ToLowerInvariant()));
                    var size = f != null ? ImageSize(File.ReadAllBytes(f)) : null;
                    t.w = size?.Item1 ?? 1; t.h = size?.Item2 ?? 1;
                }
                return cache[key] = o;
            }
        }

        // Width and height from a PNG header, else null.
        internal static Tuple<int, int> ImageSize(byte[] b)
        {
            if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
            int w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
            return Tuple.Create(w, h);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            string p = Norm(path), dir = Full(p);
            var files = new List<string>();
            if (Directory.Exists(dir)) files.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.AddRange(Existing(dir));
            string rootFull = Path.GetFullPath(Root);
            var result = new List<Object>();
            foreach (var f in files.Distinct().OrderBy(f => f, StringComparer.Ordinal))
            {
                string rel = Path.GetRelativePath(rootFull, Path.GetFullPath(f)).Replace('\\', '/');
                string ext = Path.GetExtension(f).ToLowerInvariant();
                string res = f.EndsWith(".prefab.json") ? rel.Substring(0, rel.Length - 12)
                           : f.EndsWith(".asset.json") ? rel.Substring(0, rel.Length - 11)
                           : rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                foreach (var o in Matching(type, f, ext, res)) if (o != null && type.IsInstanceOfType(o) && !result.Contains(o)) result.Add(o);
            }
            return result.ToArray();
        }

        static IEnumerable<Object> Matching(Type type, string f, string ext, string res)
        {
            if (f.EndsWith(".prefab.json")) { if (type.IsAssignableFrom(typeof(GameObject))) yield return Load(res, typeof(GameObject)); yield break; }
            if (f.EndsWith(".asset.json"))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                    yield return Load(res, type == typeof(Object) ? typeof(ScriptableObject) : type);
                yield break;
            }
            if (ext == ".sprites")
            {
                if (type == typeof(Sprite) || type == typeof(Object))
                {
                    string folder = res.Contains('/') ? res.Substring(0, res.LastIndexOf('/') + 1) : "";
                    foreach (var line in File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
                        yield return Placeholder(typeof(Sprite), folder + line);
                }
                yield break;
            }
            if (imageExt.Contains(ext))
            {
                if (type == typeof(Sprite)) yield return Placeholder(typeof(Sprite), res);
                else if (type.IsAssignableFrom(typeof(Texture2D))) yield return Placeholder(typeof(Texture2D), res);
                yield break;
            }
            if (ext == ".mat") { if (type.IsAssignableFrom(typeof(Material))) yield return Placeholder(typeof(Material), res); yield break; }
            if (audioExt.Contains(ext)) { if (type.IsAssignableFrom(typeof(AudioClip))) yield return Placeholder(typeof(AudioClip), res); yield break; }
            if (fontExt.Contains(ext)) { if (type.IsAssignableFrom(typeof(Font))) yield return Placeholder(typeof(Font), res); yield break; }
            if (ext == ".meta") yield break;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string key = typeof(TextAsset).FullName + "|" + res;
                Object o;
                lock (cache)
                    if (!cache.TryGetValue(key, out o))
                        cache[key] = o = new TextAsset(Path.GetFileName(res), File.ReadAllBytes(f));
                yield return o;
            }
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            if (!typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(GameObject)) list.AddRange(LoadAll<T>(""));
            lock (cache) list.AddRange(cache.Values.OfType<T>().Where(o => !Object.IsNull(o)));
            foreach (var g in GameObject.live.ToArray())
            {
                if (g.destroyed) continue;
                if (g is T tg) list.Add(tg);
                list.AddRange(g.comps.OfType<T>().Where(c => !c.destroyed));
            }
            return list.Distinct().ToArray();
        }
    }
}
