// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: no sound, but each source records what it played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool playing;

        // Stand-in only: every clip started by Play or PlayOneShot on this source, in order.
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        // Playing from Play() until Stop (the clips here have no length).
        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
            playedClips.Add(clip);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { playedClips.Add(clip); }
    }
}
