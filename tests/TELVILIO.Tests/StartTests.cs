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

            // Closing the news moves the chain on to the daily login reward.
            news.Close();
            Assert.True(EngineLoop.RunUntil(() => Shown<PopUpFifteenClaimDailyRewards>() != null, 5f));
            Assert.True(home.BlockingManager.IsBlocking);

            // Behind the popups the members walk the room and one settles at a piece of furniture.
            Assert.True(EngineLoop.RunUntil(() => home.Controller.Member.PlayersInPellano.Any(m => m.State == GHPlayerController.GHPlayerState.Interact), 120f));
        }

        private static T Shown<T>() where T : Component
        {
            BaseScreen screen = BaseScreen.GetBaseInstance();
            return screen == null ? null : screen.gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        }
    }
}
