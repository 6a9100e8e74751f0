// Stand-in for the Unity engine's Transform: parent and children, Find by path, local and world position and scale.
// World position = parent's world position + parent's world scale * local position (rotation is not modelled).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 world = position;
            Vector3 scale = lossyScale;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            Engine.Reparented(gameObject, p);
            if (worldPositionStays)
            {
                position = world;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        /// <summary>
        /// Per-axis product of the local scales up the parent chain; Unity's lossyScale also folds
        /// in rotation, which is absent here.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                if (m_parent == null) return localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return localPosition;
                Vector3 p = m_parent.position, s = m_parent.lossyScale;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 p = m_parent.position, s = m_parent.lossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        // Moves in world units along the (unrotated) axes.
        public void Translate(float x, float y, float z)
        {
            Vector3 p = position;
            position = new Vector3(p.x + x, p.y + y, p.z + z);
        }
    }
}
