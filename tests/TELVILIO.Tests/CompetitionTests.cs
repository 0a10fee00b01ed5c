using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Missions, cups and ranked play as the user runs them from the home screen's buttons after
    /// the start, to their results on the server and the client.
    /// </summary>
    public class CompetitionTests : ServerSession
    {
        private JObject NewUser { get { return (JObject)Server.Data.Content["NewUser"]; } }
        private JObject Details { get { return Server.Users.Values.Single().Details; } }
        private JObject ServerChar { get { return (JObject)Details["UserCharData"]; } }
        private static SelfUserCharData Self { get { return SelfUserData.GetInstance().UserCharData; } }

        /// <summary>The start to the home screen, its transition over.</summary>
        private HomeScreen AtHome()
        {
            return ChangeTo<HomeScreen>(() => StartAtHome());
        }

        [Fact]
        public void FullRankedChestIsClaimedFromTheRankedPopup()
        {
            // A user whose win chest three ranked wins have filled.
            NewUser["UserInventory"]["RankedChest"][0]["BarCount"] = 3;
            HomeScreen home = AtHome();
            int gcash = Self.GCash;

            home.RankPlayClicked();
            BarRankedReward[] bars = Field<BarRankedReward[]>(Field<BlockRankedSeason>(Shown<PopupRankedPlay>(), "_blockSeason"), "_rankRewards");
            Assert.True(Field<GameObject>(bars[0], "_blockCompleted").activeSelf);
            Assert.True(Field<GameObject>(bars[1], "_blockProgress").activeSelf);
            Tap(Field<ButtonTELVILIO>(bars[0], "_buttonClaim"));
            TakeRewards();

            // Win chest: 300 GCash; the chest starts again after its cooldown, which the bar shows.
            Assert.Equal(gcash + 300, Self.GCash);
            Assert.Equal(gcash + 300, (int)ServerChar["GCash"]);
            JToken chest = Details["UserInventory"]["RankedChest"][0];
            Assert.Equal(0, (int)chest["BarCount"]);
            Assert.True((int)chest["ActiveTimestamp"] > GameServer.Server.Now());
            Assert.Equal((int)chest["ActiveTimestamp"], SelfUserData.GetInstance().UserInventory.RankedChest[0].ActiveTimestamp);
            Assert.True(EngineLoop.RunUntil(() => Field<GameObject>(bars[0], "_blockClaimed").activeSelf, 5f));
            AssertRefused(done => PellanoRequestHandler.ClaimRankedChest(0, rewards => done()));
        }

        [Fact]
        public void RankRewardsShowEveryRankAndTheUsersOwn()
        {
            HomeScreen home = AtHome();

            RankRewardsScreen rewards = ChangeTo<RankRewardsScreen>(home.ChangeScreenRankReward);
            RewardMMRLogo[] ranks = rewards.FrameRankContainer.GetComponentsInChildren<RewardMMRLogo>();

            // One frame per tier, a block per rank of the game data; the user's own (Bronze I) marked.
            Assert.Equal(6, rewards.FrameRankContainer.childCount);
            Assert.Equal(SystemStatic.GetInstance().Rank.Count, ranks.Length);
            Assert.Equal("0 - 499", ranks[0].MMRLabel.text);
            Assert.Equal(UtilColor.GetInstance().CurrentMMRRankRewardsColor, ranks[0].BackgroundSprite.color);
            Assert.NotEqual(UtilColor.GetInstance().CurrentMMRRankRewardsColor, ranks[1].BackgroundSprite.color);

            Assert.Same(home, ChangeTo<HomeScreen>(rewards.BackToHomeScreen));
        }

        [Fact]
        public void SeasonEndIsClaimedAfterTheSeasonChanges()
        {
            StartAtHome();
            // The season's play took the user to Silver I (rank level 3: 1500 GCash, 15 Gems);
            // then a new season begins (the first season a month earlier) and the game starts again.
            ServerChar["MMRData"]["Value"] = 1100;
            ServerChar["MMRData"]["HighestValue"] = 1200;
            int seasonNo = (int)ServerChar["SeasonReward"]["SeasonNo"];
            DateTime first = DateTime.Parse((string)Server.Data.Content["Seasons"]["First"] + "-01");
            Server.Data.Content["Seasons"]["First"] = first.AddMonths(-1).ToString("yyyy-MM");
            int gcash = (int)ServerChar["GCash"];
            StartGame();

            PopupEndSeason season = Shown<PopupEndSeason>(30f);
            Assert.Equal(1200, Self.SeasonReward.HighestValue);
            season.OnButtonClicked();
            Assert.Equal("You have received the Silver I reward", season.ContentLabel.text);
            season.OnButtonClicked();
            TakeRewards();
            Assert.Equal("+1100", season.MMRBonusLabel.text);
            season.OnButtonClicked();
            season.OnButtonClicked();

            Assert.True(EngineLoop.RunUntil(() => !season.gameObject.activeInHierarchy, 5f));
            Assert.Equal(gcash + 1500, Self.GCash);
            Assert.Equal(gcash + 1500, (int)ServerChar["GCash"]);
            Assert.True(Self.SeasonReward.Claimed);
            Assert.True((bool)ServerChar["SeasonReward"]["Claimed"]);
            Assert.Equal(seasonNo + 1, (int)ServerChar["SeasonReward"]["SeasonNo"]);
            AssertRefused(done => PellanoRequestHandler.ClaimSeasonRewardRequest(() => done()));
        }
    }
}
