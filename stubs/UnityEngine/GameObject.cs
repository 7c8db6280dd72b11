// Stand-in for Unity (UnityEngine): GameObject, Component, Behaviour — the scene graph objects,
// component lookup, activation, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        // Live (scene) objects in creation order, and the scene's root transforms in sibling order.
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        // Set while the prefab reader builds a template: such objects are not in the scene.
        [ThreadStatic] internal static bool creatingTemplate;

        internal Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeFlag = true;
        internal bool template;
        internal bool dontDestroyOnLoad;
        string goName;
        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components != null && components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components ?? Type.EmptyTypes)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            goName = name ?? "";
            template = creatingTemplate;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            if (!template) { live.Add(this); roots.Add(tr); }
        }

        internal override string GetName() => goName;
        internal override void SetName(string value) => goName = value ?? "";

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && !template && activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            // A destroyed object is silently ignored here, while Unity throws a missing-reference
            // exception when a destroyed GameObject is used.
            if (destroyed || activeFlag == value) return;
            activeFlag = value;
            Life.Refresh(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (destroyed || type == null) return null;
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr is RectTransform r ? r : Transform.MakeRect(this);
            // There is no DisallowMultipleComponent check, so a second copy of such a component is
            // added. Unity refuses to add it.
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: can't add component of type " + type.Name);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = AddRaw(type);
            Life.ComponentAdded(c);
            return c;
        }
        // Adds without [RequireComponent] or life-cycle calls (used by Instantiate and the prefab reader).
        internal Component AddRaw(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return tr is RectTransform r ? r : Transform.MakeRect(this);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb && !template) Life.Register(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponents(Type type) => comps.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        // As Unity does, the object itself is always searched and the search skips children that are
        // deactivated themselves (the game finds a button's text while the whole window is hidden).
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (var ch in tr.children.ToArray())
            {
                if (!includeInactive && !ch.go.activeSelf) continue;
                var r = ch.go.GetComponentInChildren(type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }
        void CollectInChildren<T>(Type type, bool includeInactive, List<T> list)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add((T)(object)c);
            foreach (var ch in tr.children.ToArray())
                if (includeInactive || ch.go.activeSelf) ch.go.CollectInChildren(type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) { var c = t.go.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) list.AddRange(t.go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Life.SendMessage(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public bool CompareTag(string t) => tag == t;

        // ---- static lookups ----
        // Active scene objects only; "A/B" walks a path. With several matches, the earliest created wins.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Trim('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var go in live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.goName != parts[parts.Length - 1]) continue;
                var t = go.tr;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentT;
                    ok = t != null && t.go.goName == parts[i];
                }
                if (ok && (!rooted || t.parentT == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// An unknown tag simply yields an empty array here. Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            live.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Default-Material");
            // Only the cube gets a collider, and no primitive gets a MeshFilter. Unity adds a
            // MeshFilter to every primitive and gives each one a matching collider.
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go?.tag; set { if (go != null) go.tag = value; } }
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public Component GetComponent(Type type) => go?.GetComponent(type);
        public T GetComponent<T>() => go == null ? default : go.GetComponent<T>();
        public T[] GetComponents<T>() => go == null ? new T[0] : go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go == null ? new Component[0] : go.GetComponents(type);
        public T GetComponentInChildren<T>() => go == null ? default : go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go == null ? default : go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go == null ? new T[0] : go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go == null ? new T[0] : go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go == null ? default : go.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => go == null ? default : go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go == null ? new T[0] : go.GetComponentsInParent<T>(includeInactive);
        public bool CompareTag(string t) => go != null && go.tag == t;

        public void SendMessage(string methodName) => go?.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go?.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go?.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Life.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && go != null && go.activeInHierarchy;
    }
}
