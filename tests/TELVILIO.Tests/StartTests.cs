using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>The start as the player runs it: scene 0 to the home screen and its popup chain.</summary>
    public class StartTests : ServerSession
    {
        [Fact]
        public void StartRunsThePopupChainToItsEnd()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);

            PopupNews news = Shown<PopupNews>(30f);
            HomeScreen home = Assert.IsType<HomeScreen>(BaseScreen.GetBaseInstance());
            Assert.Equal(2, home.SceneIndex);
            Assert.True(home.BlockingManager.IsBlocking);
            JToken sent = Server.Data.Content.SelectToken("$..UserNews[0]");
            Assert.Equal((string)sent["Title"], news.Title.text);
            Assert.Equal((string)sent["Content"], news.Content.text);

            // Closing the news moves the chain on to the 15-days reward, which only its claim
            // closes: a tap where the OK button is hidden does nothing.
            news.Close();
            PopUpFifteenClaimDailyRewards fifteen = Shown<PopUpFifteenClaimDailyRewards>(5f);
            GameObject ok = Field<GameObject>(fifteen, "_blockOK");
            Assert.False(ok.activeSelf);
            Tap(ok.GetComponentsInChildren<ButtonTELVILIO>(true).Single());
            EngineLoop.RunFor(1f);
            Assert.True(fifteen.gameObject.activeInHierarchy);
            Tap(Field<GameObject>(fifteen, "_blockClaim").transform.GetComponentInChildren<ButtonTELVILIO>());
            TakeRewards();

            // Then the daily reward, its week laid out with today's day first; its claim too is
            // shown in the reward popup.
            PopupClaimDailyRewards daily = Shown<PopupClaimDailyRewards>();
            Assert.Equal(7, Field<Transform>(daily, "_dailyRewardsHolder").GetComponentsInChildren<DailyRewardsContainer>().Length);
            daily.OnClickClaim();
            TakeRewards();

            // Then the cups of the day: the client's cups, by name (the free-for-all one as such).
            PopupCupToday cups = Shown<PopupCupToday>();
            string[] names = Field<BlockCupTodayItem[]>(cups, "_items").Select(item => Field<UILabel>(item, "_labelName").text).ToArray();
            Assert.Equal(SelfUserData.GetInstance().UserCup.CupList.Select(cup => cup.Type == "FFA" ? "Free for All" : CollectionCup.GetInstance().GetData(cup.CupID).Name), names);
            // Their times in the device's own zone.
            TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            Func<int, string> local = time => DateTimeOffset.FromUnixTimeSeconds(time).ToOffset(offset).ToString("HH:mm");
            Assert.Equal(SelfUserData.GetInstance().UserCup.CupList.Select(cup => local(cup.TimeStart) + " - " + local(cup.TimeEnd)), Field<BlockCupTodayItem[]>(cups, "_items").Select(item => Field<UILabel>(item, "_labelTime").text));
            cups.Close();

            // The chain ends: nothing blocks the home screen, whose header shows the amounts that
            // client and server agree on (both claims paid 500).
            Assert.True(EngineLoop.RunUntil(() => !home.BlockingManager.IsBlocking, 5f));
            SelfUserCharData self = SelfUserData.GetInstance().UserCharData;
            JObject server = (JObject)Details["UserCharData"];
            Assert.True(EngineLoop.RunUntil(() => home.GCashLabel.text == UtilTextFormat.FormatNumber(self.GCash), 5f), home.GCashLabel.text);
            Assert.Equal(UtilTextFormat.FormatNumber(self.BCoins), home.BCoinsLabel.text);
            Assert.Equal(UtilTextFormat.FormatNumber(self.Gems), home.GemsLabel.text);
            Assert.Equal(6000, self.GCash);
            Assert.Equal(6000, (int)server["GCash"]);
            Assert.All(new[] { "GR0001", "GR0002" }, id => Assert.Equal(1, (int)server["DailyLogin"][id]["LoginCount"]));
            Assert.Empty(self.DailyRewardAvailable());

            // Behind the popups the members walk the room and settle at its pieces: after a turn at
            // a gaming PC a member has Exp pending, which the room sends to the server.
            Assert.True(EngineLoop.RunUntil(() => SelfUserData.GetInstance().UserPlayerList.Any(p => p.PendingExp > 0), 300f));
            JArray players = (JArray)Details["UserPlayerList"];
            Assert.True(EngineLoop.RunUntil(() =>
            {
                lock (Server.Lock)
                {
                    return SelfUserData.GetInstance().UserPlayerList.All(p => p.PendingExp == (int)players.Single(q => (string)q["PlayerID"] == p.PlayerID)["PendingExp"]);
                }
            }, 10f));
        }
    }
}
