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
        /// <summary>A new user; the mission's and the ranked match are drawn from fixed seeds, the
        /// ranked one's sides fixed (the server draws them otherwise): the user loses the first.</summary>
        public TutorialTests()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["Tutorial"]["Progress"] = 0;
            SeedMatches("mission.create", () => 2);
            SeedMatches("rankedplay.create", () => 1, match =>
            {
                match["FirstSide"] = 0;
                match["LastSide"] = 1;
            });
        }

        [Fact]
        public void NewUserPlaysTheTutorialToItsEnd()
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
            JToken charData = Details["UserCharData"];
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
            // The first chest: the groups tap it and unlock it, then open it at once for its rewards.
            foreach (string code in new[] { "12", "12b", "12c", "12d" })
            {
                TapThrough(code);
            }
            TakeRewards();
            Assert.Equal(TutorialManager.OpenChestSection, Progress());

            // The recruit section: the scout's free premium scout presents a player; back home.
            TapThrough("12e");
            TapThrough("13");
            PanelGetPlayer panel = Field<PanelGetPlayer>(BaseScreen.GetBaseInstance(), "_getPlayer");
            Assert.True(EngineLoop.RunUntil(() => panel.Podium.Info.gameObject.activeInHierarchy && !panel.OverlayCollider.activeSelf, 10f));
            Press(panel.Podium.Info.OkButton);
            TapThrough("13b");
            Assert.Equal(TutorialManager.RecruitSection, Progress());
            ChangeTo<HomeScreen>(((ScoutScreen)BaseScreen.GetBaseInstance()).GoToHomeScreen);

            // The tactic section: the lineup, its weapons and the card that the groups upgrade
            // and put in, saved on the way home.
            foreach (string code in new[] { "14", "15", "15b", "15b2", "15d", "15e", "15f", "15h", "16", "16b" })
            {
                TapThrough(code);
            }
            TakeRewards();
            TapThrough("16c");
            TapThrough("16d");

            // The ranked section: its groups open the ranked play and start its one-round match;
            // back home, its reward and the broken weapon's popup, closed with its X.
            foreach (string code in new[] { "17", "17a", "17b", "17d" })
            {
                TapThrough(code);
            }
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is HomeScreen, 900f));
            Assert.Equal(TutorialManager.RankedMatchSection, Progress());
            TakeRewards();
            Press(Shown<PopupWeaponExpired>().CloseButton);

            // The furnish section: the groups buy the first furniture, the user places it and steps
            // through the room's milestone, and the groups lead on to the shop.
            foreach (string code in new[] { "18", "18b", "19", "19a" })
            {
                TapThrough(code);
            }
            HomeScreen.GetInstance().FurnishController.FurnitureEditorObject.Confirm();
            PopupPellanoMilestone milestone = Shown<PopupPellanoMilestone>();
            milestone.Next();
            TakeRewards();
            milestone.Next();
            TapThrough("19b");
            Assert.Equal(TutorialManager.FurnishSection, Progress());
            TapThrough("19c");

            // The shop section buys the day's deal; back home, the daily logins and the last group.
            TapThrough("20");
            TakeRewards();
            TapThrough("20c");
            PopUpFifteenClaimDailyRewards fifteen = Shown<PopUpFifteenClaimDailyRewards>();
            Tap(Field<GameObject>(fifteen, "_blockClaim").transform.GetComponentInChildren<ButtonTELVILIO>());
            TakeRewards();
            Shown<PopupClaimDailyRewards>().OnClickClaim();
            TakeRewards();
            TapThrough("21");
            Assert.Equal(TutorialManager.FinalSection, Progress());
            Assert.Equal(TutorialManager.FinalSection, SelfUserData.GetInstance().UserCharData.Tutorial.Progress);
            Assert.IsType<HomeScreen>(BaseScreen.GetBaseInstance());
        }

        private int Progress()
        {
            return (int)Details["UserCharData"]["Tutorial"]["Progress"];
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
