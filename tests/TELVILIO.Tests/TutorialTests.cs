using System.Linq;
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
            Shown<PopupNews>(30f).Close();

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

        /// <summary>The tutorial group of that code, once it shows and the screen takes taps (no
        /// transition blocks them).</summary>
        private static TutorialGroup Group(string code)
        {
            TutorialGroup group = null;
            Assert.True(EngineLoop.RunUntil(() => (group = TutorialMainUI.GetInstance().TutorialGroup) != null
                && group.name.StartsWith("Tutorial Group " + code + "(") && TransitionOver(), 30f), "group " + code);
            return group;
        }

        /// <summary>Taps through each entry of the group of that code as it shows.</summary>
        private static void TapThrough(string code)
        {
            TutorialGroup group = Group(code);
            for (int taps = 0; group != null; taps++)
            {
                Assert.True(taps < group.TutorialList.Count, "group " + code + " did not end");
                Tap(group.TutorialList.First(e => e.gameObject.activeSelf));
                EngineLoop.RunFor(0.1f);
            }
        }
    }
}
