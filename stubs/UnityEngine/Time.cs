// Stand-in for the Unity engine's Time: frame clock advanced by Engine's frames (scaled and unscaled).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_real = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Equals the scaled frame time here; in Unity fixedTime advances only in fixed-timestep
        /// steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        internal static int frameCount { get; private set; }
        public static float timeScale = 1f;
        internal const float maximumDeltaTime = 0.3333333f;
        public static float realtimeSinceStartup { get { return (float)s_real.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
            s_real.Restart();
        }
    }
}
