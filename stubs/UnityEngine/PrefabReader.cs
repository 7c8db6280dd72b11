// Stand-in for Unity (UnityEngine): reads prefab descriptions (*.prefab.json) and ScriptableObject
// assets (*.asset.json). The formats are described at the top of Resources.cs.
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
    internal static class PrefabReader
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        class Pending { public Object target; public JsonElement json; }

        internal static GameObject ReadPrefab(string file, string resPath)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                var pending = new List<Pending>();
                bool was = GameObject.creatingTemplate;
                GameObject.creatingTemplate = true;
                GameObject root;
                try { root = Build(doc.RootElement, Path.GetFileName(resPath), null, pending); }
                finally { GameObject.creatingTemplate = was; }
                foreach (var p in pending)
                    foreach (var prop in p.json.EnumerateObject())
                        if (prop.Name != "$type") SetMember(p.target, prop.Name, prop.Value, root, file);
                return root;
            }
        }

        static GameObject Build(JsonElement e, string defaultName, Transform parent, List<Pending> pending)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
            bool rect = e.TryGetProperty("rect", out var r) && r.GetBoolean();
            JsonElement comps = default;
            bool hasComps = e.TryGetProperty("components", out comps);
            if (hasComps) rect |= comps.EnumerateArray().Any(c => TypeName(c) == "RectTransform" || TypeName(c) == "UnityEngine.RectTransform");
            var go = new GameObject(name, rect);
            if (e.TryGetProperty("active", out var a)) go.activeFlag = a.GetBoolean();
            if (e.TryGetProperty("tag", out var t)) go.tag = t.GetString();
            if (e.TryGetProperty("layer", out var l)) go.layer = l.GetInt32();
            if (parent != null) { go.tr.parentT = parent; parent.children.Add(go.tr); }
            if (hasComps)
                foreach (var c in comps.EnumerateArray())
                {
                    var type = FindType(TypeName(c), typeof(Component));
                    if (type == null) throw new InvalidDataException("prefab " + name + ": unknown component type '" + TypeName(c) + "'");
                    var comp = go.GetComponent(type) is Component existing && (existing is Transform || type == typeof(RectTransform)) ? existing : go.AddRaw(type);
                    pending.Add(new Pending { target = comp, json = c });
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, "GameObject", go.tr, pending);
            return go;
        }

        static string TypeName(JsonElement c) => c.TryGetProperty("$type", out var t) ? t.GetString() : null;

        internal static ScriptableObject ReadAsset(string file, Type type, string resPath)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                var e = doc.RootElement;
                string tn = TypeName(e);
                var t = tn != null ? FindType(tn, typeof(ScriptableObject)) : type;
                if (t == null || t.IsAbstract || !type.IsAssignableFrom(t)) return null;
                var so = (ScriptableObject)Activator.CreateInstance(t, true);
                so.name = Path.GetFileName(resPath);
                foreach (var prop in e.EnumerateObject())
                    if (prop.Name != "$type") SetMember(so, prop.Name, prop.Value, null, file);
                Life.CallMessage(so, "Awake");
                Life.CallMessage(so, "OnEnable");
                return so;
            }
        }

        // A type by full or simple name from any loaded assembly (the global namespace wins a tie).
        internal static Type FindType(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(baseType.Name + ":" + name, out var cached)) return cached;
                var found = Search(name, baseType);
                if (found == null)
                {
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().ToArray())
                        foreach (var rn in asm.GetReferencedAssemblies())
                            try { if (!rn.Name.StartsWith("System") && !rn.Name.StartsWith("Microsoft")) Assembly.Load(rn); } catch { }
                    found = Search(name, baseType);
                }
                return typeCache[baseType.Name + ":" + name] = found;
            }
        }

        static Type Search(string name, Type baseType)
        {
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .Where(t => baseType.IsAssignableFrom(t)).ToList();
            var exact = types.FirstOrDefault(t => t.FullName == name);
            if (exact != null) return exact;
            var byName = types.Where(t => t.Name == name).ToList();
            if (byName.Count <= 1) return byName.FirstOrDefault();
            return byName.FirstOrDefault(t => t.Namespace == null) ?? byName.FirstOrDefault(t => t.Assembly == typeof(Object).Assembly)
                   ?? throw new InvalidDataException("type name '" + name + "' is ambiguous: " + string.Join(", ", byName.Select(t => t.FullName)));
        }

        // Sets a field or a settable property by name (any visibility, up the class chain).
        static void SetMember(object target, string name, JsonElement value, GameObject root, string file)
        {
            // This stub sets any field of any visibility, or any settable property, that matches
            // the JSON key, searching from the object's own class up through its base classes.
            // Unity's serializer is narrower: it fills only serialized fields (public ones, or
            // those marked SerializeField) and does not set plain properties.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsLiteral) { f.SetValue(target, Convert(value, f.FieldType, root, file)); return; }
                var p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) { p.SetValue(target, Convert(value, p.PropertyType, root, file)); return; }
            }
            // A key that matches no field or property throws here. Unity instead skips serialized
            // data it has no field for, without an error.
            throw new InvalidDataException(file + ": " + target.GetType().Name + " has no field or property '" + name + "'");
        }

        static float Float(JsonElement e) => e.ValueKind == JsonValueKind.String ? float.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetSingle();
        static float[] Floats(JsonElement e) => e.EnumerateArray().Select(Float).ToArray();

        internal static object Convert(JsonElement e, Type type, GameObject root, string file)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Vector2(v[0], v[1]); }
            if (type == typeof(Vector3) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
            if (type == typeof(Vector4) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Vector4(v[0], v[1], v[2], v[3]); }
            if (type == typeof(Rect) && e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Rect(v[0], v[1], v[2], v[3]); }
            if (type == typeof(Quaternion) && e.ValueKind == JsonValueKind.Array)
            { var v = Floats(e); return v.Length == 3 ? Quaternion.Euler(v[0], v[1], v[2]) : new Quaternion(v[0], v[1], v[2], v[3]); }
            if (type == typeof(Color)) return ParseColor(e);
            if (type == typeof(Color32) && e.ValueKind == JsonValueKind.Array)
            { var v = e.EnumerateArray().Select(x => (byte)x.GetInt32()).ToArray(); return new Color32(v[0], v[1], v[2], v.Length > 3 ? v[3] : (byte)255); }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var ev = (UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in e.EnumerateArray())
                    ev.persistentCalls.Add(new UnityEventBase.PersistentCall
                    { target = Reference(call.GetProperty("target").GetString(), typeof(Object), root, file), method = call.GetProperty("method").GetString() });
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(e.GetString(), type, root, file);
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var items = e.EnumerateArray().Select(x => Convert(x, et, root, file)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in e.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root, file));
                return list;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                object o = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                foreach (var prop in e.EnumerateObject()) SetMember(o, prop.Name, prop.Value, root, file);
                return o;
            }
            throw new InvalidDataException(file + ": can't read " + e.GetRawText() + " as " + type.Name);
        }

        static Color ParseColor(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Array) { var v = Floats(e); return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f); }
            if (e.ValueKind == JsonValueKind.Object)
                return new Color(Float(e.GetProperty("r")), Float(e.GetProperty("g")), Float(e.GetProperty("b")), e.TryGetProperty("a", out var a) ? Float(a) : 1f);
            string s = e.GetString().Trim();
            if (s.StartsWith("#"))
            {
                uint x = uint.Parse(s.Substring(1), NumberStyles.HexNumber);
                if (s.Length == 7) x = x << 8 | 0xFF;
                return new Color((x >> 24 & 0xFF) / 255f, (x >> 16 & 0xFF) / 255f, (x >> 8 & 0xFF) / 255f, (x & 0xFF) / 255f);
            }
            var p = typeof(Color).GetProperty(s.ToLowerInvariant(), BindingFlags.Public | BindingFlags.Static);
            if (p == null) throw new InvalidDataException("unknown color '" + s + "'");
            return (Color)p.GetValue(null);
        }

        // "Child/Grand[:Type]" inside the prefab, else a resource path ("res:" forces it).
        static Object Reference(string s, Type type, GameObject root, string file)
        {
            if (s == null) return null;
            if (root != null && !s.StartsWith("res:"))
            {
                string path = s, typeName = null;
                int colon = s.LastIndexOf(':');
                if (colon >= 0) { path = s.Substring(0, colon); typeName = s.Substring(colon + 1); }
                Transform t = path == "" || path == "." ? root.tr : root.tr.Find(path);
                if (t != null)
                {
                    if (typeName != null)
                    {
                        var ct = FindType(typeName, typeof(Component)) ?? throw new InvalidDataException(file + ": unknown type '" + typeName + "'");
                        return t.go.GetComponent(ct) ?? throw new InvalidDataException(file + ": '" + path + "' has no " + typeName);
                    }
                    if (type == typeof(GameObject) || type == typeof(Object)) return t.go;
                    if (typeof(Component).IsAssignableFrom(type) || type.IsInterface) return t.go.GetComponent(type);
                }
            }
            if (s.StartsWith("res:")) s = s.Substring(4);
            return Resources.Load(s, type);
        }
    }
}
