// Stand-in for UnityEngine.Random (Unity engine is not available here).
namespace UnityEngine
{
    public static class Random
    {
        // Host.Reset seeds it again, so that each test starts with the same numbers.
        internal static System.Random generator = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = generator.Next(0, 16777217) / 16777216f;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
