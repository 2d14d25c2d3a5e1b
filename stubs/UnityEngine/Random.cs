// Plain stand-in for the Unity engine (UnityEngine.Random), written from Unity's documented behaviour; Unity does not run here.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Rng = new System.Random();

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            lock (s_Rng)
            {
                return minInclusive + (maxInclusive - minInclusive) * (float)(s_Rng.Next() / (double)(int.MaxValue - 1));
            }
        }

        // max is excluded; returns min when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            lock (s_Rng)
            {
                return s_Rng.Next(minInclusive, maxExclusive);
            }
        }
    }
}
