// Stand-in for the Unity engine's coroutine scheduler, Invoke timers and yield instructions: Coroutine, YieldInstruction,
// WaitForSeconds (scaled time), WaitForEndOfFrame, CustomYieldInstruction (keepWaiting). Anything else yielded that
// has a bool isDone (WWW, AsyncOperation) is waited on until done; a yielded IEnumerator runs nested.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's, this class does not implement IEnumerator; Ready polls keepWaiting directly
    /// instead.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_wait;       // what the top routine yielded last
        internal float m_until;       // WaitForSeconds end (scaled time)
        internal int m_frame;         // frame of the last step: only WaitForEndOfFrame resumes in the same frame

        internal bool EndOfFrame { get { return m_wait is WaitForEndOfFrame; } }

        internal bool Ready()
        {
            object w = m_wait;
            if (w is WaitForEndOfFrame) return true;
            if (Time.frameCount <= m_frame) return false;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= m_until;
            if (w is Coroutine) return ((Coroutine)w).m_done;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            // Any yielded object with a bool isDone or keepWaiting property is polled here; Unity
            // recognises only its own types, such as AsyncOperation, and waits a single frame for
            // any other object.
            PropertyInfo p = w.GetType().GetProperty("isDone");
            if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(w);
            PropertyInfo k = w.GetType().GetProperty("keepWaiting");
            if (k != null && k.PropertyType == typeof(bool)) return !(bool)k.GetValue(w);
            return true;
        }

        // Runs the routine until its next yield (m_done when it has ended).
        internal void Step()
        {
            while (m_stack.Count > 0)
            {
                if (!Alive()) { m_done = true; return; }
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (!more) { m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    m_stack.Push((IEnumerator)y);
                    continue;
                }
                m_wait = y;
                m_frame = Time.frameCount;
                if (y is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)y).m_seconds;
                return;
            }
            m_done = true;
        }

        internal bool Alive()
        {
            return !m_done && m_owner != null && m_owner.gameObject != null && m_owner.gameObject.activeInHierarchy;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_stack.Push(routine);
            s_running.Add(c);
            c.Step();
            return c;
        }

        // Resumes every routine ready in this phase (endOfFrame: those waiting for WaitForEndOfFrame).
        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (!c.Alive()) { c.m_done = true; continue; }
                if (c.EndOfFrame != endOfFrame || !c.Ready()) continue;
                c.Step();
            }
            s_running.RemoveAll(c => c.m_done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_running)
                if ((object)c.m_owner == owner) c.m_done = true;
        }

        internal static void Clear() { s_running.Clear(); }
    }

    internal static class Invokes
    {
        class Timer { public MonoBehaviour owner; public string method; public float at; public bool dead; }

        static readonly List<Timer> s_timers = new List<Timer>();

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_timers.Add(new Timer { owner = owner, method = method, at = Time.time + time });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Timer t in s_timers)
                if ((object)t.owner == owner && (method == null || t.method == method)) t.dead = true;
        }

        internal static void Run()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.dead) continue;
                if (t.owner == null) { t.dead = true; continue; }
                if (Time.time < t.at) continue;
                t.dead = true;
                MethodInfo m = Messages.Find(t.owner.GetType(), t.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Messages.Call(t.owner, m, null);
            }
            s_timers.RemoveAll(t => t.dead);
        }

        internal static void Clear() { s_timers.Clear(); }
    }
}
