// Stand-in for the Unity engine: Collider, SphereCollider, BoxCollider (axis aligned, scaled by the
// transform, rotation ignored) and Rigidbody (no gravity).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Collider() { Physics.colliders.Add(this); }

        /// <summary>
        /// Only the collider's own object is searched; Unity's attachedRigidbody also finds a
        /// Rigidbody on a parent.
        /// </summary>
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }

        internal Vector3 WorldCenter(Vector3 center) { return transform.position + Vector3.Scale(center, transform.lossyScale); }

        internal virtual Shape World() { return new Shape(); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale;
            return new Shape { collider = this, centre = WorldCenter(center), radius = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape World()
        {
            Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return new Shape { collider = this, box = true, centre = WorldCenter(center), extents = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z)) };
        }
    }

    // A collider's volume in world space: a sphere, or an axis-aligned box.
    internal struct Shape
    {
        public Collider collider;
        public bool box;
        public Vector3 centre, extents;
        public float radius;

        // Closest point of the volume to p (p itself when inside).
        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = centre, e = extents, d = p - c;
            if (!box) return d.sqrMagnitude <= radius * radius ? p : c + d.normalized * radius;
            return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
        }

        // Outward normal of the surface nearest to p (the box face it lies beyond or closest to).
        public Vector3 NormalAt(Vector3 p)
        {
            Vector3 d = p - centre;
            if (!box) return d.sqrMagnitude > 1E-12f ? d.normalized : Vector3.up;
            float gx = Math.Abs(d.x) - extents.x, gy = Math.Abs(d.y) - extents.y, gz = Math.Abs(d.z) - extents.z;
            if (gx >= gy && gx >= gz) return new Vector3(d.x < 0f ? -1f : 1f, 0f, 0f);
            if (gy >= gz) return new Vector3(0f, d.y < 0f ? -1f : 1f, 0f);
            return new Vector3(0f, 0f, d.z < 0f ? -1f : 1f);
        }

        // Where a ray enters and leaves the volume grown by r (for boxes the grown corners are square).
        public bool Enter(Vector3 origin, Vector3 direction, float r, out float enter, out float exit)
        {
            Vector3 m = origin - centre;
            enter = float.MinValue;
            exit = float.MaxValue;
            if (!box)
            {
                float b = Vector3.Dot(m, direction), disc = b * b - m.sqrMagnitude + (radius + r) * (radius + r);
                if (disc < 0f) return false;
                float root = (float)Math.Sqrt(disc);
                enter = -b - root;
                exit = -b + root;
                return true;
            }
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? m.x : i == 1 ? m.y : m.z;
                float d = i == 0 ? direction.x : i == 1 ? direction.y : direction.z;
                float e = (i == 0 ? extents.x : i == 1 ? extents.y : extents.z) + r;
                if (Math.Abs(d) < 1E-8f)
                {
                    if (Math.Abs(o) > e) return false;
                    continue;
                }
                float t0 = (-e - o) / d, t1 = (e - o) / d;
                enter = Math.Max(enter, Math.Min(t0, t1));
                exit = Math.Min(exit, Math.Max(t0, t1));
            }
            return enter <= exit;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;

        public Rigidbody() { Physics.bodies.Add(this); }

        public Vector3 position
        {
            get { return transform.position; }
            // Moves the transform at once; Unity's Rigidbody.position setter updates the transform
            // only after the next physics step.
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            // Likewise the rotation reaches the transform immediately.
            set { transform.rotation = value; }
        }
    }
}
