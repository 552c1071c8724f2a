// Stand-in for UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listeners added at run time, called for real by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>(); // copied by Instantiate as UnityEvent<T0>'s are

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var d in calls.ToArray()) d(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        // Listeners stand in for the calls Unity's inspector would store: Instantiate copies those of the engine's own
        // components (a listener on an object of the copied hierarchy then calls the copy), not those in game scripts.
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var d in calls.ToArray()) d(arg0); }
    }
}
