// Stand-in for the Unity engine, written for this project: not Unity's code.
// Physics without gravity or collision response: bodies move by their velocity; overlaps send
// trigger and collision messages; rays, lines, boxes and spheres are tested against collider bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        bool kinematic;
        public Vector3 velocity;
        internal Vector3 gathered; // the forces added since the last physics step, as a change of velocity
        public float mass = 1f;
        public bool isKinematic
        {
            get => kinematic;
            set { kinematic = value; if (value) velocity = Vector3.zero; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (kinematic) return;
            switch (mode)
            {
                case ForceMode.Force: gathered += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: gathered += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: gathered += force / mass; break;
                default: gathered += force; break;
            }
        }

        /// <summary>The centre of the body's solid colliders, or its position when it has none.</summary>
        internal Vector3 worldCenterOfMass
        {
            get
            {
                var own = Physics.SolidsOf(this);
                if (own.Count == 0) return transform.position;
                Vector3 min = own[0].bounds.min, max = own[0].bounds.max;
                foreach (var c in own) { min = Vector3.Min(min, c.bounds.min); max = Vector3.Max(max, c.bounds.max); }
                return (min + max) / 2;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            // It acts at the point of the colliders closest to the explosion; from the centre of mass if that is inside.
            Vector3 at = Physics.SolidsOf(this).Select(c => c.ClosestPoint(explosionPosition))
                .OrderBy(p => Vector3.Distance(p, explosionPosition)).DefaultIfEmpty(worldCenterOfMass).First();
            float dist = Vector3.Distance(at, explosionPosition);
            Vector3 d = (dist < 1e-5f ? worldCenterOfMass : at) - explosionPosition;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = (d.normalized + Vector3.up * upwardsModifier).normalized;
            if (dir == Vector3.zero) dir = Vector3.up;
            AddForce(dir * explosionForce * falloff, mode);
        }

        /// <summary>
        /// This sets the transform at once, whereas Unity's MovePosition moves the body during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    public class Collider : Component
    {
        static int nextId;
        internal readonly int id = ++nextId;
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual bool IsSphere => false;
        internal virtual float LocalRadius => 0;
        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return LocalRadius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal virtual Vector3 LocalExtents => Vector3.zero;

        public Bounds bounds
        {
            get
            {
                if (IsSphere) return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2);
                Vector3 e = Vector3.Scale(LocalExtents, Abs(transform.lossyScale));
                Quaternion r = transform.rotation;
                Vector3 ax = Abs(r * new Vector3(e.x, 0, 0)), ay = Abs(r * new Vector3(0, e.y, 0)), az = Abs(r * new Vector3(0, 0, e.z));
                return new Bounds(WorldCenter, (ax + ay + az + Vector3.one * WorldRadius) * 2);
            }
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        /// <summary>
        /// Boxes and capsules use their world-aligned bounds here, so for a rotated box or any
        /// capsule the point can lie off the real shape; Unity returns a point on the collider's
        /// actual shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            if (!IsSphere) return bounds.ClosestPoint(position);
            Vector3 d = position - WorldCenter;
            return d.magnitude <= WorldRadius ? position : WorldCenter + d.normalized * WorldRadius;
        }

        internal bool Usable => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalExtents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool IsSphere => true;
        internal override float LocalRadius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        public int direction = 1;
        internal override Vector3 LocalExtents
        {
            get
            {
                float h = Math.Max(height / 2 - radius, 0); // the axis; the radius goes round it in the bounds
                return direction == 0 ? new Vector3(h, 0, 0) : direction == 2 ? new Vector3(0, 0, h) : new Vector3(0, h, 0);
            }
        }
        internal override float LocalRadius => radius;
    }

    /// <summary>
    /// This carries only the other collider, with none of the contact points or relative velocity
    /// that Unity's Collision provides.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        internal static readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        // Queries see enabled, solid colliders of active objects.
        static IEnumerable<Collider> Queryable(int layerMask) =>
            Engine.Live<Collider>().Where(c => c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0);

        static bool SphereHitsCollider(Vector3 c, float r, Collider col) =>
            col.IsSphere ? Vector3.Distance(c, col.WorldCenter) <= r + col.WorldRadius : SphereHitsBox(c, r, col.bounds);
        static bool SphereHitsBox(Vector3 c, float r, Bounds b) => Vector3.Distance(b.ClosestPoint(c), c) <= r;

        // Distance along the ray to where it enters the collider, or null; a ray starting inside misses.
        static float? RayDistance(Vector3 o, Vector3 d, Collider col, Vector3 grow)
        {
            if (col.IsSphere)
            {
                float r = col.WorldRadius + grow.x;
                Vector3 m = o - col.WorldCenter;
                float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - r * r;
                if (c <= 0) return null;
                float disc = b * b - c;
                if (disc < 0 || b > 0) return null;
                return -b - (float)Math.Sqrt(disc);
            }
            Bounds bb = col.bounds;
            Vector3 min = bb.min - grow, max = bb.max + grow;
            if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) return null;
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return null; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }

        static bool Cast(Vector3 origin, Vector3 direction, Vector3 grow, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var col in Queryable(layerMask))
            {
                var t = RayDistance(origin, d, col, grow);
                if (t.HasValue && t.Value <= maxDistance && t.Value < best)
                {
                    best = t.Value;
                    hit = new RaycastHit { collider = col, distance = t.Value, point = origin + d * t.Value };
                }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Cast(ray.origin, ray.direction, Vector3.zero, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray.origin, ray.direction, Vector3.zero, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, direction, Vector3.zero, out _, maxDistance, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            Cast(start, end - start, Vector3.zero, out _, Vector3.Distance(start, end), layerMask);
        /// <summary>
        /// The orientation is ignored: the cast is a ray against bounds grown by halfExtents, with
        /// spheres grown by its x only. Unity sweeps an oriented box.
        /// </summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask) =>
            Cast(center, direction, halfExtents, out _, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Queryable(layerMask).Any(c => SphereHitsCollider(position, radius, c));
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Queryable(layerMask).Where(c => SphereHitsCollider(position, radius, c)).ToArray();

        // ---------------- the physics step ----------------

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Live<Rigidbody>().ToList())
            {
                if (!rb.isKinematic) rb.velocity += rb.gathered;
                rb.gathered = Vector3.zero;
                if (!rb.isKinematic && rb.velocity != Vector3.zero) rb.transform.position += rb.velocity * dt;
            }

            var cols = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            var shapes = cols.Select(c => (body: c.attachedRigidbody, sphere: c.IsSphere, center: c.IsSphere ? c.WorldCenter : c.bounds.center,
                radius: c.IsSphere ? c.WorldRadius : 0f, box: c.bounds)).ToArray();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    var (ra, sa, ca, rada, ba) = shapes[i];
                    var (rb, sb, cb, radb, bb) = shapes[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    bool overlap = sa && sb ? Vector3.Distance(ca, cb) <= rada + radb
                        : sa ? SphereHitsBox(ca, rada, bb) : sb ? SphereHitsBox(cb, radb, ba)
                        : Math.Abs(ba.center.x - bb.center.x) <= ba.extents.x + bb.extents.x
                          && Math.Abs(ba.center.y - bb.center.y) <= ba.extents.y + bb.extents.y
                          && Math.Abs(ba.center.z - bb.center.z) <= ba.extents.z + bb.extents.z;
                    if (!overlap || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    now[a.id < b.id ? (a, b) : (b, a)] = trigger;
                }

            // Solid pairs only ever get OnCollisionEnter here; Unity also sends OnCollisionStay
            // and OnCollisionExit.
            foreach (var pair in now)
            {
                bool was = touching.ContainsKey(pair.Key);
                if (pair.Value) Notify(pair.Key, was ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!was) Notify(pair.Key, "OnCollisionEnter");
            }
            foreach (var pair in touching)
                if (!now.ContainsKey(pair.Key) && pair.Value && pair.Key.Item1.Usable && pair.Key.Item2.Usable)
                    Notify(pair.Key, "OnTriggerExit");
            touching.Clear();
            foreach (var pair in now) touching[pair.Key] = pair.Value;

            ParticleSystem.CollideAll(cols);
        }

        internal static List<Collider> SolidsOf(Rigidbody rb) =>
            rb.GetComponentsInChildren<Collider>().Where(c => c.Usable && !c.isTrigger && c.attachedRigidbody == rb).ToList();

        // The trigger side of a pair hears first.
        static void Notify((Collider a, Collider b) pair, string message)
        {
            if (pair.b.isTrigger && !pair.a.isTrigger) pair = (pair.b, pair.a);
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (!self.Usable || !other.Usable) return;
            object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
            Engine.SendToObject(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendToObject(rb.gameObject, message, arg);
        }

        internal static bool InReach(Vector3 center, float radius, Collider c) => SphereHitsCollider(center, radius, c);
    }
}
