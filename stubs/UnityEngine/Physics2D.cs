// Stands in for Unity's 2D physics, plainest form: bodies move by their velocity each FixedUpdate; colliders are
// axis-aligned bounds; when two colliders start to overlap and one has a Rigidbody2D, OnCollisionEnter2D or
// OnTriggerEnter2D (and the Exit messages) go to both objects. No collision response. Also Physics (3D) raycasts
// against the colliders' boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }
    public enum CollisionDetectionMode2D { None = 0, Discrete = 0, Continuous = 1 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        /// <summary>
        /// Stored but never read: Step adds no gravity, whereas Unity pulls dynamic bodies by
        /// Physics2D.gravity times this scale.
        /// </summary>
        public float gravityScale { get; set; } = 1;
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            float m = mass <= 0 ? 1 : mass;
            velocity += mode == ForceMode2D.Impulse ? force / m : force / m * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => go == null ? null : go.GetComponentInParent<Rigidbody2D>(true);
        internal virtual Vector2 LocalSize => Vector2.zero;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale; var p = transform.position;
                var c = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z);
                var sz = LocalSize;
                return new Bounds(c, new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), 0));
            }
        }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }
    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The circle is tested as its bounding square, so its corners touch other colliders before
        /// Unity's round shape would.
        /// </summary>
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }
    public sealed class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        internal override Vector2 LocalSize => size;
    }
    public sealed class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// The points stay this fixed unit square, with no points or paths to set as Unity's
        /// PolygonCollider2D has.
        /// </summary>
        Vector2[] pts = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 LocalSize
        {
            get
            {
                if (pts.Length == 0) return Vector2.zero;
                Vector2 mn = pts[0], mx = pts[0];
                foreach (var p in pts) { mn = Vector2.Min(mn, p); mx = Vector2.Max(mx, p); }
                return mx - mn;   // centred on offset: the points' own centre is ignored
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public float separation { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }        // the other object's collider
        public Collider2D otherCollider { get; internal set; }   // this object's collider
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            var x = a.bounds; var y = b.bounds;
            return x.min.x < y.max.x && x.max.x > y.min.x && x.min.y < y.max.y && x.max.y > y.min.y;
        }

        // Called by Player.Step after FixedUpdate.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime * Time.timeScale;
            var cols = new List<Collider2D>();
            foreach (var c in Player.AllComponents(false))
            {
                if (c is Rigidbody2D rb && rb.simulated && rb.bodyType != RigidbodyType2D.Static && !rb.destroyed)
                {
                    var v = rb.velocity;
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                    if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                    if (rb.drag > 0) v *= Math.Max(0, 1 - rb.drag * dt);
                    rb.velocity = v;
                    if (v.x != 0 || v.y != 0) rb.transform.position += new Vector3(v.x * dt, v.y * dt, 0);
                }
                else if (c is Collider2D col && col.enabledValue && !col.destroyed) cols.Add(col);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
                    // Pairs are tested whatever their body types, so a kinematic body touching a
                    // static collider gets OnCollisionEnter2D here, while Unity sends collision
                    // messages for that pair only when full kinematic contacts are on.
                    if (ra == null && rb == null || ReferenceEquals(ra, rb)) continue;
                    if (ra != null && !ra.simulated || rb != null && !rb.simulated) continue;
                    if (Overlaps(a, b)) now.Add((a, b));
                }
            foreach (var p in now) if (!touching.Contains(p)) Send(p.Item1, p.Item2, true);
            foreach (var p in touching)
                if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Send(p.Item1, p.Item2, false);
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send(Collider2D a, Collider2D b, bool enter)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string m = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            Deliver(a, b, m, trigger);
            Deliver(b, a, m, trigger);
        }
        static void Deliver(Collider2D self, Collider2D other, string m, bool trigger)
        {
            if (self.destroyed || self.go == null || !self.go.isRunning) return;
            object arg;
            if (trigger) arg = other;
            else
            {
                Vector2 d = self.bounds.center - other.bounds.center;
                var ob = other.bounds; var sb = self.bounds;
                float px = Math.Min(sb.max.x, ob.max.x) - Math.Max(sb.min.x, ob.min.x), py = Math.Min(sb.max.y, ob.max.y) - Math.Max(sb.min.y, ob.min.y);
                Vector2 n = px < py ? new Vector2(d.x >= 0 ? 1 : -1, 0) : new Vector2(0, d.y >= 0 ? 1 : -1);
                var ra = self.attachedRigidbody; var rb = other.attachedRigidbody;
                // One contact at the midpoint of the two box centres, with an axis-aligned normal,
                // stands for the real contact points Unity reports.
                var point = (Vector2)(sb.center + ob.center) * 0.5f;
                arg = new Collision2D
                {
                    collider = other, otherCollider = self, rigidbody = rb, otherRigidbody = ra,
                    relativeVelocity = (rb != null ? rb.velocity : Vector2.zero) - (ra != null ? ra.velocity : Vector2.zero),
                    contacts = new[] { new ContactPoint2D { point = point, normal = n, collider = other, otherCollider = self, rigidbody = rb, separation = -Math.Min(px, py) } },
                };
            }
            var targets = new List<GameObject> { self.go };
            var body = self.attachedRigidbody;
            if (body != null && !ReferenceEquals(body.go, self.go)) targets.Add(body.go);
            foreach (var g in targets)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Player.Call(mb, m, arg);
        }
    }

    // 3D physics: only the raycast call.
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; }
    public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }
    public class CapsuleCollider : Collider { public float radius { get; set; } = 0.5f; public float height { get; set; } = 2; }
    public static class Physics
    {
        // The ray goes along +z (the stand-in camera's view): it hits the nearest enabled, active collider whose
        // box (size or radius, scaled, around its position) holds the ray's x and y, on a layer of the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                var p = c.transform.position; var s = c.transform.lossyScale;
                // Spheres and capsules are tested as boxes, and any other collider type as a unit
                // box, where Unity tests the true shape.
                var half = c is BoxCollider b ? b.size / 2 : c is SphereCollider sp ? Vector3.one * sp.radius : c is CapsuleCollider cc ? new Vector3(cc.radius, cc.height / 2, cc.radius) : Vector3.one / 2;
                if (!c.enabled || (layerMask & (1 << (c.gameObject.layer & 31))) == 0 || Mathf.Abs(ray.origin.x - p.x) > half.x * Mathf.Abs(s.x) || Mathf.Abs(ray.origin.y - p.y) > half.y * Mathf.Abs(s.y)) continue;
                float d = p.z - ray.origin.z;
                if (d >= 0 && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance)) hitInfo = new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, p.z), distance = d };
            }
            return hitInfo.collider != null;
        }
    }
}
