// Stand-in for Unity (UnityEngine): Instantiate. Copies a whole hierarchy with its components and
// what Unity serializes: public instance fields that are not [NonSerialized]/readonly and
// [SerializeField] fields of any visibility, up the class chain (for the stand-in's own components:
// all their state fields). Lists, arrays and [Serializable] plain classes are deep-copied (a null
// one becomes empty/new, a null string "", as Unity's serializer does); UnityEvents come out with their
// persistent calls and no runtime listeners; references to GameObjects/Components inside the copied
// hierarchy (persistent call targets too) are remapped onto the copy, other references are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly self = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (Object.IsNull(parent)) parent = null;
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Life.Suspend();
            GameObject copy = null;
            try
            {
                copy = CopyTree(srcGo, map, false);
                copy.name = srcGo.name + "(Clone)";
                CopyAllFields(map);
                if (parent != null) copy.tr.SetParent(parent, pos.HasValue || worldStays);
                if (pos.HasValue) { copy.tr.position = pos.Value; copy.tr.rotation = rot ?? Quaternion.identity; }
            }
            finally { Life.Resume(copy); }
            return (Object)map[original];
        }

        // Builds the copy's objects and components (no field values yet), recording source -> copy.
        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, bool template)
        {
            bool was = GameObject.creatingTemplate;
            GameObject.creatingTemplate = template;
            GameObject g;
            try { g = new GameObject(src.name, src.tr is RectTransform); }
            finally { GameObject.creatingTemplate = was; }
            g.activeFlag = src.activeFlag;
            g.tag = src.tag; g.layer = src.layer; g.isStatic = src.isStatic;
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.lrot = src.tr.lrot; g.tr.lscale = src.tr.lscale;
            foreach (var c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = g.AddRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                map[c] = cc;
            }
            foreach (var ch in src.tr.children)
            {
                var cg = CopyTree(ch.go, map, template);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
                if (!template) GameObject.roots.Remove(cg.tr);
            }
            return g;
        }

        static void CopyAllFields(Dictionary<object, object> map)
        {
            foreach (var kv in map.ToArray())
            {
                if (kv.Key is Transform ts) ((Transform)kv.Value).lpos = ts.lpos;
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
            }
        }

        // Assets (ScriptableObject, Material, Sprite ...): a copy with the same field values.
        static Object CloneAsset(Object original)
        {
            var copy = original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // The fields Unity would serialize on an object of type t.
        internal static FieldInfo[] SerializedFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var c = t; c != null && c != typeof(object) && c != typeof(Object) && c != typeof(Component) && c != typeof(Transform)
                     && c != typeof(Behaviour) && c != typeof(MonoBehaviour) && c != typeof(ScriptableObject); c = c.BaseType)
                {
                    foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        bool ours = c.Assembly == self;
                        if (!ours && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                        list.Add(f);
                    }
                }
                return fieldCache[t] = list.ToArray();
            }
        }

        internal static bool Serializable(Type t, int depth = 0)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return !IsCollection(t.GetGenericArguments()[0]) && Serializable(t.GetGenericArguments()[0], depth + 1);
            if (t.Assembly == self && t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
        }
        static bool IsCollection(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        internal static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                if (v == null) return type.IsAbstract ? null : Activator.CreateInstance(type, true);
                var ev = (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
                foreach (var call in ((UnityEventBase)v).persistentCalls)
                    ev.persistentCalls.Add(new UnityEventBase.PersistentCall { target = (Object)CopyValue(call.target, typeof(Object), map, depth), method = call.method });
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return v != null && map.TryGetValue(v, out var m) ? m : v;
            if (type == typeof(string)) return v ?? "";
            if (type.IsPrimitive || type.IsEnum) return v;
            if (type.IsValueType)
            {
                if (type.Assembly == self || v == null) return v;
                object box = v;
                foreach (var f in SerializedFields(type)) f.SetValue(box, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
                return box;
            }
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var src = (Array)v;
                var arr = Array.CreateInstance(et, src?.Length ?? 0);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), et, map, depth + 1), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (v != null) foreach (var e in (IList)v) list.Add(CopyValue(e, et, map, depth + 1));
                return list;
            }
            if (!Serializable(type)) return v;
            // [Serializable] plain class: a new instance (Unity has no nulls here), up to a depth.
            if (depth > 7) return null;
            // A plain object already copied is found in the map, so two fields sharing one
            // instance share one copy here. Unity's serializer writes such classes inline and
            // gives each field its own instance.
            if (v != null && map.TryGetValue(v, out var done)) return done;
            var t = v?.GetType() ?? type;
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch { copy = RuntimeHelpers.GetUninitializedObject(t); }
            if (v != null)
            {
                map[v] = copy;
                CopyFields(v, copy, map, depth + 1);
            }
            return copy;
        }
    }
}
