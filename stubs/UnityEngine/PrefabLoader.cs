// Stand-in for the Unity engine's prefab assets: builds the inactive template GameObject hierarchy from a
// "<name>.prefab.json" file (README, "Stand-ins"): objects with name, active, tag, layer, positions,
// components and children; component fields set by reflection from JSON values, "#path" references from the
// prefab's root and "@Prefabs/..." resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        internal static GameObject Load(string json, string path, Action<GameObject> built)
        {
            List<(Component, JObject)> fill = new List<(Component, JObject)>();
            GameObject root;
            bool was = Engine.s_buildingTemplate;
            Engine.s_buildingTemplate = true;
            try { root = Build(JObject.Parse(json), null, fill, path); }
            finally { Engine.s_buildingTemplate = was; }
            built(root);    // kept before its fields are set, so prefabs that name each other load once
            foreach ((Component c, JObject o) in fill)
                foreach (JProperty p in o.Properties())
                    if (p.Name != "type") Set(c, p.Name, p.Value, root, path);
            return root;
        }

        static GameObject Build(JObject o, Transform parent, List<(Component, JObject)> fill, string path)
        {
            GameObject go = new GameObject((string)o["name"] ?? "GameObject");
            go.m_activeSelf = (bool?)o["active"] ?? true;
            go.tag = (string)o["tag"] ?? go.tag;
            go.layer = (int?)o["layer"] ?? 0;
            JToken pos = o["localPosition"] ?? o["position"];
            if (pos != null) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), null, null, path);
            if (o["localScale"] != null) go.transform.localScale = (Vector3)Convert(o["localScale"], typeof(Vector3), null, null, path);
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (o["components"] is JArray comps)
                foreach (JObject c in comps)
                {
                    Type t = FindType((string)c["type"]);
                    // Unity keeps a component whose script can't be found as a missing-script
                    // entry on the object. Here the entry is dropped, so the object ends up with
                    // one component fewer.
                    if (t == null)
                    {
                        Debug.LogWarning(path + ": unknown component type '" + (string)c["type"] + "'");
                        continue;
                    }
                    // One a [RequireComponent] already added is taken for its own entry.
                    Component comp = go.m_components.Find(x => x.GetType() == t && !fill.Exists(f => f.Item1 == x)) ?? go.AddComponent(t);
                    fill.Add((comp, c));
                }
            if (o["children"] is JArray children)
                foreach (JObject child in children) Build(child, go.transform, fill, path);
            return go;
        }

        internal static Type FindType(string name)
        {
            Type t;
            if (name == null) return null;
            if (s_types.TryGetValue(name, out t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
            if (t != null) s_types[name] = t;
            return t;
        }

        // Sets the field or settable property named like the JSON key (also with an "m_" or "m" prefix or a "Name" suffix).
        static void Set(object target, string key, JToken value, GameObject root, string path)
        {
            Type type = target.GetType();
            // Unity fills only public or [SerializeField] fields whose names match exactly, and it
            // drops unknown keys silently. This loader also sets private fields and properties,
            // matches names ignoring case and with the listed prefixes or suffix, and logs a
            // warning when nothing matches.
            foreach (string name in new[] { key, "m_" + key, "m" + key, key + "Name" })
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                    if (f != null && !f.IsInitOnly)
                    {
                        f.SetValue(target, Convert(value, f.FieldType, root, value.Parent?.Parent as JObject, path));
                        return;
                    }
                    PropertyInfo p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                    if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0)
                    {
                        p.SetValue(target, Convert(value, p.PropertyType, root, value.Parent?.Parent as JObject, path));
                        return;
                    }
                }
            }
            Debug.LogWarning(path + ": " + type.Name + " has no member '" + key + "'");
        }

        static object Convert(JToken v, Type t, GameObject root, JObject owner, string path)
        {
            if (v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (v.Type == JTokenType.String && typeof(Object).IsAssignableFrom(t))
            {
                string s = (string)v;
                if (s.StartsWith("@")) return Resources.Load(s.Substring(1), t);
                if (s.StartsWith("#")) return Resolve(s, t, root, owner, path);
            }
            if (t.IsEnum)
                return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (int)v);
            if (t.IsArray && v is JArray arr && !IsVectorLike(t))
            {
                Array a = Array.CreateInstance(t.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++) a.SetValue(Convert(arr[i], t.GetElementType(), root, owner, path), i);
                return a;
            }
            if (v is JArray list && typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (JToken e in list) l.Add(Convert(e, t.GetGenericArguments()[0], root, owner, path));
                return l;
            }
            if (v is JArray nums && IsVectorLike(t))
            {
                ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == nums.Count);
                return ctor.Invoke(ctor.GetParameters().Select((p, i) => nums[i].ToObject(p.ParameterType)).ToArray());
            }
            if (v is JObject obj && !t.IsPrimitive && t != typeof(string))
            {
                object o = Activator.CreateInstance(t, true);
                foreach (JProperty p in obj.Properties()) Set(o, p.Name, p.Value, root, path);
                return o;
            }
            return v.ToObject(t);
        }

        static bool IsVectorLike(Type t) { return t.IsValueType && t.Namespace == "UnityEngine"; }

        // "#a/b" from the prefab's root ("#" alone is the root), as the GameObject, Transform or component asked for;
        // a MonoBehaviour beside a "method" key is the one that has that method.
        static object Resolve(string s, Type t, GameObject root, JObject owner, string path)
        {
            Transform tr = s == "#" ? root.transform : root.transform.Find(s.Substring(1));
            if (tr == null)
            {
                Debug.LogWarning(path + ": no object at '" + s + "'");
                return null;
            }
            if (t == typeof(GameObject)) return tr.gameObject;
            if (t == typeof(Transform)) return tr;
            string method = owner != null ? (string)owner["method"] : null;
            if (method != null)
                foreach (MonoBehaviour mb in tr.gameObject.GetComponents<MonoBehaviour>())
                    if (t.IsInstanceOfType(mb) && Messages.Find(mb.GetType(), method) != null) return mb;
            if (t == typeof(Object)) return tr.gameObject;
            Component c = tr.gameObject.GetComponent(t);
            if (c == null) Debug.LogWarning(path + ": no " + t.Name + " on '" + s + "'");
            return c;
        }
    }
}
