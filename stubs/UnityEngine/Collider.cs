// Stand-in for the Unity engine's colliders: Collider and BoxCollider (size, center, isTrigger) as boxes in world
// space; Physics.Step sends OnTriggerEnter when a collider's box moves into a trigger box.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        /// <summary>
        /// The box is axis-aligned: the transform's rotation is ignored, unlike Unity, where a box
        /// collider turns with its object.
        /// </summary>
        internal override bool Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale, p = transform.position;
            Vector3 c = new Vector3(p.x + center.x * s.x, p.y + center.y * s.y, p.z + center.z * s.z);
            Vector3 h = new Vector3(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2, System.Math.Abs(size.z * s.z) / 2);
            min = new Vector3(c.x - h.x, c.y - h.y, c.z - h.z);
            max = new Vector3(c.x + h.x, c.y + h.y, c.z + h.z);
            return true;
        }
    }

    internal static class Physics
    {
        static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>
        /// Sends only OnTriggerEnter and needs no Rigidbody; Unity also sends OnTriggerStay and
        /// OnTriggerExit, and only when one of the pair has a Rigidbody.
        /// </summary>
        internal static void Step()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in Engine.AllActive())
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled) all.Add(c);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger) continue;
                Vector3 a0, a1, b0, b1;
                if (!trigger.Box(out a0, out a1)) continue;
                foreach (Collider other in all)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject || !other.Box(out b0, out b1)) continue;
                    if (a0.x > b1.x || b0.x > a1.x || a0.y > b1.y || b0.y > a1.y || a0.z > b1.z || b0.z > a1.z) continue;
                    if (other.isTrigger && now.Contains((other, trigger))) continue;
                    now.Add((trigger, other));
                    if (s_touching.Contains((trigger, other))) continue;
                    Send(trigger, other);
                    if (Live(other) && Live(trigger)) Send(other, trigger);
                }
            }
            s_touching.Clear();
            s_touching.UnionWith(now);
        }

        static void Send(Collider to, Collider other)
        {
            foreach (MonoBehaviour mb in to.gameObject.GetComponents<MonoBehaviour>())
            {
                if (!mb.m_live) continue;
                System.Reflection.MethodInfo m = Messages.Find(mb.GetType(), "OnTriggerEnter");
                if (m != null) Messages.Call(mb, m, new object[] { other });
            }
        }

        internal static void Clear() { s_touching.Clear(); }
    }
}
