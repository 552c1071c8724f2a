// Stand-in for UnityEngine's WWW: a real HTTP GET in the background; UNITY_WWW_LOCAL="host=/folder;host2=/folder2" serves hosts from local folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly object gate = new object();
        bool done;
        byte[] data;
        string err;
        /// <summary>Every URL asked for, in order.</summary>
        public static readonly List<string> Requested = new List<string>();

        public WWW(string url)
        {
            Requested.Add(url);
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { Finish(null, "Malformed URL"); return; }
            string file = LocalFile(uri);
            if (file != null)
            {
                // Local answers are ready at once, so runs repeat exactly.
                if (File.Exists(file)) Finish(File.ReadAllBytes(file), null);
                else Finish(null, "404 Not Found");
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (var resp = await client.GetAsync(uri))
                    {
                        var body = await resp.Content.ReadAsByteArrayAsync();
                        if (resp.IsSuccessStatusCode) Finish(body, null);
                        else Finish(body, (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    }
                }
                catch (Exception e) { Finish(null, e.Message); }
            });
        }

        // The folder UNITY_WWW_LOCAL gives for this host, joined with the URL's path; null when the host is not mapped.
        static string LocalFile(Uri uri)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_WWW_LOCAL");
            if (string.IsNullOrEmpty(map)) return null;
            foreach (string entry in map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                if (!string.Equals(entry.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                string root = Path.GetFullPath(entry.Substring(eq + 1).Trim()).TrimEnd('/') + "/";
                string full = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
                return full.StartsWith(root, StringComparison.Ordinal) ? full : root; // outside the folder: not served
            }
            return null;
        }

        void Finish(byte[] bytes, string error)
        {
            lock (gate) { data = bytes ?? new byte[0]; err = error; done = true; }
        }

        // Frees the downloaded data.
        public void Dispose() { lock (gate) data = new byte[0]; }

        public override bool keepWaiting { get { lock (gate) return !done; } }
        public string error { get { lock (gate) return err; } }
        byte[] Bytes { get { lock (gate) return done ? data : new byte[0]; } }
        public string text
        {
            get
            {
                var b = Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0; // no byte order mark
                return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        // A new texture from the downloaded image; like Unity, data that is no image gives a small 8x8 texture.
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(8, 8);
                var b = Bytes;
                if (b.Length > 0) tex.LoadImage(b);
                return tex;
            }
        }
    }
}
