using UnityEngine;

namespace QuabeRex.Actions
{
    /// Random numbers drawn from Unity's Random.
    public static class MTRandom
    {
        /// min and max both included.
        public static int GetRandomInt(int min, int max)
        {
            return Random.Range(min, max + 1);
        }

        public static float GetRandomFloat(float min, float max)
        {
            return Random.Range(min, max);
        }

        /// A non-negative int.
        public static int Next()
        {
            return Random.Range(0, int.MaxValue);
        }
    }
}
