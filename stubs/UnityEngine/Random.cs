// Plain stand-in for the Unity engine (UnityEngine.Random), written from Unity's documented behaviour; Unity does not run here.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Rng = new System.Random();

        public static void InitState(int seed)
        {
            lock (s_Lock)
            {
                s_Rng = new System.Random(seed);
            }
        }

        // 0 to 1, both ends included.
        public static float value
        {
            get
            {
                lock (s_Lock)
                {
                    return (float)(s_Rng.Next() / (double)(int.MaxValue - 1));
                }
            }
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max is excluded; returns min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            lock (s_Lock)
            {
                return s_Rng.Next(minInclusive, maxExclusive);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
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
                    if (sqr > 1e-4f)
                    {
                        return p / (float)Math.Sqrt(sqr);
                    }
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
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
