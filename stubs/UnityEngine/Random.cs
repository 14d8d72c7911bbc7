// Stands in for UnityEngine.Random: working replacement on a seeded System.Random, so runs repeat.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random(0);

        /// <summary>
        /// The same seed yields System.Random's sequence, so the numbers differ from those Unity
        /// gives for it.
        /// </summary>
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return s_Rng.Next(minInclusive, maxExclusive);
            return s_Rng.Next(maxExclusive + 1, minInclusive + 1);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
            }
        }
    }
}
