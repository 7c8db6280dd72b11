// Stand-in for Unity (UnityEngine): Transform and RectTransform — parent/children order, plain
// position/rotation/scale math (no physics), RectTransform anchors and rect.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        internal Transform() { }

        internal virtual Vector3 LocalPos { get => lpos; set => lpos = value; }
        public Vector3 localPosition { get => LocalPos; set => LocalPos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value.Normalized(); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? LocalPos : parentT.TransformPoint(LocalPos);
            set => LocalPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? lrot : parentT.rotation * lrot;
            set => lrot = (parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value).Normalized();
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>
        /// Applies the combined scale before the world rotation, so the result matches Unity only
        /// when no ancestor pairs a non-uniform scale with a rotated child; Unity multiplies the
        /// full local-to-world matrices, which can skew the result.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = lrot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = lrot * q;
            else rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Object.IsNull(p)) p = null;
            if (destroyed || ReferenceEquals(p, parentT)) return;
            for (var t = p; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("SetParent: can't make " + name + " a child of itself"); return; }
            Vector3 wp = default, ws = default; Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; ws = lossyScale; }
            Siblings().Remove(this);
            parentT = p;
            Siblings().Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(ps.x == 0 ? ws.x : ws.x / ps.x, ps.y == 0 ? ws.y : ws.y / ps.y, ps.z == 0 ? ws.z : ws.z / ps.z);
                position = wp;
            }
            Life.Refresh(go);
        }
        internal List<Transform> Siblings() =>
            parentT != null ? parentT.children : go.template ? new List<Transform>() : GameObject.roots;

        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => System.Math.Max(0, Siblings().IndexOf(this));
        public void SetSiblingIndex(int index)
        {
            var s = Siblings();
            s.Remove(this);
            s.Insert(System.Math.Max(0, System.Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }

        // Child by name (inactive ones too); "a/b" walks down a path.
        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.children) if (c.go.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Swaps a GameObject's Transform for a RectTransform, keeping its place in the hierarchy.
        internal static RectTransform MakeRect(GameObject g)
        {
            var old = g.tr;
            var r = new RectTransform { go = g, parentT = old.parentT, lrot = old.lrot, lscale = old.lscale };
            var sib = old.Siblings();
            int i = sib.IndexOf(old);
            if (i >= 0) sib[i] = r;
            foreach (var c in old.children) { c.parentT = r; r.children.Add(c); }
            old.children.Clear();
            g.comps[g.comps.IndexOf(old)] = r;
            g.tr = r;
            r.LocalPos = old.lpos;
            old.destroyed = true;
            return r;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), aPos, size = new Vector2(100, 100), pv = new Vector2(0.5f, 0.5f);
        float z;

        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 anchoredPosition { get => aPos; set => aPos = value; }
        public Vector2 sizeDelta { get => size; set => size = value; }
        public Vector2 pivot { get => pv; set => pv = value; }
        public Vector2 offsetMin
        {
            get => aPos - Vector2.Scale(size, pv);
            set
            {
                var d = value - offsetMin;
                size -= d;
                aPos += Vector2.Scale(d, Vector2.one - pv);
            }
        }
        public Vector2 offsetMax
        {
            get => aPos + Vector2.Scale(size, Vector2.one - pv);
            set
            {
                var d = value - offsetMax;
                size += d;
                aPos += Vector2.Scale(d, pv);
            }
        }

        // Root rects (no RectTransform parent) sit in a Screen.width x Screen.height parent; a root
        // canvas is the whole screen.
        Rect ParentRect() => parentT is RectTransform p ? p.rect : new Rect(0, 0, Screen.width, Screen.height);
        bool IsRootCanvas => !(parentT is RectTransform) && go != null && go.GetComponent(typeof(Canvas)) != null;
        public Rect rect
        {
            get
            {
                Vector2 s;
                if (IsRootCanvas) s = new Vector2(Screen.width, Screen.height);
                else
                {
                    var pr = ParentRect();
                    s = new Vector2(pr.width * (aMax.x - aMin.x), pr.height * (aMax.y - aMin.y)) + size;
                }
                return new Rect(-pv.x * s.x, -pv.y * s.y, s.x, s.y);
            }
        }
        Vector2 AnchorRef()
        {
            if (IsRootCanvas) return new Vector2(Screen.width * pv.x, Screen.height * pv.y);
            var pr = ParentRect();
            return new Vector2(pr.x + pr.width * (aMin.x + (aMax.x - aMin.x) * pv.x), pr.y + pr.height * (aMin.y + (aMax.y - aMin.y) * pv.y));
        }
        internal override Vector3 LocalPos
        {
            get { var r = AnchorRef(); return new Vector3(r.x + aPos.x, r.y + aPos.y, z); }
            set { var r = AnchorRef(); aPos = new Vector2(value.x - r.x, value.y - r.y); z = value.z; }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Returns the rect unchanged and ignores canvas; Unity snaps the rect's corners to whole
        /// pixels when the canvas is pixel perfect.
        /// </summary>
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) => rectTransform != null ? rectTransform.rect : default;
    }
}
