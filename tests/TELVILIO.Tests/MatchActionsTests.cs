using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Mission and cup matches (created and finalized as the room managers do) and
    /// leaderboards through the game's request handlers against the game-server stand-in.
    /// </summary>
    public class MatchActionsTests : ServerSession
    {
        private JObject Details
        {
            get { return Server.Users[SelfUserData.GetInstance().UserID].Details; }
        }

        private static SelfUserData Self
        {
            get { return SelfUserData.GetInstance(); }
        }

        /// <summary>MatchFinalizeData as MatchRoomManager.ProcessFinalizeData fills it: home's first
        /// player made every kill.</summary>
        private static T Finalize<T>(MatchData match, int home, int away) where T : MatchRoomManager.MatchFinalizeData, new()
        {
            DataPlayerStats[] homeStats = match.UserData.Home.SetPlayer.Select(p => new DataPlayerStats(p)).ToArray();
            DataPlayerStats[] awayStats = match.UserData.Away.SetPlayer.Select(p => new DataPlayerStats(p)).ToArray();
            homeStats[0].Kill = 5;
            awayStats[0].Death = 5;
            var highlight = new Dictionary<DataMatchStat.HighlightType, DataPlayerStats>
            {
                { DataMatchStat.HighlightType.ATM, homeStats[0] },
                { DataMatchStat.HighlightType.MVP, homeStats[0] },
                { DataMatchStat.HighlightType.JTR, homeStats[1] },
                { DataMatchStat.HighlightType.SDK, awayStats[0] },
            };
            return new T
            {
                MatchID = match.MatchID,
                UpdateKey = match.UpdateKey,
                Score = new MatchRoomManager.MatchScore(new[] { home, away }),
                PlayerScore = new MatchRoomManager.PlayerScore(homeStats, awayStats),
                Highlight = new MatchRoomManager.MatchHiglight(highlight),
                HomeKDAStats = homeStats.ToDictionary(s => s.PlayerData.PlayerID, s => new[] { s.Kill, s.Death, s.Assist }),
                AwayKDAStats = awayStats.ToDictionary(s => s.PlayerData.PlayerID, s => new[] { s.Kill, s.Death, s.Assist }),
            };
        }

        [Fact]
        public void MissionCreatedAndFinalizedGivesItsReward()
        {
            Assert.True(Login());
            MatchData match = null;
            Assert.True(Answered(done => MissionRequestHandler.CreateMissionMatchRequest("STS0001", m => { match = m; done(); })));
            Assert.Equal(match.RoundCount + 1, match.RandomSeeds.Length);
            Assert.Equal(Self.UserCharData.Team.GetLineupList(), match.UserData.Home.SetPlayer.Select(p => p.Player.PlayerID));
            Assert.Equal("BOT0001", match.UserData.Away.CharData.UserID);
            int gcash = Self.UserCharData.GCash;

            var data = Finalize<MatchRoomManager.MatchMissionFinalizeData>(match, 2, 0);
            data.ClearState = new List<string> { "Clear", "Bronze" };
            MissionRequestHandler.MissionResult result = null;
            Assert.True(Answered(done => MissionRequestHandler.FinalizeMissionMatchRequest(data, r => { result = r; done(); })));

            // STS0001: Clear 100 GCash, Bronze 20 BCoins; match exp 50 + highlights (ATM 10, MVP 20).
            Assert.Equal(gcash + 100, Self.UserCharData.GCash);
            Assert.Equal((int)Details["UserCharData"]["GCash"], Self.UserCharData.GCash);
            Assert.Equal((int)Details["UserCharData"]["BCoins"], Self.UserCharData.BCoins);
            Assert.Contains("Clear", Self.UserMission.GetStageData("WRLD0000", "STS0001").Completion);
            Assert.Equal(80, result.PlayerEXP[match.UserData.Home.SetPlayer[0].Player.PlayerID]);
            Assert.Equal(5, result.PlayerUpdates[match.UserData.Home.SetPlayer[0].Player.PlayerID].MatchStats.Kill);
            Assert.Equal(1, result.SessionChestBar);
            AssertRefused(done => MissionRequestHandler.FinalizeMissionMatchRequest(data, r => done()));
        }

        [Fact]
        public void JoinedCupGivesACupMatch()
        {
            Assert.True(Login());

            Assert.True(Answered(done => CompetitionRequestHandler.JoinCupRequest("CUP0001", done)));
            MatchData match = null;
            Assert.True(Answered(done => MatchRequestHandler.CreateCupBotMatchRequest("CUP0001", m => { match = m; done(); })));

            Assert.True((bool)Details["UserCup"]["CupProgress"]["CUP0001"]["IsAlive"]);
            Assert.Equal("CUPBOT", match.Type);
            Assert.Equal(5, match.RoundCount);
            AssertRefused(done => CompetitionRequestHandler.JoinCupRequest("CUP0001", done));
        }

        [Fact]
        public void LeaderboardPageRanksUsersAndBots()
        {
            GameServer.User rival = new GameServer.User { UserID = "essRival000000000000001" };
            rival.Details = Server.Data.NewUserDetails(rival.UserID, 0);
            rival.Details["UserCharData"]["MMRData"]["Value"] = 3000;
            Server.Users[rival.UserID] = rival;
            Assert.True(Login());

            LeaderboardRequestHandler.CharLdbdReturnData page = null;
            Assert.True(Answered(done => LeaderboardRequestHandler.GetInstance().GetGlobalMMRLeaderboard(0, 2, false, true, d => { page = d; done(); })));

            Assert.Equal(new[] { rival.UserID, "BOT0002" }, page.RankList.Select(r => r.UserID));
            Assert.Equal(4, page.LeaderboardCount);
            Assert.False(page.IsLastIdx);
            Assert.Equal(3, page.Self.Rank);
        }
    }
}
