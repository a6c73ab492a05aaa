// Stand-in for the Unity engine: Time, stepped by the host at a fixed 1/60 s a frame.
namespace UnityEngine
{
    /// <summary>
    /// Time advances by exactly 1/60 s a host frame, so realtimeSinceStartup, unscaledTime and
    /// smoothDeltaTime count frames instead of wall time as in Unity, and maximumDeltaTime is kept
    /// but caps nothing.
    /// </summary>
    public static class Time
    {
        public const float frameStep = 1f / 60f;
        static double fixedAccumulator;
        static bool inFixed;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = frameStep;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedTime { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameStep * timeScale; } }
        public static float smoothDeltaTime { get { return frameStep * timeScale; } }
        public static float unscaledDeltaTime { get { return frameStep; } }
        public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }

        internal static void BeginFrame()
        {
            frameCount++;
            time += frameStep * timeScale;
            unscaledTime += frameStep;
            realtimeSinceStartup += frameStep;
            fixedAccumulator += frameStep * timeScale;
        }

        /// <summary>FixedUpdate runs as many times as the scaled time since the last one holds fixed steps.</summary>
        internal static bool TakeFixedStep()
        {
            if (fixedAccumulator + 1e-6 < fixedDeltaTime) return false;
            fixedAccumulator -= fixedDeltaTime;
            fixedTime += fixedDeltaTime;
            inFixed = true;
            return true;
        }

        internal static void EndFixed() { inFixed = false; }
    }
}
