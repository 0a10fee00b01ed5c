/*
 * Checks that a UtilRandom rebuilt from its seed and its draw count continues the same sequence,
 * and that the static Range excludes its maximum.
 */
using System.Linq;
using TELVILIO;
using Xunit;

namespace TELVILIO.Tests
{
    public class PluginJobsTests
    {
        [Fact]
        public void UtilRandomReplayedFromSeedAndCountDrawsTheSameSequence()
        {
            var first = new UtilRandom(915);
            first.NextRandom();
            first.NextRandom(0, 9);
            first.NextRandom(0f, 1f);
            // RandCount covers the three draws of different kinds made above, so the replay starts
            // where first now stands and their next five draws must match.
            var replay = new UtilRandom(915, first.RandCount);
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(first.NextRandom(0, 1000), replay.NextRandom(0, 1000));
            }
        }

        [Fact]
        public void UtilRandomRangeExcludesItsMaximum()
        {
            UtilRandom.Init(7);
            var draws = Enumerable.Range(0, 300).Select(i => UtilRandom.Range(0, 3)).ToList();
            // From 300 draws, Range(0, 3) yields exactly 0, 1 and 2: 3 never appears, and with
            // seed 7 each lower value appears at least once.
            Assert.Equal(new[] { 0, 1, 2 }, draws.Distinct().OrderBy(v => v));
        }
    }
}
