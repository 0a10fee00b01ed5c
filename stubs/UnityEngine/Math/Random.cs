// Stands in for Unity's UnityEngine.Random: Range(int, int) excludes max, Range(float, float)
// includes both ends, value is in [0, 1].
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _rng = new System.Random();
        private static readonly object _lock = new object();

        /// <summary>An int from min (inclusive) to max (exclusive); min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            lock (_lock)
            {
                if (min < max)
                {
                    return (int)_rng.NextInt64(min, max);
                }
                // Reversed bounds: a value above max, up to and including min.
                return (int)(min - _rng.NextInt64(0, (long)min - max));
            }
        }

        /// <summary>A float from min to max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>A float from 0 to 1, both inclusive.</summary>
        public static float value
        {
            get
            {
                lock (_lock)
                {
                    return (float)(_rng.Next(0x1000001) / (double)0x1000000);
                }
            }
        }
    }
}
