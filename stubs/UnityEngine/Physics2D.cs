// Stand-in for the Unity engine's 2D physics, plain: dynamic bodies fall and move, solid
// colliders stop against the static ground, trigger pairs send OnTriggerEnter2D/Stay2D/Exit2D,
// and ray and overlap queries. Colliders are scaled circles and boxes; rotation is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;

        /// <summary>A force acting over one fixed step.</summary>
        public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);

        /// <summary>A torque acting over one fixed step, in degrees per second gained per unit of mass.</summary>
        public void AddTorque(float torque) => angularVelocity += torque * Time.fixedDeltaTime / mass * Mathf.Rad2Deg;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        internal Vector2 center => transform.position;
        internal virtual Vector2 halfSize => Vector2.zero;
        internal virtual float circleRadius => -1;

        internal bool Overlaps(Collider2D o)
        {
            Vector2 d = o.center - center;
            if (circleRadius >= 0 && o.circleRadius >= 0) return d.magnitude < circleRadius + o.circleRadius;
            if (circleRadius < 0 && o.circleRadius < 0)
                return Math.Abs(d.x) < halfSize.x + o.halfSize.x && Math.Abs(d.y) < halfSize.y + o.halfSize.y;
            var box = circleRadius < 0 ? this : o;
            var circle = circleRadius < 0 ? o : this;
            return box.ClosestDistance(circle.center) < circle.circleRadius;
        }

        public bool OverlapPoint(Vector2 p)
        {
            if (circleRadius >= 0) return (p - center).magnitude <= circleRadius;
            Vector2 d = p - center;
            return Math.Abs(d.x) <= halfSize.x && Math.Abs(d.y) <= halfSize.y;
        }

        float ClosestDistance(Vector2 p)
        {
            var c = center;
            var h = halfSize;
            var q = new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
            return (p - q).magnitude;
        }

        /// <summary>Bounding box half extents, used to push solid bodies out.</summary>
        internal Vector2 extents => circleRadius >= 0 ? new Vector2(circleRadius, circleRadius) : halfSize;

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.isAsset;

        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in Physics2D.LiveColliders())
            {
                if (n >= results.Length) break;
                if (c == this || !Overlaps(c)) continue;
                if (contactFilter.useLayerMask && (contactFilter.layerMask.value & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !contactFilter.useTriggers) continue;
                results[n++] = c;
            }
            return n;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float circleRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 halfSize
        {
            get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x) / 2, size.y * Math.Abs(s.y) / 2); }
        }
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public bool useTriggers;
        public LayerMask layerMask;
        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static List<Collider2D> LiveColliders()
            => EngineLoop.LiveObjects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        /// <summary>The nearest hit on the mask's layers along the ray, triggers included.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = RayEntry(c, origin, dir);
                if (t >= 0 && t <= distance && t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { collider = c };
                }
            }
            return best;
        }

        static float RayEntry(Collider2D c, Vector2 o, Vector2 d)
        {
            if (c.OverlapPoint(o)) return 0;
            var center = c.center;
            if (c.circleRadius >= 0)
            {
                var m = o - center;
                float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - c.circleRadius * c.circleRadius;
                float disc = b * b - cc;
                if (disc < 0) return -1;
                float t = -b - (float)Math.Sqrt(disc);
                return t >= 0 ? t : -1;
            }
            var h = c.halfSize;
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
                float lo = (axis == 0 ? center.x - h.x : center.y - h.y), hi = (axis == 0 ? center.x + h.x : center.y + h.y);
                if (Math.Abs(da) < 1e-8f) { if (oa < lo || oa > hi) return -1; continue; }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmax >= tmin && tmin >= 0 ? tmin : -1;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = LiveColliders();
            var rbOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            // Only Dynamic bodies are stepped, so a Kinematic body here never moves by its
            // velocity, unlike Unity, which moves kinematic bodies by their velocity each step.
            var bodies = EngineLoop.LiveObjects.SelectMany(o => o.components.OfType<Rigidbody2D>())
                .Where(b => !b.destroyed && b.gameObject.activeInHierarchy && b.bodyType == RigidbodyType2D.Dynamic).ToList();

            foreach (var b in bodies)
            {
                b.velocity += gravity * (b.gravityScale * dt);
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) b.velocity.x = 0;
                if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) b.velocity.y = 0;
                b.transform.position += (Vector3)(b.velocity * dt);
                if ((b.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && b.angularVelocity != 0)
                    b.transform.Rotate(new Vector3(0, 0, b.angularVelocity * dt));

                foreach (var own in colliders.Where(c => !c.isTrigger && rbOf[c] == b))
                    foreach (var solid in colliders)
                    {
                        var rb = rbOf[solid];
                        // A solid body is pushed out only from solids with no body or a
                        // non-Dynamic one, so two Dynamic bodies pass through each other here,
                        // unlike Unity, where they collide. The push goes along the axis of
                        // smaller overlap: extents (1, 1) and (1, 1) with centres 1.5 apart in x
                        // and 0.2 in y give px 0.5 and py 1.8, so the body moves 0.5 along x.
                        if (solid.isTrigger || (rb != null && rb.bodyType == RigidbodyType2D.Dynamic) || !own.Overlaps(solid)) continue;
                        Vector2 d = own.center - solid.center;
                        float px = own.extents.x + solid.extents.x - Math.Abs(d.x);
                        float py = own.extents.y + solid.extents.y - Math.Abs(d.y);
                        if (px <= 0 || py <= 0) continue;
                        if (px < py)
                        {
                            b.transform.position += new Vector3(d.x < 0 ? -px : px, 0, 0);
                            b.velocity.x = 0;
                        }
                        else
                        {
                            b.transform.position += new Vector3(0, d.y < 0 ? -py : py, 0);
                            b.velocity.y = 0;
                        }
                    }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var c = colliders[j];
                    var ra = rbOf[a];
                    var rc = rbOf[c];
                    if (!(a.isTrigger || c.isTrigger) || (ra == null && rc == null)) continue;
                    if (ra != null && ra == rc) continue;
                    if (a.Overlaps(c)) now.Add((a, c));
                }

            foreach (var pair in now) Notify(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.ToArray())
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Notify(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        internal static void Clear() => touching.Clear();

        static void Notify((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a.Live && pair.b.Live) Send(pair.a, pair.b, message);
            if (pair.a.Live && pair.b.Live) Send(pair.b, pair.a, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed && m.enabled) EngineLoop.Send(m, message, other);
        }
    }
}
