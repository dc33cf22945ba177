// Engine stand-in for UnityEngine.Time: a fixed frame of 1/30 s of game time, scaled by timeScale; no real waiting.
namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; private set; }
        /// <summary>
        /// deltaTime here is a fixed frame times timeScale, unlike Unity, which measures the real
        /// length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * _timeScale; } }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        static float _levelLoadTime;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            time = 0f; frameCount = 0; _levelLoadTime = 0f; _timeScale = 1f;
            fixedDeltaTime = Engine.FrameTime;
        }

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
        }

        internal static void LevelLoaded() { _levelLoadTime = time; }
    }
}
