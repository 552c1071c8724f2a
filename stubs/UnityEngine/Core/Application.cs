// Stand-in for UnityEngine's Application (scene loading through Engine's registered builders, recorded requests), RuntimePlatform, SceneManagement, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1, IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Stays -1 until Engine loads a scene, whereas a Unity player starts with its first scene
        /// already loaded.
        /// </summary>
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        // Stand-in settings and records (host and tests set or read them).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// A fixed identifier, not the bundle identifier from the player settings as in Unity.
        /// </summary>
        public static string identifier => "com.example.game";
        public static string lastOpenedURL;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "engine-standin-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // The load happens at the end of the current frame (Engine.Step).
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded."); return; }
            Engine.pendingLoad = index;
        }
        public static void LoadLevel(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            else Engine.pendingLoad = i;
        }
        // progress reaches 0.9 after a frame; the scene activates at a frame end once allowSceneActivation is true.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneIndex = Engine.SceneIndex(name) };
            if (op.sceneIndex < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            else Engine.asyncLoads.Add(op);
            return op;
        }

        /// <summary>
        /// Only saves PlayerPrefs and the process keeps running, while a Unity player closes the
        /// application.
        /// </summary>
        public static void Quit() => PlayerPrefs.Save();
        /// <summary>
        /// Only records the URL. Nothing is opened, unlike Unity, which hands the URL to the
        /// system.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;
        // Like a phone, writes the screen as a PNG; a relative name goes under persistentDataPath.
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());

        internal static void ResetRecorded() { lastOpenedURL = null; loadedLevel = -1; loadedLevelName = ""; }
    }

    // Only a path into the stand-in's registered assets (Engine.RegisterResource).
    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) && !Object.IsNull(o) ? o : null;
    }

    // Kept in memory, written to <persistentDataPath>/playerprefs.txt on Save (and at process exit); read on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static bool dirty;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (dirty) Save(); };
                if (!File.Exists(FilePath)) return data;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unpack(p[1]);
                    if (p[0] == "i") data[key] = int.Parse(p[2]);
                    else if (p[0] == "f") data[key] = float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture);
                    else data[key] = Unpack(p[2]);
                }
                return data;
            }
        }
        static string Pack(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        static string Unpack(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s));

        static void Set(string key, object v) { Data[key] = v; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll()
        {
            Data.Clear(); dirty = false;
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is string s ? Pack(s) : kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(t).Append('\t').Append(Pack(kv.Key)).Append('\t').Append(v).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
            dirty = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Nothing here is called; the namespace is there for the scripts that import it.
    public static class SceneManager { }
}
