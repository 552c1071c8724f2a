// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: no sound, but each source records what it played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;
        [NonSerialized] List<AudioClip> played;

        // Stand-in only: every clip started by Play or PlayOneShot on this source, in order.
        public List<AudioClip> playedClips { get { return played ?? (played = new List<AudioClip>()); } }

        // Playing from Play() until Stop/Pause, or until a non-looping clip's length has passed (real time).
        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (!loop && clip != null && clip.length > 0f && Time.realtimeSinceStartup - startedAt >= clip.length / Math.Max(Math.Abs(pitch), 0.01f))
                    playing = false;
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
            playedClips.Add(clip);
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { playedClips.Add(clip); }
    }
}
