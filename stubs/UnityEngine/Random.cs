// Stands in for UnityEngine.Random (Unity engine): Range (int: max excluded; float: max included), value, seed.
namespace UnityEngine
{
    public static class Random
    {
        static int _seed = System.Environment.TickCount;
        static System.Random rng = new System.Random(_seed);

        // Setting the seed restarts the sequence, so a test can repeat it.
        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                rng = new System.Random(value);
            }
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return rng.Next(0x1000001) / (float)0x1000000; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1; with min > max, max+1..min; min when they are equal.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return rng.Next(min, max);
            }
            return min > max ? rng.Next(max + 1, min + 1) : min;
        }
    }
}
