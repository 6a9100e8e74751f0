// Stand-in for the Unity engine's GameObject: components, SetActive with OnEnable/OnDisable down the hierarchy,
// activeInHierarchy, tag, layer, Find by name or path, find by tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_template;   // part of a prefab held by Resources: never in the scene, never awoken
        internal bool m_keep;       // DontDestroyOnLoad
        internal bool m_registered;
        Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_template = Engine.s_buildingTemplate;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf || m_template) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        // Adds the components a [RequireComponent] names first, as Unity does.
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        // Active objects first, depth first (an inactive object's part of a prefab template is searched too).
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && !m_template) return default(T);
            T c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.m_template) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children.ToArray())
                Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                // Scripts on an inactive object still receive the message here; Unity sends no
                // messages to inactive objects.
                if (mb == null || mb.m_destroyed) continue;
                MethodInfo m = Messages.Find(mb.GetType(), methodName);
                if (m == null) continue;
                found = true;
                ParameterInfo[] ps = m.GetParameters();
                Messages.Call(mb, m, ps.Length == 0 ? null : new object[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.Roots)
            {
                if (!root.activeInHierarchy) continue;
                if (parts.Length > 1 || rooted)
                {
                    if (root.name != parts[0]) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    GameObject go = FindByName(root, name);
                    if (go != null) return go;
                }
            }
            if (!rooted && parts.Length > 1)
                foreach (GameObject go in Engine.AllActive())
                {
                    Transform t = go.transform.Find(name);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }

        static GameObject FindByName(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                GameObject found = FindByName(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing here; Unity throws for a tag missing from
        /// its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.AllActive())
                if (go.tag == tag) return go;
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
