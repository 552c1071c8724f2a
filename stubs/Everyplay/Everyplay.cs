// Stand-in for the Everyplay gameplay-recording SDK: remembers the recording state, metadata and sharing requests.
using System.Collections.Generic;

public static class Everyplay
{
    static bool recording, paused;

    // Stand-in only: the current recording's metadata and how often the sharing modal was opened.
    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public static int SharingModalShown;

    public static void StartRecording()
    {
        Metadata.Clear();
        recording = true;
        paused = false;
    }

    public static void StopRecording() { recording = paused = false; }
    public static void PauseRecording() { paused = true; }
    public static void ResumeRecording() { paused = false; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return recording && paused; }
    public static void SetMetadata(string key, object value) { Metadata[key] = value; }
    public static void ShowSharingModal() { SharingModalShown++; }

    // Test control.
    public static void Reset()
    {
        StopRecording();
        Metadata.Clear();
        SharingModalShown = 0;
    }
}
