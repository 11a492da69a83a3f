// Plain stand-in for the game engine's physics: rigid bodies moved by their velocity with drag and
// force modes, axis-aligned collider boxes, trigger and collision messages, ray, sphere and box
// queries. No gravity and no contact response. Written from how this project's scripts call it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        /// <summary>
        /// Only stored: Step never applies gravity, while Unity accelerates a body that has
        /// useGravity set by Physics.gravity on every physics step.
        /// </summary>
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// Sets the transform at once; Unity moves the body to the new position during the next
        /// physics step instead.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            transform.position += velocity * dt;
            if (!freezeRotation && angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
            velocity *= Mathf.Max(0f, 1f - drag * dt);
            angularVelocity *= Mathf.Max(0f, 1f - angularDrag * dt);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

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

        internal virtual Vector3 LocalSize => Vector3.one;
        internal virtual Vector3 LocalCenter => Vector3.zero;

        // The collider's axis-aligned world box, from the transform's position and scale.
        internal void Box(out Vector3 min, out Vector3 max)
        {
            // The transform's rotation does not turn the box, unlike Unity, which tests the
            // collider's real, rotated shape.
            Vector3 s = transform.lossyScale;
            Vector3 half = Vector3.Scale(LocalSize, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))) * 0.5f;
            Vector3 c = transform.TransformPoint(LocalCenter);
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalSize => size;
        internal override Vector3 LocalCenter => center;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is tested as the cube around it, so points near the cube's corners count as
        /// overlaps and ray hits here, but not in Unity.
        /// </summary>
        internal override Vector3 LocalSize => Vector3.one * (radius * 2f);
        internal override Vector3 LocalCenter => center;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// The capsule always stands along Y and is tested as its bounding box, unlike Unity, which
        /// tests the real capsule along its chosen axis.
        /// </summary>
        internal override Vector3 LocalSize => new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f);
        internal override Vector3 LocalCenter => center;
    }

    /// <summary>
    /// With no size of its own it uses the base class's unit box at the object's origin, whatever
    /// sharedMesh holds, while Unity tests the mesh itself.
    /// </summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast", as the engine's default mask.
        const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static Collider[] Live() =>
            Scenes.FindComponents(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled).ToArray();

        static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) =>
            amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;

        static bool Contains(Vector3 min, Vector3 max, Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;

        // To the collider's object, and to its body's object where that is another one.
        static void Send(Collider to, string message, object arg)
        {
            var body = to.attachedRigidbody;
            foreach (var go in body == null || body.gameObject == to.gameObject ? new[] { to.gameObject } : new[] { to.gameObject, body.gameObject })
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.destroyed && b.awoken && go.activeInHierarchy) Runtime.Call(b, message, arg);
        }

        // One physics step: bodies move, then overlapping pairs get their trigger or collision messages.
        internal static void Step()
        {
            foreach (var rb in Scenes.FindComponents(typeof(Rigidbody), false).Cast<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
            var colliders = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rbody = b.attachedRigidbody;
                    if ((ra == null && rbody == null) || ra == rbody || a.gameObject == b.gameObject) continue;
                    a.Box(out var amin, out var amax);
                    b.Box(out var bmin, out var bmax);
                    if (Overlap(amin, amax, bmin, bmax)) now.Add((a, b));
                }
            foreach (var (a, b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                bool wasTouching = touching.Contains((a, b));
                if (trigger)
                {
                    string message = wasTouching ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(a, message, b);
                    if (!a.destroyed && !b.destroyed) Send(b, message, a);
                }
                else if (!wasTouching)
                {
                    Send(a, "OnCollisionEnter", Contact(a, b));
                    if (!a.destroyed && !b.destroyed) Send(b, "OnCollisionEnter", Contact(b, a));
                }
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (a.destroyed || b.destroyed || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // The collision as the receiving collider sees it: the other collider, the contact at the middle
        // of the overlap, the normal along the axis of least overlap pointing toward the receiver.
        static Collision Contact(Collider self, Collider other)
        {
            self.Box(out var smin, out var smax);
            other.Box(out var omin, out var omax);
            Vector3 lo = Vector3.Max(smin, omin), hi = Vector3.Min(smax, omax), depth = hi - lo;
            Vector3 dir = (smin + smax) * 0.5f - (omin + omax) * 0.5f;
            Vector3 normal = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(Mathf.Sign(dir.x), 0, 0)
                           : depth.y <= depth.z ? new Vector3(0, Mathf.Sign(dir.y), 0) : new Vector3(0, 0, Mathf.Sign(dir.z));
            Vector3 vs = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
            Vector3 vo = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
            return new Collision
            {
                collider = other,
                relativeVelocity = vs - vo,
                contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } }
            };
        }

        // Ray against a box (slab test): the entry distance, or -1 when it misses.
        static float Enter(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis], lo = min[axis], hi = max[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                float sign = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1f; }
                if (t1 > tmin)
                {
                    tmin = t1;
                    normal = Vector3.zero;
                    normal[axis] = sign;
                }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return -1f;
            }
            return tmin >= 0f ? tmin : -1f;
        }

        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out var min, out var max);
                // Growing the box by the radius on each axis casts a cube rather than a sphere, so
                // hits near box edges and corners come sooner than Unity's SphereCast reports
                // them.
                min -= Vector3.one * radius;
                max += Vector3.one * radius;
                if (Contains(min, max, origin)) continue;
                float t = Enter(origin, dir, min, max, out var normal);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hit = new RaycastHit { collider = c, distance = t, normal = normal, point = origin + dir * t - normal * radius };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        /// <summary>
        /// orientation is ignored: the query box stays axis-aligned, while Unity turns it by this
        /// rotation.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Box(out var min, out var max);
                if (Overlap(center - halfExtents, center + halfExtents, min, max)) return true;
            }
            return false;
        }
    }
}
