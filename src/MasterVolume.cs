/*
 * Applies the stored MasterVolume preference, default 1, to global audio each frame.
 */
using UnityEngine;

public class MasterVolume : MonoBehaviour
{
    void Update()
    {
        AudioListener.volume = PlayerPrefs.GetFloat("MasterVolume", 1.0f);
    }
}
