// Stand-in for the Unity engine's Input: a key the host queued (Engine.PressKey) is down and up during one frame;
// the fingers the host put on the screen (Engine.Touch) touch it during one frame; there is no mouse input.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly List<KeyCode> s_queued = new List<KeyCode>();
        static readonly List<KeyCode> s_frame = new List<KeyCode>();
        internal static int s_touchQueued;
        static int s_touches;

        internal static void BeginFrame()
        {
            s_frame.Clear();
            s_frame.AddRange(s_queued);
            s_queued.Clear();
            s_touches = s_touchQueued;
            s_touchQueued = 0;
        }

        internal static void Clear()
        {
            s_queued.Clear();
            s_frame.Clear();
            s_touchQueued = s_touches = 0;
        }

        public static bool GetKeyUp(KeyCode key) { return s_frame.Contains(key); }

        public static bool GetMouseButton(int button) { return false; }
        public static int touchCount { get { return s_touches; } }
    }
}
