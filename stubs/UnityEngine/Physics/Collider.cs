// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and PhysicMaterial: axis-aligned shapes placed by the transform.
using System;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;

        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public abstract class Collider : Component
    {
        bool m_Enabled = true;
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
        [NonSerialized] PhysicMaterial m_Instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Like Unity: the first read makes a copy named "<name> (Instance)" and the collider uses it from then on.
        public PhysicMaterial material
        {
            get
            {
                if (m_Instance == null || !ReferenceEquals(sharedMaterial, m_Instance))
                {
                    var src = sharedMaterial;
                    m_Instance = new PhysicMaterial((src != null ? src.name : "Default") + " (Instance)");
                    if (src != null)
                    {
                        m_Instance.bounciness = src.bounciness;
                        m_Instance.dynamicFriction = src.dynamicFriction;
                        m_Instance.staticFriction = src.staticFriction;
                    }
                    sharedMaterial = m_Instance;
                }
                return m_Instance;
            }
            set { sharedMaterial = value; }
        }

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

        public Bounds bounds
        {
            get { Vector3 c, e; WorldBox(out c, out e); return new Bounds(c, e * 2f); }
        }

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
