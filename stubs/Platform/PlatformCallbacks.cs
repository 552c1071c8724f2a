// Stand-in for the platform SDKs' asynchronous delivery: callbacks queued here run on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PlatformCallbacks : MonoBehaviour
{
    static PlatformCallbacks runner;
    static readonly List<Action> queue = new List<Action>();

    public static void Later(Action callback)
    {
        if (runner == null)
        {
            queue.Clear(); // a runner destroyed by a reset takes its pending callbacks with it
            var go = new GameObject("PlatformCallbacks");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<PlatformCallbacks>();
        }
        queue.Add(callback);
    }

    void Update()
    {
        var due = queue.ToArray();
        queue.Clear();
        foreach (var callback in due) callback();
    }
}
