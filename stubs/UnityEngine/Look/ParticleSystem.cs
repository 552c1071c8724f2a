// Stand-in for UnityEngine's ParticleSystem: nothing is simulated; it keeps its play state and the particles it is given.
using System;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { World = 1 }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 velocity;
        }

        public float duration = 5f;
        public float startLifetime = 5f;
        public ParticleSystemSimulationSpace simulationSpace;
        [NonSerialized] bool touched, playing;
        [NonSerialized] Particle[] particles;

        // Before any Play/Pause call it plays when its object is active, as Unity starts it (play on awake).
        public bool isPlaying { get { return touched ? playing : gameObject.activeInHierarchy; } }
        public int particleCount { get { return particles != null ? particles.Length : 0; } }

        public void Play() { touched = playing = true; }
        public void Pause() { touched = true; playing = false; }

        public int GetParticles(Particle[] dest)
        {
            int n = Math.Min(dest.Length, particleCount);
            if (n > 0) Array.Copy(particles, dest, n);
            return n;
        }

        public void SetParticles(Particle[] src, int size)
        {
            particles = new Particle[Math.Max(0, Math.Min(size, src.Length))];
            Array.Copy(src, particles, particles.Length);
        }
    }
}
