// Stand-in for UnityEngine's Rigidbody and RigidbodyConstraints: velocity integrated by Physics.Simulate each fixed step.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionY = 4,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        // Force waiting for the next fixed step (turned into a velocity change there).
        [NonSerialized] Vector3 pendingForce;

        // As in Unity: along the line from the explosion to the body, fading linearly to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - Math.Min(dist / explosionRadius, 1f) : 1f;
            Vector3 dir = dist > 1e-6f ? d / dist : new Vector3(0f, 1f, 0f);
            pendingForce += dir * (explosionForce * scale);
        }

        internal void Integrate(float dt)
        {
            Vector3 v = velocity + pendingForce * (dt / Math.Max(mass, 1e-6f));
            pendingForce = Vector3.zero;
            if (useGravity) v += Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            velocity = v;
            if (v.x != 0f || v.y != 0f || v.z != 0f) transform.position += v * dt;
        }
    }
}
