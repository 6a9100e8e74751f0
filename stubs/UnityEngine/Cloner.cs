// Stand-in for the Unity engine's Instantiate copy: clones a GameObject hierarchy with its components, copying their
// serialized fields (public or [SerializeField]; every field of a stand-in's class) and pointing references to
// objects inside the copied hierarchy at their copies; lists, arrays and plain serializable objects are copied too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                Object copy = (Object)CopyPlain(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject clone;
            bool wasTemplate = Engine.s_buildingTemplate;
            Engine.s_buildingTemplate = true;
            try { clone = CopyObject(source, map, pairs); }
            finally { Engine.s_buildingTemplate = wasTemplate; }
            clone.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            Engine.Adopt(clone);
            if (parent != null)
            {
                Vector3 world = source.transform.position;
                clone.transform.m_parent = parent;
                parent.m_children.Add(clone.transform);
                if (worldPositionStays) clone.transform.position = world;
            }
            Engine.Refresh(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CopyObject(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject to = new GameObject(from.name);
            to.m_activeSelf = from.m_activeSelf;
            to.tag = from.tag;
            to.layer = from.layer;
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localScale = from.transform.localScale;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = to;
                to.m_components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.transform.m_children)
            {
                GameObject childCopy = CopyObject(child.gameObject, map, pairs);
                childCopy.transform.m_parent = to.transform;
                to.transform.m_children.Add(childCopy.transform);
            }
            return to;
        }

        static readonly Assembly s_engine = typeof(Object).Assembly;

        // Unity copies serialized fields only; the stand-ins (this assembly) keep all their state in fields.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) return false;
            if (f.DeclaringType.Assembly == s_engine) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) || !(from is Component))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).m_enabled = b.m_enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            // Through the map, an object referenced from several fields is copied once and stays
            // shared in the copy. Unity's serializer, without SerializeReference, gives each field
            // its own copy of a plain class.
            if (map.TryGetValue(v, out mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object || t.IsPrimitive || t.IsEnum || v is string || v is Delegate || t.IsValueType) return v;
            if (v is Array)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map));
                return copy;
            }
            // Dictionaries are copied entry by entry here. Unity does not serialize Dictionary
            // fields, so in Unity a clone keeps only their initializer values.
            if (v is IDictionary && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            if (t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
            return CopyPlain(v, map);
        }

        // A plain serializable object (e.g. NGUI's EventDelegate): a new one with each field copied.
        static object CopyPlain(object v, Dictionary<object, object> map)
        {
            object copy = RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
