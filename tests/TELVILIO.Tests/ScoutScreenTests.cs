using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The scout screen (HomeScreen.ChangeScreenScout) as a user taps through it from the start:
    /// each kind of scout shows the scouted players on the podium and closes, against the
    /// game-server stand-in.
    /// </summary>
    public class ScoutScreenTests : ServerSession
    {
        private JObject Details { get { return Server.Users.Values.Single().Details; } }
        private static SelfUserData Self { get { return SelfUserData.GetInstance(); } }

        public ScoutScreenTests()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["TeamData"]["MaxMembers"] = 20;
        }

        private static ScoutScreen OpenScout()
        {
            return Open<ScoutScreen>(StartToHome().ChangeScreenScout);
        }

        private static ButtonTELVILIO Price(ScoutScreen screen, string content, string price)
        {
            return Part<ButtonTELVILIO>(Part<GachaPrice>(Part<ScoutPlayer>(screen, content), price), "_buttonAction");
        }

        /// <summary>Runs frames until the podium presents a player (the info panel up, the
        /// overlay that blocks taps gone); the player's name.</summary>
        private static string Presented(PanelGetPlayer panel)
        {
            Assert.True(EngineLoop.RunUntil(() => panel.Podium.Info.gameObject.activeInHierarchy && !panel.OverlayCollider.activeSelf, 5f));
            return panel.Podium.Info.NameLabel.text;
        }

        private static void Closes(PanelGetPlayer panel)
        {
            Tap(panel.Podium.Info.OkButton);
            Assert.True(EngineLoop.RunUntil(() => !panel.gameObject.activeSelf, 5f));
        }

        [Fact]
        public void SingleScoutsShowTheScoutedPlayerAndAMultiOneWithoutTheGemsIsRefused()
        {
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Part<PanelGetPlayer>(screen, "_getPlayer");

            // The day's free local scout.
            Tap(Part<ButtonTELVILIO>(screen, "_buttonNormal"));
            Tap(Price(screen, "_scoutNormal", "_priceSingle"));
            string local = Presented(panel);
            Assert.Equal(local, Self.UserPlayerList.Last().Name);
            Assert.Equal("7/20", Part<UILabel>(screen, "_labelMember").text);
            Closes(panel);

            // The free premium scout, then once more for its gems.
            Tap(Part<ButtonTELVILIO>(screen, "_buttonPremium"));
            Tap(Price(screen, "_scoutPremium", "_priceSingle"));
            Presented(panel);
            Tap(panel.Podium.Info.GachaButton);
            string again = Presented(panel);
            Assert.Equal(again, Self.UserPlayerList.Last().Name);
            Closes(panel);
            Assert.Equal("70", Part<UILabel>(screen, "_labelGems").text);
            Assert.Equal(70, (int)Details["UserCharData"]["Gems"]);
            Assert.Equal(9, Details["UserPlayerList"].Count());
            Assert.Equal(Self.UserCharData.Team.Members, Details["UserCharData"]["TeamData"]["Members"].Values<string>());

            Tap(Price(screen, "_scoutPremium", "_priceMultiple"));
            Assert.Equal("Not Enough Gems", Shown<GeneralPopUpConfirmation>().TitleLabel.text);
            Assert.Equal(9, Details["UserPlayerList"].Count());
        }

        [Fact]
        public void AMultiScoutShowsItsTenPlayersOneByOne()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["Gems"] = 300;
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Part<PanelGetPlayer>(screen, "_getPlayer");

            Tap(Price(screen, "_scoutPremium", "_priceMultiple"));
            for (int left = 9; left > 0; left--)
            {
                Assert.Equal(Self.UserPlayerList[15 - left].Name, Presented(panel));
                Assert.Equal("OK (" + left + ")", panel.Podium.Info.OkButtonLabel.text);
                Tap(panel.Podium.Info.OkButton);
            }
            Assert.Equal(Self.UserPlayerList[15].Name, Presented(panel));
            Closes(panel);

            Assert.Equal(16, Details["UserPlayerList"].Count());
            Assert.Equal(300 - 270, (int)Details["UserCharData"]["Gems"]);
            Assert.Equal("30", Part<UILabel>(screen, "_labelGems").text);
        }

        [Fact]
        public void ATicketScoutShowsTheScoutedPlayer()
        {
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Part<PanelGetPlayer>(screen, "_getPlayer");

            Tap(Part<ButtonTELVILIO>(screen, "_buttonTicket"));
            ScoutTicketItem ticket = Part<ScoutTicket>(screen, "_scoutTicket").ListItem[0];
            Tap(ticket.ButtonAction);
            Assert.Equal(Self.UserPlayerList.Last().Name, Presented(panel));
            // The last ticket is used: no scouting again with it.
            Assert.False(panel.Podium.Info.GachaButton.gameObject.activeSelf);
            Closes(panel);

            Assert.False(ticket.ButtonAction.isEnabled);
            Assert.Equal(0, Self.UserInventory.GetTicketCount("TKT0001"));
            Assert.Equal(0, (int)Details["UserInventory"]["TicketList"]["TKT0001"]);
            Assert.Equal(7, Details["UserPlayerList"].Count());
        }
    }
}
