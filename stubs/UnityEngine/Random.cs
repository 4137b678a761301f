// Stand-in for Unity's Random (UnityEngine): a seeded generator, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// The seed is fixed at 0 here; Unity seeds its generator differently on each run.
        /// </summary>
        private static System.Random s_random = new System.Random(0);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        public static float value
        {
            get { return (float)s_random.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            // NextDouble is below 1, so max is never returned here; Unity's float Range can return
            // max.
            return min + (float)s_random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return s_random.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }
    }
}
