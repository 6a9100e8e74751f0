// Stand-in for the Unity engine's Input: a key the host queued (Engine.PressKey) is down and up during one frame;
// there is no mouse or touch input.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly List<KeyCode> s_queued = new List<KeyCode>();
        static readonly List<KeyCode> s_frame = new List<KeyCode>();

        internal static void BeginFrame()
        {
            s_frame.Clear();
            s_frame.AddRange(s_queued);
            s_queued.Clear();
        }

        internal static void Clear()
        {
            s_queued.Clear();
            s_frame.Clear();
        }

        public static bool GetKeyUp(KeyCode key) { return s_frame.Contains(key); }

        public static bool GetMouseButton(int button) { return false; }
        public static int touchCount { get { return 0; } }
    }
}
