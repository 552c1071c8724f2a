// Stand-in for UnityEngine's Physics, RaycastHit, Collision and ContactPoint: plain overlap tests, messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get
            {
                var rb = rigidbody;
                if (rb != null) return rb.transform;
                return collider != null ? collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    // What the receiving side is told about the other side, as in Unity.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        const float Touch = 1e-4f; // shapes this close count as touching

        struct Shape
        {
            public Collider c;
            public Rigidbody rb;
            public Vector3 center, ext; // world box (for spheres: enclosing box)
            public float r;             // sphere radius, < 0 for boxes
            public float Min(int i) { return Get(center, i) - Get(ext, i); }
            public float Max(int i) { return Get(center, i) + Get(ext, i); }
        }

        struct Pair { public Collider a, b; public bool trigger; }

        static Dictionary<(int, int, bool), Pair> contacts = new Dictionary<(int, int, bool), Pair>();

        static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

        static Vector3 Set(Vector3 v, int i, float f)
        {
            if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f;
            return v;
        }

        // Enabled colliders on active objects, with their world shapes.
        static List<Shape> Shapes(int layerMask)
        {
            var list = new List<Shape>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                var s = new Shape { c = c, rb = c.attachedRigidbody };
                c.WorldBox(out s.center, out s.ext);
                s.r = c.WorldRadius();
                list.Add(s);
            }
            return list;
        }

        static Vector3 Closest(Shape s, Vector3 p)
        {
            if (s.r >= 0f)
            {
                Vector3 d = p - s.center;
                float m = d.magnitude;
                return m <= s.r ? p : s.center + d * (s.r / m);
            }
            for (int i = 0; i < 3; i++) p = Set(p, i, Math.Max(s.Min(i), Math.Min(s.Max(i), Get(p, i))));
            return p;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.r >= 0f && b.r >= 0f) return (a.center - b.center).magnitude <= a.r + b.r + Touch;
            if (a.r >= 0f) return (Closest(b, a.center) - a.center).magnitude <= a.r + Touch;
            if (b.r >= 0f) return (Closest(a, b.center) - b.center).magnitude <= b.r + Touch;
            for (int i = 0; i < 3; i++)
                if (Math.Abs(Get(a.center, i) - Get(b.center, i)) > Get(a.ext, i) + Get(b.ext, i) + Touch) return false;
            return true;
        }

        // The contact seen from a: point between the shapes, normal pointing from b towards a.
        static ContactPoint Contact(Shape a, Shape b)
        {
            Vector3 pa = Closest(a, b.center), pb = Closest(b, a.center);
            Vector3 n = Vector3.zero;
            if (a.r < 0f && b.r < 0f)
            {
                float best = float.MaxValue; int axis = 1;
                for (int i = 0; i < 3; i++)
                {
                    float pen = Get(a.ext, i) + Get(b.ext, i) - Math.Abs(Get(a.center, i) - Get(b.center, i));
                    if (pen < best) { best = pen; axis = i; }
                }
                n = Set(n, axis, Get(a.center, axis) >= Get(b.center, axis) ? 1f : -1f);
            }
            else
            {
                n = a.center - b.center;
                n = n.magnitude > 1e-6f ? n.normalized : new Vector3(0f, 1f, 0f);
            }
            return new ContactPoint { point = (pa + pb) * 0.5f, normal = n, thisCollider = a.c, otherCollider = b.c };
        }

        static Vector3 VelocityOf(Collider c)
        {
            var rb = c != null ? c.attachedRigidbody : null;
            return rb != null ? rb.velocity : Vector3.zero;
        }

        // Called by the engine once per fixed step: moves the bodies, then sends the trigger and collision messages.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && !rb.isKinematic && rb.gameObject.activeInHierarchy) rb.Integrate(dt);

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
            object arg = other;
            if (!trigger)
            {
                var sa = new Shape { c = self, r = self.WorldRadius() };
                self.WorldBox(out sa.center, out sa.ext);
                var sb = new Shape { c = other, r = other.WorldRadius() };
                other.WorldBox(out sb.center, out sb.ext);
                var points = new[] { Contact(sa, sb) };
                arg = new Collision
                {
                    collider = other,
                    rigidbody = other.attachedRigidbody,
                    relativeVelocity = VelocityOf(other) - VelocityOf(self),
                    contacts = points
                };
            }
            GameObject go = self.gameObject;
            var rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        // Nearest hit along the ray; like Unity, a shape the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            if (direction.magnitude < 1e-9f) return false;
            Vector3 d = direction.normalized;
            bool found = false;
            float bestT = maxDistance;
            foreach (var s in Shapes(layerMask))
            {
                float t; Vector3 n;
                if (!RayShape(s, origin, d, out t, out n) || t > bestT) continue;
                bestT = t;
                found = true;
                hitInfo = new RaycastHit { collider = s.c, distance = t, point = origin + d * t, normal = n };
            }
            return found;
        }

        static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            if (s.r >= 0f)
            {
                Vector3 oc = o - s.center;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - s.r * s.r;
                if (c <= 0f) return false;
                float disc = b * b - c;
                if (disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0f) return false;
                n = (o + d * t - s.center).normalized;
                return true;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = s.Min(i), hi = s.Max(i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            if (near > far || far < 0f || near < 0f) return false;
            t = near;
            n = Set(Vector3.zero, axis, Get(d, axis) > 0f ? -1f : 1f);
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var probe = new Shape { center = position, ext = new Vector3(radius, radius, radius), r = radius };
            var hits = new List<Collider>();
            foreach (var s in Shapes(layerMask))
                if (Overlap(probe, s)) hits.Add(s.c);
            return hits.ToArray();
        }
    }
}
