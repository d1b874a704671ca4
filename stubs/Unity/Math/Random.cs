// Stand-in for UnityEngine's Random: a generator seeded differently at each start (InitState fixes it), written from the game's callers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Generator = new System.Random();

        internal static void Reset() => s_Generator = new System.Random();

        public static void InitState(int seed)
        {
            // A given seed yields System.Random's sequence in this stub, so seeded runs do not
            // reproduce the numbers Unity's own generator gives for that seed.
            s_Generator = new System.Random(seed);
        }

        public static float value => s_Generator.Next(0x1000000) / (float)0xFFFFFF;

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return (int)(minInclusive + (long)(s_Generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            }
            if (minInclusive > maxExclusive)
            {
                return (int)(minInclusive - (long)(s_Generator.NextDouble() * ((long)minInclusive - maxExclusive)));
            }
            return minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = s_Generator.NextDouble() * Math.PI * 2.0;
                double radius = Math.Sqrt(s_Generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
