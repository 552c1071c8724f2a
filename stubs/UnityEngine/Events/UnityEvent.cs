// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listeners added at run time, called for real by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners stand in for the calls Unity's inspector would store: Instantiate copies those of the engine's own
        // components (a listener on an object of the copied hierarchy then calls the copy), not those in game scripts.
        List<Delegate> calls;

        internal List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }
        internal Delegate[] Snapshot() { return Calls.ToArray(); }
        public void RemoveAllListeners() { Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
