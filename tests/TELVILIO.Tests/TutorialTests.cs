using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>A new user's tutorial, from the start: the intro, then each section on its screen.</summary>
    public class TutorialTests : ServerSession
    {
        /// <summary>A new user; the mission's match is drawn from fixed seeds (the server draws
        /// them otherwise), which the user loses.</summary>
        public TutorialTests()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["Tutorial"]["Progress"] = 0;
            SeedMatches("mission.create", () => 1);
        }

        [Fact]
        public void NewUserPlaysTheIntroAndRegistersTheTeam()
        {
            // A new user's start opens the intro; its two groups lead to the home screen.
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is DreamFinalScreen, 30f));
            TapThrough("1");
            TapThrough("2");
            ChangeTo<HomeScreen>(() => { });
            Shown<PopupNews>().Close();

            // The clubhouse section names the five members who joined, then points at the missions.
            TutorialGroup group = Group("3");
            string[] names = SelfUserData.GetInstance().UserPlayerList.Take(5).Select(p => p.Name).ToArray();
            Assert.All(names, name => Assert.Contains(name, ((CustomLabelTutorial)group.TutorialList[6]).TextContentLabel.text));
            TapThrough("3");
            Assert.Equal(TutorialManager.PellanoSection, Progress());
            TapThrough("5");

            // The mission section: the user taps the tutorial's world, the groups select its stage and
            // start its match, which the server finalizes; back on the mission screen its result's
            // group leads home, and home on to the registration.
            ChangeTo<MissionScreen>(() => { });
            Group("7");
            BaseScreen.GetBaseInstance().GetComponentsInChildren<MissionWorldItem>().Single(w => w.World.WorldID == ConstTutorial.WorldTutorial).SendMessage("SelectWorld");
            TapThrough("7");
            TapThrough("7b");
            TapThrough("8");
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is ResultScreen, 1500f));
            Assert.Equal(TutorialManager.MissionSection, Progress());
            ChangeTo<MissionScreen>(() => { });
            TapThrough("8b");
            ChangeTo<HomeScreen>(() => { });
            TapThrough("9");

            // An empty name shows its notice; a name, a logo and a country register the team on the
            // server, and the next group shows it.
            RegisterTutorialSequence register = (RegisterTutorialSequence)Group("10").TutorialList[0];
            register.OnRegisterClick();
            GeneralPopUpConfirmation notice = Shown<GeneralPopUpConfirmation>();
            Assert.Equal("Invalid Name", notice.TitleLabel.text);
            Press(notice.ButtonList[0]);
            register.NameInput.value = "Night Owls";
            Tap(register.LogoList[2]);
            register.OnDropDownClick();
            Tap(register.NationalityList[11]);
            Assert.False(register.PopupNationality.activeSelf);
            register.OnRegisterClick();
            TeamFormTutorialSequence team = (TeamFormTutorialSequence)Group("11").TutorialList[0];
            Assert.Equal("Night Owls", team.TeamLabel.text);
            JToken charData = Server.Users.Values.Single().Details["UserCharData"];
            Assert.Equal("Night Owls", (string)charData["UserName"]);
            Assert.Equal("Night Owls", (string)charData["TeamData"]["Name"]);
            Assert.Equal(RegisterTutorialSequence.AvailLogo[2], (string)charData["TeamData"]["Logo"]);
            Assert.Equal(UtilCountry.CountryCodeList[11], (string)charData["Nationality"]);
            Assert.Equal(TutorialManager.CreateTeamSection, Progress());

            // A second start resumes at the stored section: the first chest.
            Fresh();
            Home();
            Group("12");
            Assert.Equal("Night Owls", SelfUserData.GetInstance().UserCharData.Team.Name);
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
