/*
 * Checks that the locked-stat count is the number of attribute types minus those revealed, that
 * revealing a type twice counts it once, and that UnlockAll clears the count and the reveal time.
 */
using System.Collections.Generic;
using TELVILIO;
using Xunit;

namespace TELVILIO.Tests
{
    public class PotentialStatsTests
    {
        [Fact]
        public void RevealingCountsDownTheLockedStatsAndUnlockAllClearsThem()
        {
            var stats = new PotentialStats { Revealed = new HashSet<string>() };
            int all = ConstAttribute.AttributeTypeList.Length;
            Assert.Equal(all, stats.CountLockedStats());

            stats.AddRevealed(ConstAttribute.AttributeTypeList[0], 100);
            stats.AddRevealed(ConstAttribute.AttributeTypeList[0], 200);
            // Revealed is a HashSet, so the repeated type is stored once and the locked count
            // drops by one; RevealedTime holds 200, the value from the later call.
            Assert.Equal(all - 1, stats.CountLockedStats());
            Assert.Equal(200, stats.RevealedTime);

            stats.UnlockAll();
            Assert.Equal(0, stats.CountLockedStats());
            Assert.Equal(0, stats.RevealedTime);
        }
    }
}
