/*
 * Wraps a Mersenne Twister generator in one static shared instance and counts how many draws it
 * has made. Init or SwitchInstance must run before the static Range and NextInt, which go through
 * that instance. RandCount together with the seed lets the three-argument constructor rebuild a
 * generator advanced by the same number of Next calls.
 */
namespace TELVILIO
{
    using ESS.CenterSpace.Free;
    using System;
    using System.Runtime.CompilerServices;

    public class UtilRandom : MersenneTwister
    {
        private static UtilRandom Instance;
        /// <summary>
        /// Incremented once by each NextRandom overload, whatever it draws; the constructors set it
        /// to 0 or to the skip count.
        /// </summary>
        public int RandCount;

        public UtilRandom()
        {
            this.RandCount = 0;
        }

        public UtilRandom(int seed) : base(seed)
        {
            this.RandCount = 0;
        }

        /// <summary>
        /// Calls Next count times before setting RandCount. Example: seed 7 with count 3 discards
        /// three values and starts with RandCount 3.
        /// </summary>
        public UtilRandom(int seed, int count) : base(seed)
        {
            for (int i = 0; i < count; i++)
            {
                this.Next();
            }
            this.RandCount = count;
        }

        public static void Init(int seed)
        {
            Instance = new UtilRandom(seed);
        }

        public static void Init()
        {
            Instance = new UtilRandom();
        }

        /// <summary>
        /// Passes maxValue - 1 as the upper bound: Range(0, 10) asks Next(0, 9).
        /// </summary>
        public static int Range(int minValue, int maxValue)
        {
            return Instance.NextRandom(minValue, maxValue - 1);
        }

        /// <summary>
        /// The float version passes both bounds unchanged.
        /// </summary>
        public static float Range(float minValue, float maxValue)
        {
            return Instance.NextRandom(minValue, maxValue);
        }

        public static int NextInt()
        {
            return Instance.NextRandom();
        }

        public int NextRandom()
        {
            this.RandCount++;
            return this.Next();
        }

        public int NextRandom(int maxVal)
        {
            this.RandCount++;
            return this.Next(maxVal);
        }
        
        /// <summary>
        /// Virtual, so a subclass can change the int range draw that the static Range uses.
        /// </summary>
        public virtual int NextRandom(int minVal, int maxVal){
            this.RandCount++;
            return this.Next(minVal, maxVal);
        }
        
        public float NextRandom(float minVal, float maxVal)
        {
            this.RandCount++;
            // Scales NextFloat(true) into the range. Example: with min 2, max 5 and a draw of 0.5
            // it gives 0.5 × 3 + 2 = 3.5.
            return ((this.NextFloat(true) * (maxVal - minVal)) + minVal);
        }
        
        public static UtilRandom GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Replaces the shared instance, for example with one rebuilt from a seed and count; every
        /// later static call uses it.
        /// </summary>
        public static void SwitchInstance(UtilRandom instance)
        {
            Instance = instance;
        }
    }
}
