// Stand-in for Unity's UnityEngine.Time (engine, not rebuilt): scaled and unscaled frame time; the host advances it.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f;
            time = unscaledTime = 0f;
            unscaledDeltaTime = Engine.FrameTime; deltaTime = Engine.FrameTime;
        }
    }
}
