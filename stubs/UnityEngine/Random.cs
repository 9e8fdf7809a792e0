// Stand-in for UnityEngine.Random: random numbers from System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random random_ = new System.Random();

        /// An int in [minInclusive, maxExclusive).
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random_.Next(minInclusive, maxExclusive);
        }

        /// A float in [minInclusive, maxInclusive].
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random_.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
