/*
 * Drives the scout screen the way a user would, pressing each kind of scout and following the
 * podium until it closes, then checking gems, tickets and the member list on both client and
 * server. The constructor raises the team's member cap before any test starts the game. Price
 * reaches a scout's price button through three private fields. Presented waits until the podium
 * can take taps and returns the player's name, and Closes taps OK and waits for the panel to hide.
 */
using System.Collections.Generic;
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
        private static SelfUserData Self { get { return SelfUserData.GetInstance(); } }

        public ScoutScreenTests()
        {
            // C# runs the base constructor first, so this edit comes after the loader is up but
            // before any test starts the game. That makes the cap read as 20.
            Server.Data.Content["NewUser"]["UserCharData"]["TeamData"]["MaxMembers"] = 20;
        }

        private static ScoutScreen OpenScout()
        {
            return Open<ScoutScreen>(home => home.ChangeScreenScout());
        }

        private static ButtonTELVILIO Price(ScoutScreen screen, string content, string price)
        {
            // This follows three private fields in turn (scout content, price block, action
            // button). A wrong name ends in a null reference.
            return Field<ButtonTELVILIO>(Field<GachaPrice>(Field<ScoutPlayer>(screen, content), price), "_buttonAction");
        }

        /// <summary>Runs frames until the podium presents a player (the info panel up, the
        /// overlay that blocks taps gone); the player's name.</summary>
        private static string Presented(PanelGetPlayer panel)
        {
            // This requires both the info panel in the hierarchy and the tap-blocking overlay off,
            // so OK and scout-again can be pressed.
            Assert.True(EngineLoop.RunUntil(() => panel.Podium.Info.gameObject.activeInHierarchy && !panel.OverlayCollider.activeSelf, 5f));
            return panel.Podium.Info.NameLabel.text;
        }

        private static void Closes(PanelGetPlayer panel)
        {
            Press(panel.Podium.Info.OkButton);
            Assert.True(EngineLoop.RunUntil(() => !panel.gameObject.activeSelf, 5f));
        }

        [Fact]
        public void SingleScoutsShowTheScoutedPlayerAndAMultiOneWithoutTheGemsIsRefused()
        {
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Field<PanelGetPlayer>(screen, "_getPlayer");

            // The day's free local scout.
            Press(Field<ButtonTELVILIO>(screen, "_buttonNormal"));
            Press(Price(screen, "_scoutNormal", "_priceSingle"));
            string local = Presented(panel);
            // A scouted player is appended to the end of UserPlayerList.
            Assert.Equal(local, Self.UserPlayerList.Last().Name);
            // Six members plus the one scouted gives 7 out of the raised cap of 20.
            Assert.Equal("7/20", Field<UILabel>(screen, "_labelMember").text);
            Closes(panel);

            // The free premium scout, then once more for its gems.
            Press(Field<ButtonTELVILIO>(screen, "_buttonPremium"));
            Press(Price(screen, "_scoutPremium", "_priceSingle"));
            Presented(panel);
            // The podium's scout button scouts again, this time paying gems.
            Press(panel.Podium.Info.GachaButton);
            string again = Presented(panel);
            Assert.Equal(again, Self.UserPlayerList.Last().Name);
            Closes(panel);
            Assert.Equal("70", Field<UILabel>(screen, "_labelGems").text);
            Assert.Equal(70, (int)Details["UserCharData"]["Gems"]);
            // Six members plus three single scouts gives 9.
            Assert.Equal(9, Details["UserPlayerList"].Count());
            Assert.Equal(Self.UserCharData.Team.Members, Details["UserCharData"]["TeamData"]["Members"].Values<string>());

            Press(Price(screen, "_scoutPremium", "_priceMultiple"));
            Assert.Equal("Not Enough Gems", Shown<GeneralPopUpConfirmation>().TitleLabel.text);
            // The refused multi scout adds no one.
            Assert.Equal(9, Details["UserPlayerList"].Count());
        }

        [Fact]
        public void AMultiScoutShowsItsTenPlayersOneByOne()
        {
            Server.Data.Content["NewUser"]["UserCharData"]["Gems"] = 300;
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Field<PanelGetPlayer>(screen, "_getPlayer");

            Press(Price(screen, "_scoutPremium", "_priceMultiple"));
            // Ten players, at indices 6 to 15. With 9 left the shown one is index 15 - 9 = 6, and
            // the OK label counts down the ones still to come.
            for (int left = 9; left > 0; left--)
            {
                Assert.Equal(Self.UserPlayerList[15 - left].Name, Presented(panel));
                Assert.Equal("OK (" + left + ")", panel.Podium.Info.OkButtonLabel.text);
                Press(panel.Podium.Info.OkButton);
            }
            Assert.Equal(Self.UserPlayerList[15].Name, Presented(panel));
            // This copies the podiums before closing, so the check looks at the same ones the draw
            // used.
            List<Podium> shown = panel.Podium.Multiple.PodiumList.ToList();
            Closes(panel);
            // Closing resets and hides each podium the draw showed.
            Assert.All(shown, podium => Assert.False(podium.gameObject.activeSelf));

            Assert.Equal(16, Details["UserPlayerList"].Count());
            // The multi scout costs 270, leaving 30 of the 300.
            Assert.Equal(300 - 270, (int)Details["UserCharData"]["Gems"]);
            Assert.Equal("30", Field<UILabel>(screen, "_labelGems").text);
        }

        [Fact]
        public void ATicketScoutShowsTheScoutedPlayer()
        {
            ScoutScreen screen = OpenScout();
            PanelGetPlayer panel = Field<PanelGetPlayer>(screen, "_getPlayer");

            Press(Field<ButtonTELVILIO>(screen, "_buttonTicket"));
            // This uses the first ticket listed.
            ScoutTicketItem ticket = Field<ScoutTicket>(screen, "_scoutTicket").ListItem[0];
            Press(ticket.ButtonAction);
            Assert.Equal(Self.UserPlayerList.Last().Name, Presented(panel));
            // The last ticket is used: no scouting again with it.
            Assert.False(panel.Podium.Info.GachaButton.gameObject.activeSelf);
            Closes(panel);

            Assert.False(ticket.ButtonAction.isEnabled);
            Assert.Equal(0, Self.UserInventory.GetTicketCount("TKT0001"));
            Assert.Equal(0, (int)Details["UserInventory"]["TicketList"]["TKT0001"]);
            // Six members plus the ticket's one gives 7.
            Assert.Equal(7, Details["UserPlayerList"].Count());
        }
    }
}
