// Stand-in for the UnityEngine engine (frame time); not the engine's code.
namespace UnityEngine
{
    // Advanced by EngineLoop.Step. realtimeSinceStartup is the sum of the steps' dt (not the wall clock).
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        // True while the frame loop runs its fixed steps (FixedUpdate, physics, WaitForFixedUpdate).
        public static bool inFixedTimeStep { get; internal set; }
        // A frame longer than this counts as this long (before timeScale), as in the engine.
        internal static float maximumDeltaTime = 0.3333333f;
    }
}
