// Stands in for CenterSpace Software's free MersenneTwister class (ESS.CenterSpace.Free), the base
// class of the game's UtilRandom. Written from the callers: MT19937 (Matsumoto and Nishimura's
// published generator, 2002 seeding), one 32-bit output per draw so that UtilRandom(seed, count)
// can replay a sequence by drawing count times.
using System;

namespace ESS.CenterSpace.Free
{
    public class MersenneTwister
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0dfU;
        private const uint UpperMask = 0x80000000U;
        private const uint LowerMask = 0x7fffffffU;

        private readonly uint[] _mt = new uint[N];
        private int _mti;

        /// <summary>Seeded from the clock.</summary>
        public MersenneTwister() : this(Environment.TickCount)
        {
        }

        public MersenneTwister(int seed)
        {
            _mt[0] = (uint)seed;
            for (_mti = 1; _mti < N; _mti++)
            {
                uint prev = _mt[_mti - 1];
                _mt[_mti] = 1812433253U * (prev ^ (prev >> 30)) + (uint)_mti;
            }
        }

        /// <summary>A non-negative int in [0, int.MaxValue].</summary>
        public int Next()
        {
            return (int)(GenRandInt32() >> 1);
        }

        /// <summary>Same as Next(0, max): max is inclusive.</summary>
        public int Next(int max)
        {
            return Next(0, max);
        }

        /// <summary>
        /// An int in [min, max], both ends inclusive (callers pass count - 1 for an index); the
        /// bounds are swapped when min &gt; max. One draw.
        /// </summary>
        public int Next(int min, int max)
        {
            if (min > max)
            {
                int t = min;
                min = max;
                max = t;
            }
            ulong range = (ulong)((long)max - min + 1);
            return (int)(min + (long)((GenRandInt32() * range) >> 32));
        }

        /// <summary>A float in [0, 1] when includeOne, else in [0, 1). One draw.</summary>
        public float NextFloat(bool includeOne)
        {
            uint bits = GenRandInt32() >> 8;
            return includeOne ? bits / 16777215f : bits / 16777216f;
        }

        private uint GenRandInt32()
        {
            uint y;
            if (_mti >= N)
            {
                int kk;
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (_mt[kk] & UpperMask) | (_mt[kk + 1] & LowerMask);
                    _mt[kk] = _mt[kk + M] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (_mt[kk] & UpperMask) | (_mt[kk + 1] & LowerMask);
                    _mt[kk] = _mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                }
                y = (_mt[N - 1] & UpperMask) | (_mt[0] & LowerMask);
                _mt[N - 1] = _mt[M - 1] ^ (y >> 1) ^ ((y & 1U) * MatrixA);
                _mti = 0;
            }

            y = _mt[_mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680U;
            y ^= (y << 15) & 0xefc60000U;
            y ^= y >> 18;
            return y;
        }
    }
}
