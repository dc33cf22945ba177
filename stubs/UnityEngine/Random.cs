// Engine stand-in for UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private const int DefaultSeed = 12345;
        private const int Steps = 1 << 24;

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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sqr = p.sqrMagnitude;
                    if (sqr > 1E-06f) return p / Mathf.Sqrt(sqr);
                }
            }
        }

        public static Quaternion rotation
        {
            get
            {
                // Uniform over all rotations (Shoemake's method).
                float u1 = value;
                float a = 2f * Mathf.PI * value;
                float b = 2f * Mathf.PI * value;
                float s1 = Mathf.Sqrt(1f - u1);
                float s2 = Mathf.Sqrt(u1);
                return new Quaternion(s1 * Mathf.Sin(a), s1 * Mathf.Cos(a), s2 * Mathf.Sin(b), s2 * Mathf.Cos(b));
            }
        }

    }
}
