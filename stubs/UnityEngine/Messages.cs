// Stand-in for the Unity engine's script messages: finds a method by name on a script's class (public or private,
// base classes too) and calls it, logging an exception thrown inside as Unity does instead of stopping the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (s_cache.TryGetValue((type, name), out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            s_cache[(type, name)] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args ?? new object[1]);
                if (r is System.Collections.IEnumerator && target is MonoBehaviour && m.Name != "GetEnumerator")
                    ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        // Calls a message (Awake, Update, ...) if the script's class has it.
        internal static void Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m != null) Call(mb, m, null);
        }
    }
}
