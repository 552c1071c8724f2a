using UnityEngine;

/// <summary>
/// A sound that outlives its object: Play hands the clip to SFXPlayer, so a pickup can be
/// destroyed right after.
/// </summary>
public class ExtendedAudioSource : MonoBehaviour {

    [SerializeField]
    private AudioClip clip;
    [SerializeField]
    private float volume = 1;

    public void Play()
    {
        SFXPlayer.Play(clip, volume);
    }
}
