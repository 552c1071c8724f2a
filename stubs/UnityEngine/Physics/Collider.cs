// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and PhysicMaterial: axis-aligned shapes placed by the transform.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness, dynamicFriction, staticFriction;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        [NonSerialized] PhysicMaterial m_Instance;

        // Like Unity: the first read makes the collider's own copy of its material (here always the default one).
        public PhysicMaterial material => m_Instance ?? (m_Instance = new PhysicMaterial { name = "Default (Instance)" });

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds { get { WorldBox(out _, out Vector3 e); return new Bounds { size = e * 2f }; } }

        // World axis-aligned box around the shape (for a sphere: its enclosing box).
        internal abstract void WorldBox(out Vector3 center, out Vector3 extents);
        internal virtual float WorldRadius() { return -1f; } // >= 0 for spheres
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void WorldBox(out Vector3 c, out Vector3 e)
        {
            var t = transform;
            var s = t.lossyScale;
            c = t.TransformPoint(center);
            e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override float WorldRadius()
        {
            var s = transform.lossyScale;
            return Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override void WorldBox(out Vector3 c, out Vector3 e)
        {
            c = transform.TransformPoint(center);
            float r = WorldRadius();
            e = new Vector3(r, r, r);
        }
    }
}
