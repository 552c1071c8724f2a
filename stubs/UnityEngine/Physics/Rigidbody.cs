// Stand-in for UnityEngine's Rigidbody, RigidbodyConstraints and ForceMode: velocity integrated by Physics.Simulate each fixed step.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        // Velocity change waiting for the next fixed step (forces are turned into it there).
        [NonSerialized] internal Vector3 pendingForce, pendingDeltaV;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force; break;
                case ForceMode.Acceleration: pendingForce += force * mass; break;
                case ForceMode.Impulse: pendingDeltaV += force / Math.Max(mass, 1e-6f); break;
                default: pendingDeltaV += force; break;
            }
        }

        // As in Unity: along the line from the explosion to the body, fading linearly to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 pos = transform.position;
            Vector3 from = explosionPosition - new Vector3(0f, upwardsModifier, 0f);
            Vector3 d = pos - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && (pos - explosionPosition).magnitude > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - Math.Min(dist / explosionRadius, 1f) : 1f;
            Vector3 dir = dist > 1e-6f ? d / dist : new Vector3(0f, 1f, 0f);
            AddForce(dir * (explosionForce * scale), mode);
        }

        internal void Integrate(float dt)
        {
            Vector3 v = velocity + pendingDeltaV + pendingForce * (dt / Math.Max(mass, 1e-6f));
            pendingForce = pendingDeltaV = Vector3.zero;
            if (useGravity) v += Physics.gravity * dt;
            if (drag > 0f) v *= Math.Max(0f, 1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            if (v.x != 0f || v.y != 0f || v.z != 0f) transform.position += v * dt;
        }
    }
}
