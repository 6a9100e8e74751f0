// Stand-in for the Unity engine's JsonUtility: JSON with Unity's field rules (public or [SerializeField] fields, no properties,
// nested [Serializable] types, arrays and lists; null strings, arrays and nested objects written as empty values), built on Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            return JsonConvert.SerializeObject(obj, Formatting.None, s_settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        /// <summary>
        /// Unity's JsonUtility.FromJson throws an ArgumentException when the type is a
        /// MonoBehaviour or ScriptableObject, or when the JSON is a top-level array. This stub has
        /// neither check and builds such types or arrays through Newtonsoft.Json.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject(json, type, s_settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        // Which field types Unity's serializer writes.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsElementType(t.GetGenericArguments()[0]);
            // Fields that hold a UnityEngine.Object are left out here, while Unity's JsonUtility
            // writes them as an object carrying the referenced instance ID.
            if (t.IsAbstract || t.IsInterface || IsEngineObject(t))
                return false;
            if (t.IsValueType && t.Namespace == "UnityEngine")
                return true;
            // the .NET library's own [Serializable] types (Dictionary, DateTime, ...) are not written
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsElementType(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        static bool IsEngineObject(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.FullName == "UnityEngine.Object")
                    return true;
            return false;
        }

        sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                List<Type> chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    chain.Insert(0, t);
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                            continue;
                        if (IsSerializableType(f.FieldType))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                FieldInfo field = (FieldInfo)member;
                p.Readable = true;
                p.Writable = true;
                p.ValueProvider = new NoNullValueProvider(field);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                // Unity builds the object without calling a custom constructor with parameters.
                if (c.DefaultCreator == null && !objectType.IsAbstract)
                    c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }

        // Unity never writes null: strings become "", arrays and lists [] and nested objects their defaults.
        sealed class NoNullValueProvider : IValueProvider
        {
            readonly FieldInfo m_field;

            public NoNullValueProvider(FieldInfo field) { m_field = field; }

            public void SetValue(object target, object value) { m_field.SetValue(target, value); }

            public object GetValue(object target)
            {
                object v = m_field.GetValue(target);
                if (v != null)
                    return v;
                Type t = m_field.FieldType;
                if (t == typeof(string))
                    return "";
                if (t.IsArray)
                    return Array.CreateInstance(t.GetElementType(), 0);
                return Activator.CreateInstance(t, true);
            }
        }
    }
}
