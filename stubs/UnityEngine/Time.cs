// Stand-in for Unity's Time (UnityEngine): frame time that the engine loop advances by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_timeScale = 1f;

        public static float fixedStep = 1f / 30f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void ResetForHost()
        {
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            timeSinceLevelLoad = 0f;
            frameCount = 0;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }

        public static float deltaTime
        {
            // This is always a fixed step here, unlike Unity, which measures each frame: at scale
            // 1 it is 1/30 s, and it is unrelated to fixedDeltaTime.
            get { return fixedStep * s_timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return fixedStep; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }
    }
}
