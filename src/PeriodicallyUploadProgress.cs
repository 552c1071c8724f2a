/*
 * Uploads SecurePlayerPrefs once at start, and keeps the screen awake after any level except index
 * 1 loads.
 */
using UnityEngine;

class PeriodicallyUploadProgress : MonoBehaviour
{
    void Start()
    {
        SecurePlayerPrefs.Upload();
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
