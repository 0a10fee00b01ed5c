using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>The start as the player runs it: scene 0 to the home screen and its first popups.</summary>
    public class StartTests : ServerSession
    {
        [Fact]
        public void StartReachesHomeAndShowsTheFirstPopups()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);

            PopupNews news = null;
            Assert.True(EngineLoop.RunUntil(() => (news = Shown<PopupNews>()) != null, 30f));
            HomeScreen home = Assert.IsType<HomeScreen>(BaseScreen.GetBaseInstance());
            Assert.Equal(2, home.SceneIndex);
            Assert.True(home.BlockingManager.IsBlocking);
            JToken sent = Server.Data.Content.SelectToken("$..UserNews[0]");
            Assert.Equal((string)sent["Title"], news.Title.text);
            Assert.Equal((string)sent["Content"], news.Content.text);

            // Closing the news moves the chain on to the daily login reward; its claim is paid on
            // the server and shown in the reward popup, which the overlay's tap moves on, leaving
            // the home screen the screen.
            news.Close();
            PopUpFifteenClaimDailyRewards daily = null;
            Assert.True(EngineLoop.RunUntil(() => (daily = Shown<PopUpFifteenClaimDailyRewards>()) != null, 5f));
            Assert.True(home.BlockingManager.IsBlocking);
            int gcash = SelfUserData.GetInstance().UserCharData.GCash;
            daily.OnClickClaim();
            PopupGetItem reward = null;
            Assert.True(EngineLoop.RunUntil(() => (reward = Shown<PopupGetItem>()) != null && reward.gameObject.activeInHierarchy, 10f));
            reward.OverlayButton.SendMessage("OnClick");
            EngineLoop.RunFor(1f);
            Assert.False(reward.gameObject.activeInHierarchy);
            Assert.Same(home, BaseScreen.GetBaseInstance());
            Assert.Equal(gcash + 500, SelfUserData.GetInstance().UserCharData.GCash);
            Assert.Equal((int)Server.Users.Values.Single().Details["UserCharData"]["GCash"], gcash + 500);

            // Behind the popups the members walk the room and one settles at a piece of furniture.
            Assert.True(EngineLoop.RunUntil(() => home.Controller.Member.PlayersInPellano.Any(m => m.State == GHPlayerController.GHPlayerState.Interact), 120f));
        }
    }
}
