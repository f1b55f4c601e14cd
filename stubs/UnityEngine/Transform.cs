// Stand-in for the Unity engine: Transform and RectTransform (local position, rotation and scale
// composed with the parent's).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_Pos;
        internal Quaternion m_Rot = Quaternion.identity;
        internal Vector3 m_Scale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        bool HasParent { get { return !ReferenceEquals(m_Parent, null); } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        public Transform root { get { return HasParent ? m_Parent.root : this; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (HasParent) m_Parent.children.Remove(this);
            m_Parent = parent;
            if (HasParent) parent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_Scale = HasParent ? Divide(scale, parent.lossyScale) : scale;
            }
            EngineHost.ActiveChanged(gameObject, was);
        }

        internal void Detach()
        {
            if (HasParent) m_Parent.children.Remove(this);
            m_Parent = null;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        public Vector3 localPosition { get { return m_Pos; } set { m_Pos = value; } }
        public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }

        public Vector3 position
        {
            get { return HasParent ? m_Parent.TransformPoint(m_Pos) : m_Pos; }
            set { m_Pos = HasParent ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return HasParent ? m_Parent.rotation * m_Rot : m_Rot; }
            set { m_Rot = HasParent ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return HasParent ? Vector3.Scale(m_Parent.lossyScale, m_Scale) : m_Scale; } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 v = m_Rot * Vector3.Scale(m_Scale, position) + m_Pos;
            return HasParent ? m_Parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 v = HasParent ? m_Parent.InverseTransformPoint(position) : position;
            return Divide(Quaternion.Inverse(m_Rot) * (v - m_Pos), m_Scale);
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public int childCount { get { return children.Count; } }

        // Direct children by name; "a/b" walks down a path.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (ReferenceEquals(t, null)) return null;
            }
            return t;
        }
    }

    /// <summary>
    /// Only sizeDelta is kept; the anchors, pivot and layout that Unity's RectTransform uses to
    /// place the rect are absent here.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
