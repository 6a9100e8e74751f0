// Stand-in for the Unity engine's player loop, driven by the host and the tests: scene registration and loading,
// one frame per Tick in Unity's order (Start, Update, trigger contacts, coroutines, Invoke timers, LateUpdate,
// WaitForEndOfFrame coroutines, destroy queue, scene load), queued key input and the live root objects.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static string s_pendingScene;
        static readonly Stopwatch s_clock = Stopwatch.StartNew();
        static double s_lastTick = -1;
        [ThreadStatic] internal static bool s_buildingTemplate;

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        public static void LoadScene(string name) { s_pendingScene = name; }

        public static bool QuitRequested { get { return Application.QuitRequested; } }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in s_objects.ToArray())
                    if (!go.m_destroyed && go.transform.parent == null) yield return go;
            }
        }

        public static void PressKey(KeyCode key) { Input.s_queued.Add(key); }

        /// <summary>Fingers on the screen during the next frame (Input.touchCount), none after it.</summary>
        public static void Touch(int fingers) { Input.s_touchQueued = fingers; }

        public static void Tick()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = s_lastTick < 0 ? 0.02f : (float)Math.Min(now - s_lastTick, Time.maximumDeltaTime);
            s_lastTick = now;
            Frame(dt);
        }

        public static void Tick(float seconds)
        {
            s_lastTick = s_clock.Elapsed.TotalSeconds;
            Frame(seconds);
        }

        static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            RunStarts();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_live && mb.m_started && !mb.m_destroyed) Messages.Send(mb, "Update");
            // Trigger contacts are checked once per frame, after Update; Unity handles them in its
            // fixed-timestep physics step, which comes before Update and may run zero or several
            // times a frame, and FixedUpdate is never sent here.
            Physics.Step();
            Coroutines.Run(false);
            Invokes.Run();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_live && mb.m_started && !mb.m_destroyed) Messages.Send(mb, "LateUpdate");
            Coroutines.Run(true);
            FlushDestroyed();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                foreach (GameObject root in new List<GameObject>(Roots))
                    if (!root.m_keep) DestroyNow(root);
                Action build;
                if (s_scenes.TryGetValue(scene, out build)) build();
                else Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_live && !mb.m_started && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    Messages.Send(mb, "Start");
                }
        }

        // Tests: forget every object, timer, key and saved-preference cache; the clock starts again.
        public static void Reset()
        {
            // OnDestroy may make objects again (a singleton asked for while the scene goes): destroy those too.
            for (int i = 0; i < 5 && new List<GameObject>(Roots).Count > 0; i++)
                foreach (GameObject root in new List<GameObject>(Roots)) DestroyNow(root);
            s_objects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            s_pendingScene = null;
            Coroutines.Clear();
            Invokes.Clear();
            Physics.Clear();
            Input.Clear();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            Application.QuitRequested = false;
            Time.Reset();
            s_lastTick = -1;
        }

        internal static void Register(GameObject go)
        {
            if (go.m_template) return;
            go.m_registered = true;
            s_objects.Add(go);
        }

        // Every active object in hierarchy order (roots in creation order, each followed by its children).
        internal static IEnumerable<GameObject> AllActive()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Roots) Walk(root, list);
            return list;
        }

        static void Walk(GameObject go, List<GameObject> list)
        {
            if (!go.activeInHierarchy) return;
            list.Add(go);
            foreach (Transform c in go.transform.m_children) Walk(c.gameObject, list);
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !c.gameObject.m_template) s_behaviours.Add(mb);
            Refresh(c.gameObject);
        }

        internal static void Reparented(GameObject go, Transform parent)
        {
            // A prefab part placed into the scene becomes a scene object.
            if (go.m_template && parent != null && !parent.gameObject.m_template) Adopt(go);
        }

        // Makes a (cloned) hierarchy part of the scene: registered, its scripts listed for the frame loop.
        internal static void Adopt(GameObject go)
        {
            go.m_template = false;
            if (!go.m_registered) Register(go);
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour && !s_behaviours.Contains((MonoBehaviour)c)) s_behaviours.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform.m_children) Adopt(child.gameObject);
        }

        // Brings a hierarchy's scripts in line with its active state: Awake once when first active, then
        // OnEnable / OnDisable as the script becomes live or not; a deactivated object's coroutines stop.
        internal static void Refresh(GameObject go)
        {
            if (go.m_destroyed || go.m_template) return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                if (go.activeInHierarchy && !mb.m_awoken)
                {
                    mb.m_awoken = true;
                    Messages.Send(mb, "Awake");
                }
                bool live = go.activeInHierarchy && mb.m_enabled && !mb.m_destroyed;
                if (live != mb.m_live)
                {
                    mb.m_live = live;
                    Messages.Send(mb, live ? "OnEnable" : "OnDisable");
                }
                if (!go.activeInHierarchy) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) Refresh(child.gameObject);
        }

        internal static void QueueDestroy(Object o)
        {
            if (!s_destroyQueue.Contains(o)) s_destroyQueue.Add(o);
        }

        static void FlushDestroyed()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_destroyed) return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                foreach (Component c in go.m_components.ToArray())
                    if (!(c is Transform)) DestroyComponent(c);
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                go.m_destroyed = true;
                go.transform.m_destroyed = true;
                Transform p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
                s_objects.Remove(go);
            }
            else if (comp is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.m_components.Remove(comp);
            }
            else
                o.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_live)
                {
                    mb.m_live = false;
                    Messages.Send(mb, "OnDisable");
                }
                if (mb.m_awoken) Messages.Send(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb, null);
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
        }
    }
}
