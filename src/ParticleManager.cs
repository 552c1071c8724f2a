/*
 * Single scene instance that spawns smoke and fire effects. Each frame it overrides the velocity
 * of every live particle in the world-space systems it spawned, so they drift with worldVelocity
 * plus an upward lift of 3. A system's renderer is switched off while it has no live particles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {

    /// <summary>
    /// A second instance destroys its whole GameObject.
    /// </summary>
    public static ParticleManager instance = null;

    public Vector3 worldVelocity;
    public ParticleSystem smokeEffect;
    public ParticleSystem fireEffect;

    public List <ParticleSystem> systems;

    float liftoff = 3;

    void Awake()
    {
        systems = new List <ParticleSystem>();

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public ParticleSystem SpawnSmoke(Vector3 position)
    {
        // A rotation of 90 about x turns the effect's local +z toward world down.
        Quaternion rot = Quaternion.Euler(new Vector3(90, 0, 0));
        return instantiate(smokeEffect,rot, position, false);
    }

    public ParticleSystem SpawnFire(Vector3 position)
    {
        Quaternion rot = Quaternion.Euler(new Vector3(90, 0, 0));
        return instantiate (fireEffect, rot, position, false);

    }

    void Update()
    {
        if (systems != null)
        {
            for (int i = 0; i < systems.Count; i++)
            {
                // Entries for destroyed systems are skipped but stay in the list.
                if (systems[i] != null)
                {
                    if (systems[i].simulationSpace == ParticleSystemSimulationSpace.World)
                    {
                        // A fresh array sized to the current particle count is made for each
                        // system every frame.
                        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[systems[i].particleCount];
                        int numParticlesAlive = systems[i].GetParticles(particles);

                        if (numParticlesAlive == 0)
                        {
                            systems[i].GetComponent<ParticleSystemRenderer>().enabled = false;
                        }
                        else
                        {
                            systems[i].GetComponent<ParticleSystemRenderer>().enabled = true;
                        }

                        for (int j = 0; j < numParticlesAlive; j++)
                        {
                            // Every particle gets the same velocity. For example, worldVelocity
                            // (0,0,10) gives (0,3,-2).
                            particles[j].velocity = new Vector3(worldVelocity.x, worldVelocity.y + liftoff, -(worldVelocity.z * 0.2f));
                        }

                        systems[i].SetParticles(particles, numParticlesAlive);
                    }
                }
            }
        }
    }

    ParticleSystem instantiate(ParticleSystem prefab, Vector3 position, bool autodestroy)
    {
        return instantiate(prefab, Quaternion.identity, position, autodestroy);
    }

    ParticleSystem instantiate(ParticleSystem prefab, Quaternion rotation, Vector3 position, bool autodestroy)
    {
        var clone = Instantiate(prefab, position, rotation) as ParticleSystem;
        if (autodestroy)
        {
            // Destroyed after startLifetime plus duration, so the last particles emitted can
            // finish.
            Destroy(clone.gameObject, clone.startLifetime + clone.duration);
        }
        systems.Add(clone);
        return clone;
    }
}
