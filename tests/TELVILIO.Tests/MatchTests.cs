using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// A bot mission match as a user plays it from home against the server stand-in: the mission
    /// team setup's battle button has the mission's room manager ask for the match
    /// (mission.create), MatchScreen and MatchController play it frame by frame in the start
    /// program's match and map scenes, and the room manager finalizes it (mission.finalize).
    /// </summary>
    public class MatchTests : ServerSession
    {
        /// <summary>The finalize data the server took, in order.</summary>
        private readonly List<JObject> _finalized = new List<JObject>();
        private int _seed;

        /// <summary>The server's mission.create with the test's seeds in place of random ones;
        /// its mission.finalize noting what it took.</summary>
        public MatchTests()
        {
            SeedMatches("mission.create", () => _seed);
            Func<GameServer.ActionContext, JToken> finalize = Server.Actions["mission.finalize"];
            Server.Actions["mission.finalize"] = c =>
            {
                _finalized.Add((JObject)c.ActData.DeepClone());
                return finalize(c);
            };
        }

        /// <summary>A fresh start of the game to home; the mission screen from its button and the
        /// team setup of a stage of its first world, as the stage's battle button opens it; its
        /// battle button; the match played up to the round start.</summary>
        private MatchController StartMatch(int seed)
        {
            _seed = seed;
            StartAtHome();
            HomeScreen home = ChangeTo<HomeScreen>(() => { });
            ChangeTo<MissionScreen>(home.ChangeScreenMission);
            PopupTeamSetup.ShowPopupMissionSetup("WRLD0001", "STS0002", UtilMission.CheckRules("RUL0001"));
            PopupTeamSetup setup = Shown<PopupTeamSetup>();
            Assert.True(setup.BattleButton.isEnabled);

            Press(setup.BattleButton);
            Assert.True(EngineLoop.RunUntil(() => MatchScreen.GetInstance() != null && MatchScreen.GetInstance().Match != null
                && MatchScreen.GetInstance().Match.State == MatchController.GameState.Running, 30f));
            return MatchScreen.GetInstance().Match;
        }

        /// <summary>Plays the match to the server's reply and the result screen; the finalize data
        /// the server took (without the match's ID and key and the session's time).</summary>
        private JObject PlayMatch()
        {
            int count = _finalized.Count;
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is ResultScreen, 1500f));
            Assert.Equal(count + 1, _finalized.Count);
            JObject sent = _finalized[count];
            foreach (string field in new[] { "MatchID", "UpdateKey", "SessionTime" })
            {
                sent.Remove(field);
            }
            return sent;
        }

        [Fact]
        public void BotMatchPlaysRoundsToTheFinalizedResult()
        {
            MatchController match = StartMatch(8);
            DataMatchStat stat = DataMatchStat.GetInstance();
            SelfUserData self = SelfUserData.GetInstance();
            int gcash = self.UserCharData.GCash;

            Assert.True(EngineLoop.RunUntil(() => match.State == MatchController.GameState.Ended, 200f));
            Assert.Equal(1, stat.Score.Sum());
            Assert.True(match.TimeCount > 0f && match.TurnCount > 0);
            // The statistic the user opens lists the ten players, each team by score.
            MatchScreen.GetInstance().ShowGlobalStat();
            EngineLoop.Frame();
            Assert.Equal(stat.PlayerList.Concat(stat.OppPlayerList).Select(p => p.PlayerData.Name).OrderBy(n => n),
                MatchScreen.GetInstance().Statistic.AllNameLabels.Select(l => l.text).OrderBy(n => n));

            JObject sent = PlayMatch();
            Assert.Equal(DataMatchStat.ScoreToWin, stat.Score[0]);
            Assert.True(stat.Score[1] < stat.Score[0]);
            Assert.Equal(stat.Score[0], (int)sent["Score"]["HomeTeam"]);
            Assert.Equal(stat.Score[1], (int)sent["Score"]["AwayTeam"]);
            Assert.True(sent["HomeKDAStats"].Concat(sent["AwayKDAStats"]).Sum(k => (int)k.First[0]) > 0);
            // The server recorded the clear and gave the stage's reward (Clear: 100 GCash); the
            // client holds what the reply said, and the clear reward the mission screen shows.
            JObject details = Server.Users[self.UserID].Details;
            Assert.Contains("Clear", details.SelectToken("UserMission.WorldCompletion.WRLD0001.StageCompletion.STS0002.Completion").Values<string>());
            Assert.Equal(gcash + 100, (int)details["UserCharData"]["GCash"]);
            Assert.Equal(gcash + 100, self.UserCharData.GCash);
            Assert.Contains("Clear", self.UserMission.GetStageData("WRLD0001", "STS0002").Completion);
            Assert.Equal(BaseReward.TypeGCash, MissionAdditionalInfo.GetInstance().ClearReward["Clear"].Single().RewardType);
            // The clear and each of the user's kills move their achievements on both sides.
            int kills = sent["HomeKDAStats"].Sum(k => (int)k.First[0]);
            Assert.True(kills > 0);
            Assert.True(EngineLoop.RunUntil(() => self.UserCharData.Achievements.ContainsKey("ACH0033") && self.UserCharData.Achievements["ACH0019"].Progress == kills, 10f));
            Assert.Equal(1, (int)details.SelectToken("UserCharData.Achievements.ACH0033.Progress"));
            Assert.Equal(kills, (int)details.SelectToken("UserCharData.Achievements.ACH0019.Progress"));
        }

        [Fact]
        public void SameSeedPlaysTheSameMatch()
        {
            StartMatch(11);
            JObject first = PlayMatch();
            // A new user of the same game data plays the second.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            StartMatch(11);

            Assert.Equal(first.ToString(), PlayMatch().ToString());
        }

        [Fact]
        public void PlantedBombOutlastsTheTerroristsUntilDefused()
        {
            MatchController match = StartMatch(1);
            Assert.True(EngineLoop.RunUntil(() => match.Bomb.IsActivated || match.State == MatchController.GameState.Ended, 200f));
            Assert.True(match.Bomb.IsActivated);
            int[] score = DataMatchStat.GetInstance().Score.ToArray();

            foreach (PlayerController terrorist in match.TeamList[0].PlayerList)
            {
                terrorist.Model.ApplyDamage(1000);
            }
            EngineLoop.RunFor(1f);

            Assert.Equal(MatchController.GameState.Running, match.State);
            Assert.True(EngineLoop.RunUntil(() => match.State == MatchController.GameState.Ended, 60f));
            Assert.False(match.Bomb.IsExploded);
            Assert.False(match.Bomb.IsActivated);
            int counterTerroristTeam = match.TeamList[1].TeamIndex;
            Assert.Equal(score[counterTerroristTeam] + 1, DataMatchStat.GetInstance().Score[counterTerroristTeam]);
        }
    }
}
