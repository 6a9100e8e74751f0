// Stand-in for the Unity engine's Screen and SleepTimeout: a fixed phone-sized screen (UNITY_SCREEN_WIDTH/HEIGHT) that keeps what is set.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int Env(string name, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : fallback;
        }

        public static int width { get { return Env("UNITY_SCREEN_WIDTH", 720); } }
        public static int height { get { return Env("UNITY_SCREEN_HEIGHT", 1280); } }
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
