// Stand-in for Unity's UnityEngine.Random (over one seedable System.Random).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value => (float)rng.NextDouble();

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        // max is excluded; an empty range gives min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
