// Stand-in for UnityEngine's Transform and RectTransform: parent hierarchy, local/world position, rotation and scale, Space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();

        internal virtual void CopyLocal(Transform s) { lp = s.lp; lr = s.lr; ls = s.ls; }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value.normalized; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => parentRaw == null ? lp : parentRaw.TransformPoint(lp);
            set => lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRaw == null ? lr : parentRaw.rotation * lr;
            set => lr = parentRaw == null ? value.normalized : (Quaternion.Inverse(parentRaw.rotation) * value.normalized).normalized;
        }
        public Vector3 eulerAngles => rotation.eulerAngles;
        /// <summary>
        /// This multiplies the scales axis by axis and ignores the parents' rotations, while
        /// Unity's lossyScale takes rotated parents into account.
        /// </summary>
        public Vector3 lossyScale => parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 w = lp + lr * Vector3.Scale(ls, p);
            return parentRaw == null ? w : parentRaw.TransformPoint(w);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = parentRaw == null ? p : parentRaw.InverseTransformPoint(p);
            l = Quaternion.Inverse(lr) * (l - lp);
            return new Vector3(Div(l.x, ls.x), Div(l.y, ls.y), Div(l.z, ls.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        // Setting parent keeps the world position, rotation and (approximately) scale, like SetParent(p, true).
        public Transform parent { get => parentRaw; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw)) return;
            for (Transform t = p; t != null; t = t.parentRaw)
                if (t == this) { Debug.LogError("Cannot parent a transform to itself or one of its children."); return; }
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
        }

        public Transform root { get { Transform t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException here, while Unity
        /// throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        // Finds a child by name, or by a path like "a/b".
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if ((t = next) == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    // anchoredPosition is the local position's x and y (anchors taken at the pivot); sizeDelta is the rectangle's size.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        internal override void CopyLocal(Transform s)
        {
            base.CopyLocal(s);
            if (s is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
