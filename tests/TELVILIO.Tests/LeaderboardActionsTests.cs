/*
 * Registers a rival with an MMR of 3000 in the server's users before logging in, then fetches a
 * global MMR leaderboard page. The rival ranks above BOT0002, four entries exist, the page is not
 * the last, and the logged-in user ranks third.
 */
using System.Linq;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Leaderboards through the game's request handler against the game-server stand-in.
    /// </summary>
    public class LeaderboardActionsTests : ServerSession
    {
        [Fact]
        public void LeaderboardPageRanksUsersAndBots()
        {
            GameServer.User rival = new GameServer.User { UserID = "essRival000000000000001" };
            // The rival gets new-user data with only its MMR value raised.
            rival.Details = Server.Data.NewUserDetails(rival.UserID, 0);
            rival.Details["UserCharData"]["MMRData"]["Value"] = 3000;
            Server.Users[rival.UserID] = rival;
            Assert.True(Login());

            LeaderboardRequestHandler.CharLdbdReturnData page = null;
            // The callback stores the page before calling done, so page is set once Answered
            // returns true.
            Assert.True(Answered(done => LeaderboardRequestHandler.GetInstance().GetGlobalMMRLeaderboard(0, 2, false, true, d => { page = d; done(); })));

            Assert.Equal(new[] { rival.UserID, "BOT0002" }, page.RankList.Select(r => r.UserID));
            Assert.Equal(4, page.LeaderboardCount);
            Assert.False(page.IsLastIdx);
            // The user is third and the page lists two entries, so the user's rank comes from Self
            // rather than from RankList.
            Assert.Equal(3, page.Self.Rank);
        }
    }
}
