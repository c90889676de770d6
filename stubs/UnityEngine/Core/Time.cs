// Stand-in for UnityEngine.Time (Unity engine, not rebuilt): a fixed step of 1/60 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;

        public static float deltaTime => Step;

        public static float unscaledDeltaTime => Step;

        public static float time { get; internal set; }

        /// <summary>
        /// This follows frame time here, while Unity's value reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup => time;

        internal static float levelLoadTime;

        public static float timeSinceLevelLoad => time - levelLoadTime;

        public static int frameCount { get; internal set; }
    }
}
