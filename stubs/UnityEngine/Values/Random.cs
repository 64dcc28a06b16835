// Stand-in for the UnityEngine engine (Random); not the engine's code.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        // In [0, 1], both ends included.
        public static float value { get { return s_Rng.Next(0, 0x1000001) / 16777216f; } }

        // Float range: min and max both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Int range: max excluded (if max < min, the range is (max, min]).
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (maxExclusive > minInclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + (long)(s_Rng.NextDouble() * span));
            }
            long back = (long)minInclusive - maxExclusive;
            return (int)(minInclusive - (long)(s_Rng.NextDouble() * back));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    float x = Range(-1f, 1f);
                    float y = Range(-1f, 1f);
                    if (x * x + y * y <= 1f) return new Vector2(x, y);
                }
            }
        }
    }
}
