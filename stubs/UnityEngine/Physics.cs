// Stand-in for the Unity engine: Physics (plain sphere motion, contacts, ray and sphere casts),
// Ray, RaycastHit, LayerMask, Collision and ContactPoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction.normalized, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction.normalized, radius, out hitInfo, maxDistance, layerMask);
        }

        static bool Live(Component c) { return c != null && c.gameObject.IsLive; }

        // Nearest collider met by a sphere of the radius (0 for a ray) swept from origin; colliders
        // already overlapping the start are not hit.
        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider col in colliders)
            {
                if (!Live(col) || !col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
                Shape shape = col.World();
                float t, exit;
                if (!shape.Enter(origin, direction, radius, out t, out exit) || t < 0f || t > maxDistance) continue;
                Vector3 centre = origin + direction * t, surface = shape.ClosestPoint(centre);
                float gap = (centre - surface).magnitude - radius;
                for (int i = 0; i < 64 && gap > 1E-4f && t <= exit; i++)
                {
                    t += gap;
                    centre = origin + direction * t;
                    surface = shape.ClosestPoint(centre);
                    gap = (centre - surface).magnitude - radius;
                }
                if (gap > 1E-3f || t > maxDistance || (found && t >= hitInfo.distance)) continue;
                Vector3 normal = radius > 0f && (centre - surface).sqrMagnitude > 1E-8f ? (centre - surface).normalized : shape.NormalAt(surface);
                hitInfo = new RaycastHit { point = surface, normal = normal, distance = t, collider = col };
                found = true;
            }
            return found;
        }

        /// <summary>
        /// The layer matrix is fixed here: the only objects that pass through each other are two on
        /// the unit layer, whereas Unity reads the matrix from the project's physics settings and
        /// Physics.IgnoreLayerCollision.
        /// </summary>
        internal static bool LayersCollide(int a, int b)
        {
            int unit = LayerMask.NameToLayer("unit");
            return !(a == unit && b == unit);
        }

        // One fixed step: moves non-kinematic bodies that carry a sphere (in sub-steps of half a
        // radius), pushes them out of what they overlap, reflects their velocity, then reports each
        // new contact to both objects.
        internal static void Simulate(float dt)
        {
            colliders.RemoveAll(c => c == null);
            bodies.RemoveAll(b => b == null);
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(GameObject, Collision)>();
            foreach (Rigidbody body in bodies.ToArray())
            {
                if (!Live(body) || body.isKinematic) continue;
                SphereCollider sphere = body.GetComponent<SphereCollider>();
                if (sphere == null || !sphere.enabled) continue;
                GameObject self = body.gameObject;
                var others = new List<Shape>();
                foreach (Collider other in colliders)
                {
                    if (Live(other) && other.enabled && !other.isTrigger && other.gameObject != self
                        && LayersCollide(self.layer, other.gameObject.layer)) others.Add(other.World());
                }
                Shape me = sphere.World();
                Vector3 start = me.centre, velocity = body.velocity;
                float radius = me.radius;
                int steps = Math.Max(1, (int)Math.Ceiling(velocity.magnitude * dt / Math.Max(radius * 0.5f, 1E-3f)));
                for (int s = 0; s < steps; s++)
                {
                    // Bodies move in a straight line at their stored velocity; no gravity, drag or
                    // added force acts on them, unlike Unity's Rigidbody.
                    me.centre += velocity * (dt / steps);
                    foreach (Shape other in others)
                    {
                        Vector3 c = me.centre, p = other.ClosestPoint(c), n;
                        float dist = (c - p).magnitude, depth;
                        if (dist > 1E-5f)
                        {
                            if (dist >= radius) continue;
                            n = (c - p) / dist;
                            depth = radius - dist;
                        }
                        else
                        {
                            n = other.NormalAt(c);
                            p = other.ClosestPoint(c + n * 1E6f);
                            p = c + n * Vector3.Dot(p - c, n);
                            depth = radius + Vector3.Dot(p - c, n);
                        }
                        me.centre += n * depth;
                        Rigidbody otherBody = other.collider.attachedRigidbody;
                        Vector3 relative = velocity - (otherBody != null ? otherBody.velocity : Vector3.zero);
                        // The velocity is mirrored whole, with no loss, no friction and no push
                        // given to the other body, whatever their mass or physics material, all of
                        // which Unity's solver takes into account.
                        if (Vector3.Dot(relative, n) < 0f) velocity = Vector3.Reflect(velocity, n);
                        var key = (sphere as Collider, other.collider);
                        if (!now.Add(key) || touching.Contains(key) || touching.Contains((other.collider, sphere))) continue;
                        events.Add((self, new Collision(other.collider, otherBody, p, n, -relative)));
                        events.Add((other.collider.gameObject, new Collision(sphere, body, p, -n, relative)));
                    }
                }
                body.position += me.centre - start;
                body.velocity = velocity;
            }
            touching = now;
            foreach (var e in events)
            {
                // OnCollisionEnter is the one message sent; OnCollisionStay, OnCollisionExit and
                // trigger messages, which Unity raises, never come from this stub.
                if (e.Item1 != null) e.Item1.SendMessage("OnCollisionEnter", e.Item2, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Unity returns the attached Rigidbody's transform when there is one; this stub gives the
        /// collider's own transform.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 point, Vector3 normal, Vector3 relative)
        {
            collider = other;
            rigidbody = otherBody;
            contacts = new[] { new ContactPoint { point = point, normal = normal } };
            relativeVelocity = relative;
        }

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this table rather than read from the project's tag and layer
        /// settings as in Unity.
        /// </summary>
        static readonly string[] names = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "unit", "enemy", "wall", "ground_touch", "level", "ground" };

        public int value;

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }
}
