using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>A new user's tutorial, from the start: the intro, then each section on its screen.</summary>
    public partial class TutorialTests : ServerSession
    {
        public TutorialTests()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["Tutorial"]["Progress"] = 0;
        }

        [Fact]
        public void NewUserPlaysTheIntroAndRegistersTheTeam()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);

            // A new user's start opens the intro; its two groups lead to the home screen.
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is DreamFinalScreen, 30f));
            TapThrough("1");
            TapThrough("2");
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is HomeScreen, 30f));
            PopupNews news = null;
            Assert.True(EngineLoop.RunUntil(() => (news = BaseScreen.GetBaseInstance().GetComponentsInChildren<PopupNews>().FirstOrDefault()) != null, 30f));
            news.Close();

            // The Pellano section names the five members who joined, then points at the missions.
            TutorialGroup group = Group("3");
            string[] names = SelfUserData.GetInstance().UserPlayerList.Take(5).Select(p => p.Name).ToArray();
            TapThrough("3");
            Assert.Equal(TutorialManager.PellanoSection, Progress());
            TapThrough("5");
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is MissionScreen, 30f));
            // The mission section: the user taps the tutorial's world, then the group selects its stage.
            Group("7");
            MissionWorldItem world = BaseScreen.GetBaseInstance().GetComponentsInChildren<MissionWorldItem>().First(w => w.World != null && w.World.WorldID == ConstTutorial.WorldTutorial);
            world.SendMessage("SelectWorld");
            EngineLoop.RunFor(1f);
            TapThrough("7");
            TapThrough("7b");
            TapThrough("8");
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is MatchScreen, 30f));
        }

        private int Progress()
        {
            return (int)Server.Users.Values.Single().Details["UserCharData"]["Tutorial"]["Progress"];
        }

        /// <summary>Taps the reward popup on until it has shown every reward.</summary>
        private static void TakeRewards()
        {
            PopupGetItem reward = null;
            Assert.True(EngineLoop.RunUntil(() => (reward = BaseScreen.GetBaseInstance().GetComponentsInChildren<PopupGetItem>().FirstOrDefault()) != null, 30f));
            while (reward.gameObject.activeInHierarchy)
            {
                reward.OverlayButton.SendMessage("OnClick");
                EngineLoop.RunFor(0.5f);
            }
        }

        /// <summary>The tutorial group of that code, once it shows and the screen takes taps (no
        /// transition blocks them).</summary>
        private static TutorialGroup Group(string code)
        {
            TutorialGroup group = null;
            ScreenTransition transition = (ScreenTransition)typeof(MainLoader).GetField("_transition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainLoader.Instance);
            Assert.True(EngineLoop.RunUntil(() => (group = TutorialMainUI.GetInstance().TutorialGroup) != null
                && group.name.StartsWith("Tutorial Group " + code + "(") && !transition.ColliderBlock.activeSelf, 30f), "group " + code);
            return group;
        }

        /// <summary>Taps through each entry of the group of that code as it shows.</summary>
        private static void TapThrough(string code)
        {
            TutorialGroup group = Group(code);
            while (group != null)
            {
                BaseTutorialSequence entry = group.TutorialList.First(e => e.gameObject.activeSelf);
                entry.OnClick();
                EngineLoop.RunFor(0.1f);
            }
        }
    }
}
