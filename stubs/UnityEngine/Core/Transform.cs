// Stand-in for the Unity engine's Transform and RectTransform (hierarchy and TRS math), written
// from the calls in src/.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Transform hierarchy and local-to-world math: each transform keeps a parent
    /// link, a child list and local position, rotation and scale, and world values are composed up
    /// the parent chain on every read. RectTransform adds size fields only.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform up_;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        internal Transform() { }
        internal void Take(Transform old)
        {
            go = old.go; up_ = old.up_; children = old.children; lp = old.lp; lr = old.lr; ls = old.ls;
            foreach (var c in children) c.up_ = this;
            if (up_ != null) up_.children[up_.children.IndexOf(old)] = this;
        }

        public Transform parent { get => up_; set => SetParent(value, true); }
        public Transform root => up_ == null ? this : up_.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.up_) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == up_ || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if (up_ != null) up_.children.Remove(this); else Loop.roots.Remove(go);
            up_ = p;
            if (p != null) p.children.Add(this); else Loop.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            if (was != go.activeInHierarchy) Loop.Activate(go, !was);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.children.FirstOrDefault(c => c.go.name == part)) == null) return null;
            return t;
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => up_ == null ? lp : up_.TransformPoint(lp);
            set => lp = up_ == null ? value : up_.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => up_ == null ? lr : up_.rotation * lr;
            set => lr = up_ == null ? value : Quaternion.Inverse(up_.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => up_ == null ? ls : Vector3.Scale(up_.lossyScale, ls);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = lp + lr * Vector3.Scale(ls, p);
            return up_ == null ? q : up_.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (up_ != null) p = up_.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Turn(Quaternion.Euler(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Turn(Quaternion q, Space s) { if (s == Space.Self) lr = lr * q; else rotation = q * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The rect is built from sizeDelta and pivot alone and ignores the anchors, so it matches
        /// Unity only when anchorMin equals anchorMax; Unity adds the parent's size times the
        /// anchor spread.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size goes straight into sizeDelta, whereas Unity subtracts the anchored share of
            // the parent's size, so results differ once the anchors are apart.
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }
}
