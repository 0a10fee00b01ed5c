/*
 * Drives the tactic screen through its buttons and handlers in the order a user would, and checks
 * each outcome twice: on the client's SelfUserData and in the server's stored Details for the
 * user. Each test opens the screen fresh through OpenTactic. Most tests end by leaving the screen,
 * so the save that leaving triggers reaches the server before the server-side asserts. Tests that
 * need more BCoins, worn weapons or extra card copies edit the NewUser template before OpenTactic,
 * so the edits are in place before anything is loaded.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The tactic screen (HomeScreen.ChangeScreenTactic) as a user taps through it from the start:
    /// the lineup, its weapons and their repair, the cards, and the weapon picker's shop, against
    /// the game-server stand-in.
    /// </summary>
    public class TacticScreenTests : ServerSession
    {
        /// <summary>
        /// Fetched on every access rather than cached, so each assert reads whatever instance
        /// GetInstance returns at that moment.
        /// </summary>
        private static SelfUserData Self { get { return SelfUserData.GetInstance(); } }
        /// <summary>
        /// Tests edit this template before OpenTactic to set balances, durabilities and card
        /// amounts.
        /// </summary>
        private JToken NewUser { get { return Server.Data.Content["NewUser"]; } }

        private static TacticScreen OpenTactic()
        {
            // Runs ChangeScreenTactic on the home screen and returns the TacticScreen once it is
            // shown.
            return Open<TacticScreen>(home => home.ChangeScreenTactic());
        }

        /// <summary>The back button saves the tactic, then the game goes back home.</summary>
        private static void SaveAndGoBack(TacticScreen screen)
        {
            // Waits until HomeScreen is current after the press; the asserts on Details that
            // follow rely on the save made on the way out.
            ChangeTo<HomeScreen>(() => Press(screen.BackButton));
        }

        [Fact]
        public void ASeatsPlayerIsChangedAndKeptOnTheServer()
        {
            TacticScreen screen = OpenTactic();
            TacticLineup lineup = screen.Lineup;
            // Opened and closed without a choice, the seat keeps its player.
            Press(lineup.LineupDetail.ButtonPlayer);
            Press(lineup.PlayerSelect.ButtonClose);
            Assert.Equal("Ardi", lineup.LineupPlayers[0].LabelNameDefault.text);

            Press(lineup.LineupDetail.ButtonPlayer);
            // Single both finds Budi and checks that exactly one card is active in the picker; any
            // other count fails the test.
            PlayerCardTacticUI budi = lineup.PlayerSelect.ListPlayer.Single(c => c.gameObject.activeSelf);
            Assert.Equal("Budi", budi.Name.text);
            // The card is selected first and then confirmed; the picker is expected to be closed
            // afterwards.
            budi.OnClickCard();
            budi.Confirm();
            Assert.False(lineup.PlayerSelect.gameObject.activeSelf);
            Assert.Equal("Budi", lineup.LineupPlayers[0].LabelNameDefault.text);
            Assert.Equal("Budi", lineup.LineupDetail.LabelName.text);

            SaveAndGoBack(screen);
            // Seat 0 is checked on the client and in the server's TeamData, so both the local
            // change and the save on leaving are covered.
            Assert.Equal("ply0006", Self.UserCharData.Team.SeatLineup[0].PlayerID);
            Assert.Equal("ply0006", (string)Details["UserCharData"]["TeamData"]["SeatLineup"][0]["PlayerID"]);
        }

        [Fact]
        public void AWeaponIsEquippedFromThePicker()
        {
            TacticScreen screen = OpenTactic();
            TacticLineup lineup = screen.Lineup;
            // Opens the weapon picker for the first weapon slot of the first seat.
            Press(lineup.LineupDetail.DisplayWeapons[0].ButtonAction);
            // The one rifle not in the lineup: the worn Rifle Mk2.
            TacticWeaponSelectItem rifle = lineup.WeaponSelect.ListWeapon.Single(w => w.gameObject.activeSelf);
            Assert.Equal("Rifle Mk2", rifle.Display.LabelName.text);
            // The item's action button is pressed before ButtonEquip, selecting it first.
            Press(rifle.Display.ButtonAction);
            Press(rifle.ButtonEquip);
            Assert.False(lineup.WeaponSelect.gameObject.activeSelf);
            Assert.Equal("Rifle Mk2", lineup.LineupDetail.DisplayWeapons[0].LabelName.text);

            SaveAndGoBack(screen);
            // Weapon[0] is the slot of DisplayWeapons[0], the one tapped above.
            Assert.Equal("wpn0012", Self.UserCharData.Team.SeatLineup[0].Weapon[0]);
            Assert.Equal("wpn0012", (string)Details["UserCharData"]["TeamData"]["SeatLineup"][0]["Weapon"][0]);
        }

        [Fact]
        public void AWornWeaponIsRepairedThenAllTheOthers()
        {
            // Two weapons are worn, wpn0001 to 2 and wpn0003 to 3, so one is repaired alone and
            // the other is left for repair-all; 2000 BCoins pay for both.
            NewUser["UserInventory"]["WeaponList"]["wpn0001"]["Durability"] = 2;
            NewUser["UserInventory"]["WeaponList"]["wpn0003"]["Durability"] = 3;
            NewUser["UserCharData"]["BCoins"] = 2000;
            TacticScreen screen = OpenTactic();
            TacticLineup lineup = screen.Lineup;

            Press(lineup.LineupDetail.ButtonRepairs[0]);
            TacticPopupRepairSingle single = lineup.PopupRepairSingle;
            // 8 points offered is 10 minus the stored 2, so full durability here is 10, as the
            // later asserts confirm.
            Assert.Equal("Restore 8 DUR(durability) of Rifle Mk1?", single.InitialLabelInfo.text);
            Assert.Equal(2, single.InitialIconsDurability.Count(icon => !icon.activeSelf));
            Press(single.InitialButtonOK);
            // The complete block appears only after the server answers, so the engine runs for up
            // to 5 seconds before the initial block is checked.
            Assert.True(EngineLoop.RunUntil(() => single.BlockComplete.activeInHierarchy, 5f));
            Assert.False(single.BlockInitial.activeSelf);
            Press(single.CompleteButtonOK);
            Assert.False(single.gameObject.activeSelf);
            // 8 points at the rifle's refill price, 50.
            Assert.Equal(2000 - 400, Self.UserCharData.BCoins);
            Assert.Equal(10, (int)Details["UserInventory"]["WeaponList"]["wpn0001"]["Durability"]);

            // With wpn0001 now full, repair-all covers only wpn0003, hence the confirmation's
            // count of 1.
            Press(lineup.ButtonRepairAll);
            Press(lineup.PopupRepairAll.ButtonOK);
            GeneralPopUpConfirmation done = Shown<GeneralPopUpConfirmation>();
            Assert.Contains("1 weapon(s)", done.TextOnlyLabel.text);
            Assert.Equal(10, Self.UserInventory.WeaponList["wpn0003"].Durability);
            Assert.Equal(10, (int)Details["UserInventory"]["WeaponList"]["wpn0003"]["Durability"]);
            // The cost of repair-all isn't asserted; the client's balance only has to match the
            // server's.
            Assert.Equal(Self.UserCharData.BCoins, (int)Details["UserCharData"]["BCoins"]);
            // Nothing is left worn, so the button must be disabled.
            Assert.False(lineup.ButtonRepairAll.isEnabled);
        }

        [Fact]
        public void ACardIsLevelledUpAndOneWithoutTheCopiesRefused()
        {
            // Three copies of T000002 let it level; T000003 keeps the template's amount, which the
            // refusal below shows is too few.
            NewUser["UserInventory"]["CardList"]["T000002"]["Amount"] = 3;
            TacticScreen screen = OpenTactic();
            Press(screen.CardTRButton);
            DisplayCard[] cards = screen.Card.CardList.CardList.Where(c => c.gameObject.activeSelf).ToArray();
            // Sorted so the check doesn't depend on display order.
            Assert.Equal(new[] { "T000002", "T000003" }, cards.Select(c => c.UserCard.CardID).OrderBy(id => id));

            cards.Single(c => c.UserCard.CardID == "T000002").TacticShowPopupLevelup();
            // Shown<PopupGetItem> waits for the server's reply before the asserts read the new
            // state.
            Shown<PopupLevelUpCard>().SendRequestLevelUp();
            Shown<PopupGetItem>();
            BaseUserCards card = Self.UserInventory.CardList["T000002"];
            Assert.Equal(2, card.Level);
            // From 3 copies to 1: levelling to 2 used two.
            Assert.Equal(1, card.Amount);
            Assert.Equal(2, (int)Details["UserInventory"]["CardList"]["T000002"]["Level"]);
            // The template's 200 BCoins less 20 for the level-up; the screen's label shows the
            // same 180.
            Assert.Equal(200 - 20, (int)Details["UserCharData"]["BCoins"]);
            Assert.Equal("180", screen.LabelBCoins.text);

            cards.Single(c => c.UserCard.CardID == "T000003").TacticShowPopupLevelup();
            // AssertRefused expects the server to reject this level-up.
            AssertRefused(done => Shown<PopupLevelUpCard>().SendRequestLevelUp());
            Assert.Equal(1, (int)Details["UserInventory"]["CardList"]["T000003"]["Level"]);
        }

        [Fact]
        public void AWeaponIsBoughtFromThePickersShop()
        {
            // 2000 BCoins cover the 1200 the rifle costs.
            NewUser["UserCharData"]["BCoins"] = 2000;
            TacticLineup lineup = OpenTactic().Lineup;
            Press(lineup.LineupDetail.DisplayWeapons[0].ButtonAction);
            // ChangeTo waits until the ShopScreen is current and returns it.
            ShopScreen shop = ChangeTo<ShopScreen>(() => Press(lineup.WeaponSelect.ButtonShop));
            ShopCardUI rifle = shop.DisplayItem.Container.CardList.First(c => c.gameObject.activeSelf);
            Assert.Equal("Rifle Mk1", rifle.WeaponCard.LabelName.text);
            Press(rifle.BuyButton);
            // The popup offers the weapon with 12 points, at 100 BCoins each.
            Shown<PopupBuyWeapon>().BuyWithCash();
            Shown<PopupGetItem>();

            // 12 points at 100 each: 2000 − 1200 = 800, on the client and on the server.
            Assert.Equal(2000 - 1200, Self.UserCharData.BCoins);
            Assert.Equal(2000 - 1200, (int)Details["UserCharData"]["BCoins"]);
            // 13 weapons: the template's 12 plus the one bought.
            Assert.Equal(13, Self.UserInventory.WeaponList.Count);
            Assert.Equal(13, Details["UserInventory"]["WeaponList"].Count());
        }
    }
}
