// Stand-in for UnityEngine's Physics, RaycastHit and Collision: plain overlap tests, messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform
        {
            get
            {
                var rb = collider != null ? collider.attachedRigidbody : null;
                if (rb != null) return rb.transform;
                return collider != null ? collider.transform : null;
            }
        }
    }

    // What the receiving side is told about the other side, as in Unity.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2), AllLayers = ~0; // rays miss the Ignore Raycast layer (2)
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const float Touch = 1e-4f; // shapes this close count as touching

        struct Shape
        {
            public Collider c;
            public Rigidbody rb;
            public Vector3 center, ext; // world box (for spheres: enclosing box)
            public float r;             // sphere radius, < 0 for boxes
            public float Min(int i) { return center[i] - ext[i]; }
            public float Max(int i) { return center[i] + ext[i]; }
        }

        struct Pair { public Collider a, b; public bool trigger; }

        static Dictionary<(int, int, bool), Pair> contacts = new Dictionary<(int, int, bool), Pair>();

        // Colliders on active objects, with their world shapes.
        static List<Shape> Shapes(int layerMask)
        {
            var list = new List<Shape>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                var s = new Shape { c = c, rb = c.attachedRigidbody };
                c.WorldBox(out s.center, out s.ext);
                s.r = c.WorldRadius();
                list.Add(s);
            }
            return list;
        }

        // The point of box s nearest to p.
        static Vector3 Closest(Shape s, Vector3 p)
        {
            for (int i = 0; i < 3; i++) p[i] = Math.Max(s.Min(i), Math.Min(s.Max(i), p[i]));
            return p;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.r >= 0f && b.r >= 0f) return (a.center - b.center).magnitude <= a.r + b.r + Touch;
            if (a.r >= 0f) return (Closest(b, a.center) - a.center).magnitude <= a.r + Touch;
            if (b.r >= 0f) return (Closest(a, b.center) - b.center).magnitude <= b.r + Touch;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(a.center[i] - b.center[i]) > a.ext[i] + b.ext[i] + Touch) return false;
            return true;
        }

        static Vector3 VelocityOf(Collider c)
        {
            var rb = c.attachedRigidbody;
            return rb != null ? rb.velocity : Vector3.zero;
        }

        // Called by the engine once per fixed step: moves the bodies, then sends the trigger and collision messages.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (!rb.isKinematic) rb.Integrate(dt);

            var shapes = Shapes(AllLayers);
            shapes.Sort((x, y) => x.Min(2).CompareTo(y.Min(2)));
            var now = new Dictionary<(int, int, bool), Pair>();
            var order = new List<(int, int, bool)>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    if (b.Min(2) > a.Max(2) + Touch) break;
                    if (a.rb == null && b.rb == null) continue;          // static pairs never report, as in Unity
                    if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue; // parts of one body
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && (a.rb == null || a.rb.isKinematic) && (b.rb == null || b.rb.isKinematic)) continue;
                    if (!Overlap(a, b)) continue;
                    int ia = a.c.GetInstanceID(), ib = b.c.GetInstanceID();
                    var key = ia < ib ? (ia, ib, trigger) : (ib, ia, trigger);
                    if (now.ContainsKey(key)) continue;
                    now[key] = ia < ib ? new Pair { a = a.c, b = b.c, trigger = trigger } : new Pair { a = b.c, b = a.c, trigger = trigger };
                    order.Add(key);
                }
            }

            var exits = new List<Pair>();
            foreach (var kv in contacts) if (!now.ContainsKey(kv.Key)) exits.Add(kv.Value);
            var old = contacts;
            contacts = now;

            foreach (var p in exits) Dispatch(p, p.trigger ? "OnTriggerExit" : "OnCollisionExit");
            foreach (var key in order)
            {
                Pair p = now[key];
                string stage = old.ContainsKey(key) ? "Stay" : "Enter";
                Dispatch(p, (p.trigger ? "OnTrigger" : "OnCollision") + stage);
            }
        }

        static void Dispatch(Pair p, string message)
        {
            Send(p.a, p.b, message, p.trigger);
            Send(p.b, p.a, message, p.trigger);
        }

        // Sends to the collider's object and, when the collider sits on a child, to its Rigidbody's object too.
        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            // A destroyed partner gets no message and sends none; a disabled or inactive one still ends its contacts.
            if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
            object arg = trigger ? other : new Collision
            {
                collider = other,
                rigidbody = other.attachedRigidbody,
                relativeVelocity = VelocityOf(other) - VelocityOf(self)
            };
            GameObject go = self.gameObject;
            var rb = self.attachedRigidbody;
            go.Deliver(message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.Deliver(message, arg);
        }

        // Nearest hit along the ray; like Unity, a shape the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            if (direction.magnitude < 1e-9f) return false;
            Vector3 d = direction.normalized;
            bool found = false;
            float bestT = maxDistance;
            foreach (var s in Shapes(DefaultRaycastLayers))
            {
                if (!RayShape(s, origin, d, out float t) || t > bestT) continue;
                bestT = t;
                found = true;
                // Only the collider is recorded, while Unity's RaycastHit also gives the hit
                // point, normal and distance.
                hitInfo = new RaycastHit { collider = s.c };
            }
            return found;
        }

        static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            if (s.r >= 0f)
            {
                Vector3 oc = o - s.center;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - s.r * s.r;
                if (c <= 0f) return false;
                float disc = b * b - c;
                if (disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                return t >= 0f;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = s.Min(i), hi = s.Max(i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > near) near = t1;
                if (t2 < far) far = t2;
            }
            if (near > far || far < 0f || near < 0f) return false;
            t = near;
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var probe = new Shape { center = position, r = radius };
            var hits = new List<Collider>();
            foreach (var s in Shapes(AllLayers))
                if (Overlap(probe, s)) hits.Add(s.c);
            return hits.ToArray();
        }
    }
}
