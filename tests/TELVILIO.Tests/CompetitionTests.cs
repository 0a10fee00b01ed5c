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
        private int _seed;

        /// <summary>The matches the server makes are drawn from the test's seed, ranked and cup
        /// ones on DeDust against the first bot with the first side fixed (the server draws them
        /// otherwise); ranked matches of three rounds.</summary>
        public CompetitionTests()
        {
            Server.Data.Content["RankedPlay"]["Maps"] = new JArray("DeDust");
            Server.Data.Content["RankedPlay"]["Bots"] = new JArray("BOT0001");
            Server.Data.Content["RankedPlay"]["RoundCount"] = 3;
            SeedMatches("mission.create", () => _seed);
            foreach (string create in new[] { "rankedplay.create", "match.createcupbot" })
            {
                SeedMatches(create, () => _seed, match =>
                {
                    match["FirstSide"] = 0;
                    match["LastSide"] = 1;
                });
            }
        }

        private JObject NewUser { get { return (JObject)Server.Data.Content["NewUser"]; } }
        private JObject ServerChar { get { return (JObject)Details["UserCharData"]; } }
        private static SelfUserCharData Self { get { return SelfUserData.GetInstance().UserCharData; } }

        /// <summary>The match that the team setup's battle handler starts, played from seed to
        /// the screen its result goes back to.</summary>
        private T Play<T>(PopupTeamSetup setup, int seed) where T : BaseScreen
        {
            _seed = seed;
            Press(setup.BattleButton);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is MatchScreen, 30f));
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is ResultScreen, 1500f));
            return ChangeTo<T>(() => { });
        }

        /// <summary>A tap on a mission world's, a stage's or the stage details' button.</summary>
        private static void Access(Component item)
        {
            Press(Field<ButtonTELVILIO>(item, "_accessButton"));
        }

        /// <summary>The start to the home screen, its transition over.</summary>
        private HomeScreen AtHome()
        {
            return ChangeTo<HomeScreen>(() => StartAtHome());
        }

        [Fact]
        public void MissionStageIsWonThenLostFromTheMissionScreen()
        {
            MissionScreen missions = ChangeTo<MissionScreen>(AtHome().ChangeScreenMission);
            MissionWorldController worlds = Field<MissionWorldController>(missions, "_worldController");
            MissionStageController stages = Field<MissionStageController>(missions, "_stageController");
            Access(worlds.GetItem("WRLD0001"));
            Assert.True(Field<GameObject>(stages.GetItem("STS0003"), "_lockBlock").activeSelf);
            Access(stages.GetItem("STS0002"));
            Access(stages.GetDetails());
            int gcash = Self.GCash;

            // Won: back on the mission screen, the stage clear, its rewards and the chest.
            Assert.Same(missions, Play<MissionScreen>(Shown<PopupTeamSetup>(), 8));
            MissionStageClear clear = Shown<MissionStageClear>();
            Assert.True(clear.DoneItem.IsNewClear);
            clear.Close();
            TakeRewards();
            Shown<PopupGetRewardBox>().OnOkClicked();
            Assert.True(EngineLoop.RunUntil(() => !Field<GameObject>(missions, "_overlay").activeSelf, 10f));
            JObject world = (JObject)Details["UserMission"]["WorldCompletion"]["WRLD0001"];
            Assert.Contains("Clear", world["StageCompletion"]["STS0002"]["Completion"].Values<string>());
            Assert.Contains("Clear", SelfUserData.GetInstance().UserMission.GetStageData("WRLD0001", "STS0002").Completion);
            Assert.True(Self.GCash >= gcash + 100);
            Assert.Equal((int)ServerChar["GCash"], Self.GCash);
            Assert.Equal(Details["UserInventory"]["BoxSlot"]["BoxList"].Values<string>(), SelfUserData.GetInstance().UserInventory.BoxSlot.BoxList);
            // The next stage is open, on this visit and the next.
            Assert.False(Field<GameObject>(stages.GetItem("STS0003"), "_lockBlock").activeSelf);
            Press(Field<ButtonTELVILIO>(missions, "_homeButton"));
            HomeScreen home = ChangeTo<HomeScreen>(() => { });
            Assert.Same(missions, ChangeTo<MissionScreen>(home.ChangeScreenMission));
            Access(worlds.GetItem("WRLD0001"));
            Assert.False(Field<GameObject>(stages.GetItem("STS0003"), "_lockBlock").activeSelf);

            // Lost: nothing more shown or given.
            Access(stages.GetItem("STS0002"));
            Access(stages.GetDetails());
            gcash = Self.GCash;
            string record = world["StageCompletion"]["STS0002"]["WinRecord"].ToString();
            Assert.Same(missions, Play<MissionScreen>(Shown<PopupTeamSetup>(), 2));
            Assert.True(EngineLoop.RunUntil(() => !Field<GameObject>(missions, "_overlay").activeSelf, 10f));
            Assert.Null(ShownNow<BasePopup>());
            Assert.Equal(gcash, Self.GCash);
            Assert.Equal(gcash, (int)ServerChar["GCash"]);
            Assert.Equal(record, world["StageCompletion"]["STS0002"]["WinRecord"].ToString());
        }

        [Fact]
        public void CupJoinedLostAndRejoinedFromTheCupPopup()
        {
            HomeScreen home = AtHome();
            home.CupClicked();
            PopupCup cup = Shown<PopupCup>();
            // Today's cup is selected (its button's collider off until another is chosen).
            ButtonCupSelection[] cups = Field<ButtonCupSelection[]>(cup, "_headerCupButtons");
            Assert.Equal(new[] { false, true, true }, cups.Select(c => Field<ButtonTELVILIO>(c, "_button").GetComponent<Collider>().enabled));
            cup.JoinCup();
            PopupTeamSetup setup = Shown<PopupTeamSetup>();
            JToken progress = Details["UserCup"]["CupProgress"]["CUP0001"];
            Assert.True((bool)progress["IsAlive"]);
            int gcash = Self.GCash;

            // Lost: the cup's play bonus (100 GCash), the cup result, then the cup popup again.
            Assert.Same(home, Play<HomeScreen>(setup, 3));
            TakeRewards();
            Assert.Equal(gcash + 100, Self.GCash);
            Assert.Equal(gcash + 100, (int)ServerChar["GCash"]);
            PopupCupResult result = Shown<PopupCupResult>();
            Assert.EndsWith("stopped at the quarter finals.", Field<PopupCupResult.BlockResultView>(result, "_blockLost").LabelJourneyDesc.text);
            result.Close();
            Assert.False((bool)Details["UserCup"]["CupProgress"]["CUP0001"]["IsAlive"]);

            // The cup's tree marks the loss at its first match; the re-entry costs 10 Gems (the
            // second entry), confirmed.
            cup = Shown<PopupCup>();
            cup.ShowCupTree();
            PopupCupTree tree = Shown<PopupCupTree>();
            Assert.True(Field<PopupCupTree.CupTreeView[]>(tree, "_trees")[2].LoseMarks[0].activeSelf);
            tree.Close();
            cup.RejoinCup();
            Tap(Shown<GeneralPopUpConfirmation>().ButtonList[0]);
            Shown<PopupTeamSetup>();
            progress = Details["UserCup"]["CupProgress"]["CUP0001"];
            Assert.True((bool)progress["IsAlive"]);
            Assert.Equal(2, (int)progress["EntryCount"]);
            Assert.Equal(90, Self.Gems);
            Assert.Equal(90, (int)ServerChar["Gems"]);
        }

        [Fact]
        public void RankedWinMovesMMRAndChestBars()
        {
            HomeScreen home = AtHome();
            home.RankPlayClicked();
            Press(Field<ButtonTELVILIO>(Shown<PopupRankedPlay>(), "_buttonPlay"));
            int gcash = Self.GCash;

            // Won: 25 MMR shown rising, then the win bonus (200 GCash).
            Assert.Same(home, Play<HomeScreen>(Shown<PopupTeamSetup>(), 4));
            PopupRankFluctuation mmr = Shown<PopupRankFluctuation>();
            Assert.Equal("+25", mmr.MMRIncLabel.text);
            Assert.True(EngineLoop.RunUntil(() => mmr.EndButton.gameObject.activeSelf, 10f));
            Press(mmr.EndButton);
            TakeRewards();
            Assert.Equal(25, Self.MMRData.Value);
            Assert.Equal(25, (int)ServerChar["MMRData"]["Value"]);
            // Bronze reached: the rank achievement moves on both sides.
            Assert.True(EngineLoop.RunUntil(() => Self.Achievements.ContainsKey("ACH0020"), 5f));
            Assert.Equal(1, (int)ServerChar["Achievements"]["ACH0020"]["Progress"]);
            Assert.Equal(gcash + 200, Self.GCash);
            Assert.Equal(gcash + 200, (int)ServerChar["GCash"]);

            // The win and play chests each gained a bar, as the ranked popup shows.
            JArray chests = (JArray)Details["UserInventory"]["RankedChest"];
            Assert.Equal(new[] { 1, 1 }, chests.Select(c => (int)c["BarCount"]));
            Assert.Equal(new[] { 1, 1 }, SelfUserData.GetInstance().UserInventory.RankedChest.Select(c => c.BarCount));
            Assert.True(EngineLoop.RunUntil(() => !home.BlockingManager.IsBlocking, 10f));
            home.RankPlayClicked();
            BarRankedReward[] bars = Field<BarRankedReward[]>(Field<BlockRankedSeason>(Shown<PopupRankedPlay>(), "_blockSeason"), "_rankRewards");
            Assert.Equal(1f / 3, Field<UISprite>(Field<ProgressBarStepped>(bars[0], "_progressBar"), "_progressBar").fillAmount, 3);
            Assert.Equal(1f / 5, Field<UISprite>(Field<ProgressBarStepped>(bars[1], "_progressBar"), "_progressBar").fillAmount, 3);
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
            ButtonTELVILIO claim = Field<ButtonTELVILIO>(bars[0], "_buttonClaim");
            Press(claim);
            TakeRewards();

            // Win chest: 300 GCash; the chest starts again after its cooldown, which the bar shows.
            Assert.Equal(gcash + 300, Self.GCash);
            Assert.Equal(gcash + 300, (int)ServerChar["GCash"]);
            JToken chest = Details["UserInventory"]["RankedChest"][0];
            Assert.Equal(0, (int)chest["BarCount"]);
            Assert.True((int)chest["ActiveTimestamp"] > GameServer.Server.Now());
            Assert.Equal((int)chest["ActiveTimestamp"], SelfUserData.GetInstance().UserInventory.RankedChest[0].ActiveTimestamp);
            Assert.True(EngineLoop.RunUntil(() => Field<GameObject>(bars[0], "_blockClaimed").activeSelf, 5f));
            Assert.False(claim.gameObject.activeInHierarchy);
            AssertRefused(done => PellanoRequestHandler.ClaimRankedChest(0, rewards => done()));
        }

        [Fact]
        public void RankRewardsShowEveryRankAndTheUsersOwn()
        {
            HomeScreen home = AtHome();

            RankRewardsScreen rewards = ChangeTo<RankRewardsScreen>(home.ChangeScreenRankReward);
            RewardMMRLogo[] ranks = rewards.FrameRankContainer.GetComponentsInChildren<RewardMMRLogo>();

            // One frame per tier, a block per rank of the game data; the user's own (Bronze, tier I) marked.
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
            // The season's play took the user to Silver, tier I (rank level 3: 1500 GCash, 15 Gems);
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
            Press(season.NextButton);
            Assert.Equal("You have received the Silver reward", season.ContentLabel.text);
            Press(season.NextButton);
            TakeRewards();
            Assert.Equal("+1100", season.MMRBonusLabel.text);
            Press(season.NextButton);
            Press(season.NextButton);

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
