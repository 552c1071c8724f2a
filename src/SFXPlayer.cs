/*
 * Plays sound effects through one shared AudioSource. The array overload picks one clip at random
 * and passes it to the single-clip overload, which creates the source on first use on an object
 * kept across scene loads.
 */
using UnityEngine;

/// <summary>
/// Plays one-shot sounds through a single AudioSource that lives across scenes.
/// </summary>
public static class SFXPlayer
{
    private static AudioSource source;

    public static void Play(AudioClip[] clips, float volume = 1)
    {
        if (clips == null || clips.Length == 0)
            return;
        // Random.Range with int bounds excludes the upper bound, so with 3 clips the index is 0, 1
        // or 2.
        Play(clips[Random.Range(0, clips.Length)], volume);
    }

    public static void Play(AudioClip clip, float volume = 1)
    {
        if (clip == null)
            return;
        if (source == null)
        {
            GameObject player = new GameObject("SFXPlayer");
            Object.DontDestroyOnLoad(player);
            source = player.AddComponent<AudioSource>();
        }
        source.PlayOneShot(clip, volume);
    }
}
