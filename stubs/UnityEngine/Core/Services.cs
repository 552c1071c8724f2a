// Stand-in for UnityEngine's Debug, Input (host-driven), KeyCode, Screen, SleepTimeout, RenderSettings and Camera (one linear world/screen mapping).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Each Log* call writes one line to Console.Out.
    public static class Debug
    {
        /// <summary>
        /// This is fixed at false here, whereas Unity reports true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => false;
        static void Write(string prefix, object message) =>
            Console.Out.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' '));
        public static void Log(object message) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        /// <summary>
        /// This draws nothing here; in Unity it draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { Escape = 27 }

    // The host and tests drive input with the setters; button and key edges are seen for exactly one frame.
    public static class Input
    {
        static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] == isDown) return;
            held[button] = isDown;
            if (isDown) pressed[button] = true; else released[button] = true;
        }
        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void NewFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = pressed[i]; up[i] = released[i]; pressed[i] = released[i] = false; }
            keysDown.Clear(); keysDown.UnionWith(pendingKeys); pendingKeys.Clear();
        }
        internal static void Clear()
        {
            Array.Clear(held); Array.Clear(pressed); Array.Clear(released); Array.Clear(down); Array.Clear(up);
            pendingKeys.Clear(); keysDown.Clear();
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920 here, while Unity reports the real size of the screen
        /// or game window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class RenderSettings
    {
        public static float fogEndDistance { get; set; } = 300f;
    }

    public enum CameraClearFlags { SolidColor = 2 }
    public enum DepthTextureMode { Depth = 1 }

    // World <-> screen, one plain linear mapping: a point's camera-space offset (x, y) is divided by the view size
    // at 10 units in front of the camera, viewHeight = 2 * 10 * tan(fieldOfView / 2) and viewWidth = viewHeight *
    // Screen.width / Screen.height; viewport = (0.5 + x / viewWidth, 0.5 + y / viewHeight, z), screen = viewport *
    // (Screen.width, Screen.height) with z kept as the camera-space depth. No perspective division.
    public sealed class Camera : Behaviour
    {
        const float ReferenceDepth = 10f;
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }

        public float fieldOfView = 60f, depth;
        public CameraClearFlags clearFlags;
        public int cullingMask;
        public Color backgroundColor;
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                foreach (Camera c in all)
                    if (c.enabledRaw && c.go != null && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
                return null;
            }
        }

        float ViewHeight => 2f * ReferenceDepth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (p - t.position);
            float h = ViewHeight;
            return new Vector3(0.5f + l.x / (h * aspect), 0.5f + l.y / h, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = ViewHeight, vx = s.x / Screen.width, vy = s.y / Screen.height;
            // The sideways offset is scaled by the view size at 10 units whatever s.z is, while a
            // perspective camera in Unity spreads points wider the larger s.z is.
            return transform.position + transform.rotation * new Vector3((vx - 0.5f) * h * aspect, (vy - 0.5f) * h, s.z);
        }
    }
}
