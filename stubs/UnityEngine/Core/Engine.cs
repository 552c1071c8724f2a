// Stand-in for the engine's player loop (not Unity API): Engine steps frames, calls the life cycle, runs coroutines, Invoke, deferred Destroy and scene loads; also Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal sealed class Invocation { public MonoBehaviour owner; public string method; public double due; }
        static readonly List<(Object obj, double due)> destroyTimers = new List<(Object, double)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static int pendingLoad = -1;
        static bool deferWake;
        static GameObject prefabRoot;
        static double fixedAccumulator;

        // Exceptions thrown by game code during the life cycle, coroutines, Invoke and messages (also logged).
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        // A prefab lives under one hidden inactive container: it never wakes; its clones do. Scene loads keep
        // prefabs (they stand for assets); Reset destroys them with everything else.
        public static GameObject CreatePrefab(string name)
        {
            if (Object.IsNull(prefabRoot))
            {
                prefabRoot = new GameObject("Prefabs") { isAssetRoot = true, keepOnLoad = true };
                prefabRoot.activeSelfRaw = false;
            }
            var go = new GameObject(name);
            go.transform.SetParentRaw(prefabRoot.transform);
            return go;
        }

        // Sends a message (like SendMessage, no receiver required) to every active object, e.g. OnApplicationFocus.
        public static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed) go.Deliver(message, arg);
        }

        public static void Run(float seconds)
        {
            const float frame = 1f / 60f;
            for (double t = 0; t < seconds - 1e-6; t += frame) Step(frame);
        }

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTimeRaw = dt * Time.timeScale;
            Time.timeD += Time.deltaTimeRaw;
            Time.unscaledTimeD += dt;
            Input.NewFrame();
            StartPass();
            fixedAccumulator += Time.deltaTimeRaw;
            float fdt = Time.fixedDeltaTime;
            // Unlike Unity, neither deltaTime nor the number of fixed steps is capped by a maximum
            // delta time. With the default 0.02, Step(1f) runs FixedUpdate and Physics.Simulate
            // about 50 times in one frame.
            while (fdt > 0f && fixedAccumulator >= fdt - 1e-6)
            {
                fixedAccumulator -= fdt;
                Time.fixedTimeD += fdt;
                Time.inFixedStep = true;
                Pass("FixedUpdate");
                Physics.Simulate(fdt);
                Time.inFixedStep = false;
            }
            StartPass();
            Pass("Update");
            ResumeCoroutines();
            RunInvokes();
            Pass("LateUpdate");
            // The frame is drawn: coroutines waiting for its end go on.
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.wait is WaitForEndOfFrame && !Object.IsNull(co.owner) && co.owner.go.activeInHierarchy) Advance(co);
            // Queued and timed destroys are carried out only in EndOfFrame, after the end-of-frame
            // coroutines above have resumed. Unity completes them after the Update loop and before
            // rendering, so those coroutines can still reach objects destroyed this frame.
            EndOfFrame();
        }

        // Forgets every object at once (no OnDisable/OnDestroy), keeps scene and resource registrations.
        public static void Reset()
        {
            foreach (GameObject go in objects) Kill(go);
            objects.Clear();
            prefabRoot = null;
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.Clear(); invokes.Clear(); destroyTimers.Clear(); destroyQueue.Clear(); asyncLoads.Clear();
            exceptions.Clear();
            pendingLoad = -1; deferWake = false; fixedAccumulator = 0;
            Time.ResetClock();
            Input.Clear();
            Random.InitState(0);
            Application.ResetRecorded();
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        static void StartPass()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start", null, false, out _); }
        }

        static void Pass(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Call(b, method, null, false, out _);
        }

        // ---- life cycle ----

        internal static void Refresh(GameObject go)
        {
            if (go.destroyed || go.dying) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b) RefreshBehaviour(b);
            foreach (Transform t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.destroyed || b.go.dying) return;
            bool active = b.go.activeInHierarchy;
            if (!b.awoken)
            {
                if (!active || deferWake) return;
                b.awoken = true;
                Call(b, "Awake", null, false, out _);
                active = !b.destroyed && b.go.activeInHierarchy;
            }
            bool should = active && b.enabledRaw;
            if (should && !b.live) { b.live = true; Call(b, "OnEnable", null, false, out _); }
            else if (!should && b.live) { b.live = false; Call(b, "OnDisable", null, false, out _); }
            if (!b.go.activeInHierarchy) StopCoroutines(b, c => true);
        }

        static readonly Dictionary<(Type, string), (MethodInfo m, Type param)[]> methodCache = new Dictionary<(Type, string), (MethodInfo, Type)[]>();

        // The methods of that name declared on the most derived class that has any (public or not).
        static (MethodInfo m, Type param)[] Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var found)) return found;
            found = Array.Empty<(MethodInfo, Type)>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var l = new List<(MethodInfo, Type)>();
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == name && ps.Length <= 1 && !m.IsGenericMethodDefinition) l.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
                }
                if (l.Count > 0) { found = l.ToArray(); break; }
            }
            return methodCache[(type, name)] = found;
        }

        // Calls a message method by name; a returned IEnumerator runs as a coroutine. False when there is no such method.
        internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg, out object result, bool asCoroutine = true)
        {
            result = null;
            MethodInfo m = null;
            Type pt = null;
            foreach (var (c, p) in Find(b.GetType(), name))
            {
                if (p == null && m == null) m = c;
                else if (p != null && (arg == null || p.IsInstanceOfType(arg)) && (hasArg || m == null)) { m = c; pt = p; }
            }
            if (m == null) return false;
            object[] args = pt == null ? null : new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            try
            {
                result = m.Invoke(b, args);
                if (asCoroutine && result is IEnumerator e) StartCoroutine(b, e, null);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
            return true;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            string where = e.StackTrace?.Split('\n')[0].Trim() ?? "";
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (Object.IsNull(owner) || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.wait = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                co.done = true;
                foreach (Coroutine parent in coroutines.ToArray())
                    if (!parent.done && parent.wait == co) Advance(parent);
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = Time.timeD + w.seconds;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeD >= co.until - 1e-6;
                case WaitForEndOfFrame _: return false;
                case Coroutine c: return c.done;
                case CustomYieldInstruction c: return !c.keepWaiting;
                // An AsyncOperation has no case of its own, so yielding one resumes on the next
                // frame like yield null, while Unity waits until the load is done.
                default: return true;
            }
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame != Time.frameCount && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.timeD < i.due - 1e-6 || !invokes.Remove(i)) continue;
                if (!Object.IsNull(i.owner) && !Call(i.owner, i.method, null, false, out _))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            if (t > 0f) destroyTimers.Add((obj, Time.timeD + t));
            else destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.isAssetRoot) return;
                List<GameObject> all = go.Subtree();
                foreach (GameObject g in all) g.dying = true;
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b) Retire(b);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null, false, out _);
                go.transform.SetParentRaw(null);
                foreach (GameObject g in all) Kill(g);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Retire(b);
                    if (b.awoken) Call(b, "OnDestroy", null, false, out _);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Retire(MonoBehaviour b)
        {
            if (b.live) { b.live = false; Call(b, "OnDisable", null, false, out _); }
            StopCoroutines(b, c => true);
            invokes.RemoveAll(i => i.owner == (object)b);
        }

        static void EndOfFrame()
        {
            for (int i = destroyTimers.Count - 1; i >= 0; i--)
                if (Time.timeD >= destroyTimers[i].due - 1e-6) { destroyQueue.Add(destroyTimers[i].obj); destroyTimers.RemoveAt(i); }
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            foreach (AsyncOperation op in asyncLoads.ToArray())
            {
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    asyncLoads.Remove(op);
                    pendingLoad = -1;
                    Load(op.sceneIndex);
                    op.progress = 1f;
                    break;
                }
                op.progress = 0.9f;
            }
            if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; Load(i); }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- scenes ----

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        static void Load(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentRaw == null && !go.keepOnLoad) DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            deferWake = true;
            try { scenes[index].build?.Invoke(); }
            finally { deferWake = false; }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parentRaw == null) Refresh(go);
            Broadcast("OnLevelWasLoaded", index);
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static float deltaTimeRaw;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : deltaTimeRaw;
        public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
        /// <summary>
        /// Counts only the unscaled frame time passed to Step. Unlike Unity's wall-clock value, it
        /// stands still between Step calls and ignores how long a frame really took.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledTimeD;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void ResetClock()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            deltaTimeRaw = 0; frameCount = 0;
            scale = 1f; fixedDeltaTime = 0.02f; inFixedStep = false;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal double until;
        internal int lastFrame;
        internal bool done;
    }

    // Waits on scaled game time: with timeScale 0 it never ends.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's CustomYieldInstruction, this does not implement IEnumerator. Engine only
    /// polls keepWaiting once per frame.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// Has no isDone, as Unity's has. progress becomes 1 only once the scene has been activated at
    /// a frame end.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
