// Stand-in for UnityEngine.GameObject: components, active state (waking behaviours), tag, layer, messages, component lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has RequireReceiver = 0, which this stub leaves out.
    /// </summary>
    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true, keepOnLoad, isAssetRoot, dying;
        Transform tr;

        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)AttachRaw(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentRaw) if (!t.gameObject.activeSelfRaw) return false;
                return !destroyed;
            }
        }
        public void SetActive(bool value)
        {
            if (activeSelfRaw == value || destroyed) return;
            activeSelfRaw = value;
            Engine.Refresh(this);
        }

        internal Component AttachRaw(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            return c;
        }

        // Replaces the plain Transform with a RectTransform, keeping parent, children and local values.
        internal void UseRectTransform()
        {
            if (tr is RectTransform) return;
            var rt = new RectTransform { go = this };
            rt.CopyLocal(tr);
            Transform p = tr.parentRaw;
            if (p != null) p.children[p.children.IndexOf(tr)] = rt;
            rt.parentRaw = p;
            rt.children.AddRange(tr.children);
            foreach (Transform c in rt.children) c.parentRaw = rt;
            tr.destroyed = true;
            components[components.IndexOf(tr)] = rt;
            tr = rt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform)) UseRectTransform();
                return tr;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = AttachRaw(componentType);
            if (c is MonoBehaviour b) Engine.RefreshBehaviour(b);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in components) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t) into.Add(t);
            foreach (Transform ch in go.tr.children) Collect(ch.gameObject, includeInactive, into);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentRaw)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (c is T r) return r;
            return default;
        }

        // Messages reach every MonoBehaviour of an active object, disabled ones included.
        public void SendMessage(string methodName, SendMessageOptions options) => Deliver(methodName, null);
        /// <summary>
        /// The options argument is ignored here and in SendMessage, so no error is ever reported
        /// when no behaviour has the method, unlike Unity with RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            foreach (GameObject g in Subtree()) g.Deliver(methodName, null);
        }
        internal void Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Engine.Call(b, methodName, value, true, out _);
        }
        internal List<GameObject> Subtree()
        {
            var l = new List<GameObject> { this };
            for (int i = 0; i < l.Count; i++) foreach (Transform c in l[i].tr.children) l.Add(c.gameObject);
            return l;
        }
    }
}
