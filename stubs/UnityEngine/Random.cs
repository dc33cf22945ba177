// Engine stand-in for UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private const int Steps = 1 << 24;

        /// <summary>
        /// Fixed seed, so each run repeats one sequence; Unity seeds itself randomly.
        /// </summary>
        private static System.Random generator = new System.Random(DefaultSeed);

        public static void InitState(int seed) { generator = new System.Random(seed); }

        // 0 to 1, both ends included, as Unity's.
        public static float value { get { return generator.Next(0, Steps + 1) / (float)Steps; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return generator.Next(min, max);
        }
    }
}
