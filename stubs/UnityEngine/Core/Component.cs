// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (coroutines, Invoke, messages) and the script attributes.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;
        public bool enabled
        {
            get => enabledRaw;
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                if (this is MonoBehaviour b) Engine.RefreshBehaviour(b);
            }
        }
        public bool isActiveAndEnabled => enabledRaw && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; live: OnEnable ran without OnDisable since; started: Start ran.
        internal bool awoken, live, started;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            if (!Engine.Call(this, methodName, null, false, out object r, false) || !(r is IEnumerator e))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

        // Invoke runs on game (scaled) time, like the engine; it is cancelled only by Destroy.
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.timeD + Math.Max(0f, time) });
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// min and max are dropped here, while Unity's RangeAttribute keeps them in public fields for
    /// the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Holds a single required type, while Unity's attribute also has constructors taking two
        /// or three (m_Type1, m_Type2).
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
