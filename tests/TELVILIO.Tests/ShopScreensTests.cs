/*
 * Opens each shop-side screen as a user would, with the server's content changed first where a
 * test needs it. Open goes from the start to home, calls a home handler and waits for the screen's
 * transition to end. After each purchase or sale, the test checks that labels, client data and the
 * server's copy agree. ServerData copies the logged-in user's server data under Server.Lock.
 * AssertBalances compares all three currencies and the labels the screen has. Starting balances
 * seen in these tests are 5000 GCash, 200 BCoins and 100 Gems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The shop, the warehouse, the leaderboards and the team profiles as a user works them: from
    /// the start to the home screen (its popup chain left open), through the screen that a home
    /// button opens, tapping its buttons and calling the handlers its popups' buttons call, against
    /// the game-server stand-in; the screen, the client's data and the server's agree after each.
    /// </summary>
    public class ShopScreensTests : ServerSession
    {
        private static SelfUserCharData Char
        {
            // Read from the singleton at each use, never cached, so after Restart and Login it
            // returns whichever UserCharData the singleton then holds.
            get { return SelfUserData.GetInstance().UserCharData; }
        }

        private static UserInventoryData Inventory
        {
            get { return SelfUserData.GetInstance().UserInventory; }
        }

        /// <summary>A copy of the user's UserCharData or UserInventory on the server, read under its lock.</summary>
        private JObject ServerData(string key)
        {
            lock (Server.Lock)
            {
                // The SessKey filter picks the user who logged in. Users added straight into
                // Server.Users, as in the leaderboard test, set no SessKey and are skipped.
                // DeepClone keeps the returned copy from changing with later server writes.
                return (JObject)Server.Users.Values.Single(user => user.SessKey != null).Details[key].DeepClone();
            }
        }

        /// <summary>The balances agree between server and client, and the labels show them.</summary>
        private void AssertBalances(UILabel gcash, UILabel bcoins, UILabel gems = null)
        {
            JObject server = ServerData("UserCharData");
            // All three currencies are compared against the server, even when the screen shows no
            // Gems label.
            Assert.Equal((int)server["GCash"], Char.GCash);
            Assert.Equal((int)server["BCoins"], Char.BCoins);
            Assert.Equal((int)server["Gems"], Char.Gems);
            // Each label must show the client's balance formatted by DisplayCurrency.
            Assert.Equal(Char.GCash.DisplayCurrency(), gcash.text);
            Assert.Equal(Char.BCoins.DisplayCurrency(), bcoins.text);
            // The warehouse has no Gems label, so its callers pass none and only the data is
            // compared.
            if (gems != null)
            {
                Assert.Equal(Char.Gems.DisplayCurrency(), gems.text);
            }
        }

        private void AssertBalances(ShopScreen shop)
        {
            AssertBalances(shop.LabelGCash, shop.LabelBCoins, shop.LabelGems);
        }

        [Fact]
        public void DealsAreBoughtUntilTheBalanceFallsShort()
        {
            // Today's draw is the rifle (150 BCoins), the match skin (500 GCash) and a card (80 BCoins).
            foreach (JToken deal in Server.Data.Content["DataContent"]["GameDeals"].Where(d => (string)d["DealID"] == "DLA0004" || (string)d["DealID"] == "DLA0005"))
            {
                // Zero weight keeps DLA0004 and DLA0005 out of the draw, leaving DLA0001 to
                // DLA0003 for the three slots.
                deal["Weight"] = 0;
            }
            // Open runs from the start to home, presses the shop button, and returns once the
            // ShopScreen transition is over.
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));
            Assert.Equal(new[] { "DLA0001", "DLA0002", "DLA0003" }, Char.DailyDeals.ListDeals);

            for (int i = 0; i < 2; i++)
            {
                // Each pass buys one deal: tap it, confirm, tap through the rewards, then check
                // the deal's state and the balances.
                ShopItemDeals deal = shop.DisplayBundle.ListDeals[i];
                Press(deal.ButtonAction);
                Press(shop.PopupConfirmSingle.ButtonBuy);
                TakeRewards();
                Assert.True(deal.BlockButtonPurchased.activeSelf);
                // A bought deal shows its purchased block and disables its button, so it cannot be
                // bought twice.
                Assert.False(deal.ButtonAction.isEnabled);
                AssertBalances(shop);
            }
            // The rifle costs 150 of 200 BCoins, leaving 50. The match skin costs 500 of 5000
            // GCash, leaving 4500.
            Assert.Equal(new[] { 50, 4500 }, new[] { Char.BCoins, Char.GCash });
            JObject server = ServerData("UserCharData");
            // The server lists bought deals in the order they were bought.
            Assert.Equal(new[] { "DLA0001", "DLA0002" }, server["DailyDeals"]["BoughtDeals"].Values<string>());
            Assert.Equal(Char.DailyDeals.BoughtDeals, server["DailyDeals"]["BoughtDeals"].Values<string>());
            JObject inventory = ServerData("UserInventory");
            // Durability 10 picks out the deal's rifle from any other PRG0002 the user holds;
            // Single throws if none or several match.
            string rifle = Inventory.WeaponList.Single(w => w.Value.WeaponID == "PRG0002" && w.Value.Durability == 10).Key;
            Assert.Equal("PRG0002", (string)inventory["WeaponList"][rifle]["WeaponID"]);
            // An Amount of 2 after one purchase means the user already held one CMC0002.
            Assert.Equal(2, Inventory.MatchSkinList["CMC0002"].Amount);
            Assert.Equal(2, (int)inventory["MatchSkinList"]["CMC0002"]["Amount"]);

            // The card's 80 BCoins are beyond the 50 left: its buy button gives the notice instead.
            Press(shop.DisplayBundle.ListDeals[2].ButtonAction);
            // Confirming with 50 BCoins against an 80 price shows the notice instead of buying.
            Press(shop.PopupConfirmSingle.ButtonBuy);
            Assert.Equal("Not Enough BCoins", Shown<GeneralPopUpConfirmation>().TitleLabel.text);
            // The server still holds 50 BCoins, so nothing was charged.
            Assert.Equal(50, (int)ServerData("UserCharData")["BCoins"]);
            Assert.Equal(2, Char.DailyDeals.BoughtDeals.Count);
        }

        [Fact]
        public void DealsAreDrawnPerSlotAndRenewedOnANewDay()
        {
            // Only DLA0004 is zeroed here, so DLA0005 stays in the draw.
            Server.Data.Content["DataContent"]["GameDeals"].Single(d => (string)d["DealID"] == "DLA0004")["Weight"] = 0;
            // Login runs only the LoginManager sequence, without going through the screens.
            Assert.True(Login());
            List<string> deals = Char.DailyDeals.ListDeals;
            // The drawn deals' SlotNo values are 0, 1 and 2 in list order: one deal for each slot.
            Assert.Equal(new[] { 0, 1, 2 }, deals.Select(id => CollectionDeals.GetInstance().GetData(id).SlotNo));
            Assert.Equal("DLA0001", deals[0]);
            // The random card is one of the deal's rarity.
            Assert.Equal(1, CollectionCards.GetInstance().GetData(Char.DailyDeals.ExtraData["DLA0003"]).Rarity);

            // The same day keeps the deals and what was bought of them.
            GameServer.User user = Server.Users.Values.Single();
            // The purchase is written straight into the server's data under its lock, as if it had
            // been bought.
            lock (Server.Lock)
            {
                ((JArray)user.Details["UserCharData"]["DailyDeals"]["BoughtDeals"]).Add("DLA0003");
            }
            // Restarting on the same day must bring back the same deals and the bought list the
            // server holds.
            Restart();
            Assert.True(Login());
            Assert.Equal(deals, Char.DailyDeals.ListDeals);
            Assert.Equal(new[] { "DLA0003" }, Char.DailyDeals.BoughtDeals);

            // A new day draws them anew, none bought.
            user.DealsDay--;
            // Lowering DealsDay makes the user's last draw one day older, so the next login draws
            // anew.
            Restart();
            Assert.True(Login());
            Assert.Empty(Char.DailyDeals.BoughtDeals);
            // The new draw still fills all three slots, with DLA0001 first again.
            Assert.Equal(3, Char.DailyDeals.ListDeals.Count);
            Assert.Equal("DLA0001", Char.DailyDeals.ListDeals[0]);
        }

        [Fact]
        public void BothExchangesTurnGemsIntoCurrency()
        {
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));
            Press(shop.ButtonTabExchange);

            // Each exchange is bought in turn, and balances are checked after each reward.
            foreach (ShopItemDeals exchange in shop.DisplayBundle.ListExchange.Take(2))
            {
                Press(exchange.ButtonAction);
                Press(shop.PopupConfirmSingle.ButtonBuy);
                TakeRewards();
                AssertBalances(shop);
            }
            // Together the two exchanges cost 20 Gems and give 1000 GCash and 100 BCoins.
            Assert.Equal(new[] { 100 - 20, 5000 + 1000, 200 + 100 }, new[] { Char.Gems, Char.GCash, Char.BCoins });
        }

        [Fact]
        public void CardPacksShowTheCardsTheyGive()
        {
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));

            // The deals row goes on with the packs: Regular (20 Gems), then Steel (50 Gems).
            for (int pack = 0; pack < 2; pack++)
            {
                // The server's card list is captured before each pack so the card the pack gave
                // can be found afterwards.
                JObject before = (JObject)ServerData("UserInventory")["CardList"];
                Press(shop.DisplayBundle.ListCard[pack].ButtonAction);
                // The confirmation's first button buys the pack.
                Press(Shown<GeneralPopUpConfirmation>().ButtonList[0]);

                // The pack opens, then the reward popup shows the card it gave.
                PopupGetItem reward = Shown<PopupGetItem>();
                // The steel art shows only for the second pack.
                Assert.Equal(pack == 1, shop.PopupCardPack.CardSteel.activeSelf);
                JObject after = (JObject)ServerData("UserInventory")["CardList"];
                // The given card is the single entry that is new or whose Amount rose; Single
                // throws if the pack changed more or fewer than one entry.
                string cardID = after.Properties().Single(card => before[card.Name] == null || (int)before[card.Name]["Amount"] < (int)card.Value["Amount"]).Name;
                Assert.Equal(CollectionCards.GetInstance().GetData(cardID).Name, reward.TacticCardContainer.GetComponentInChildren<DisplayCard>().NameLabel.text);
                // The client's amount of that card matches the server's.
                Assert.Equal((int)after[cardID]["Amount"], Inventory.CardList[cardID].Amount);
                TakeRewards();
                AssertBalances(shop);
            }
            // Regular costs 20 Gems and Steel costs 50, so 30 of the 100 remain.
            Assert.Equal(100 - 20 - 50, Char.Gems);
        }

        [Fact]
        public void WeaponIsBoughtFromItsTab()
        {
            // These balances are set in the new-user template before the screen opens, so the
            // first login carries them.
            Server.Data.Content["NewUser"]["UserCharData"]["BCoins"] = 1500;
            Server.Data.Content["NewUser"]["UserCharData"]["Gems"] = 300;
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));
            // Every weapon is new to the user: each kind has its badge until its cards are seen.
            GameObject[] badges = shop.DisplayItem.NotifWeaponType;
            // Each weapon kind's badge starts on, because no weapon card has been seen yet.
            Assert.True(badges[0].activeSelf && badges[1].activeSelf);
            Press(shop.ButtonTabWeapon);
            // Opening the weapon tab clears only the first kind's badge; the second stays on until
            // its cards are seen.
            Assert.False(badges[0].activeSelf);
            Assert.True(badges[1].activeSelf);

            // The rifle tab's cards show the Gems of a point of durability; the buy popup opens on
            // 12 points at that and the BCoins price each. Rifle Mk1 is paid in BCoins; Rifle Mk2's
            // BCoins are more than the user has left, its Gems are paid.
            ShopCardUI[] cards = shop.DisplayItem.Container.CardList.Where(card => card.gameObject.activeInHierarchy).Take(2).ToArray();
            // The card prices are Gems per point of durability: 10 for the first rifle and 20 for
            // the second.
            Assert.Equal("10", cards[0].BuyPrice.PriceNormal.PriceLabel.text);
            Assert.Equal("20", cards[1].BuyPrice.PriceNormal.PriceLabel.text);
            Press(cards[0].BuyButton);
            PopupBuyWeapon popup = Shown<PopupBuyWeapon>();
            // The popup opens on 12 points. It shows 1200 BCoins, and in Gems 12 x 10 = 120.
            Assert.Equal(1200.DisplayCurrency(), popup.Price.TopPriceNormal.PriceLabel.text);
            Assert.Equal("120", popup.Price.BottomPriceNormal.PriceLabel.text);
            popup.BuyWithCash();
            TakeRewards();
            Press(cards[1].BuyButton);
            popup = Shown<PopupBuyWeapon>();
            // 12 x 20 = 240 Gems for the second rifle.
            Assert.Equal("240", popup.Price.BottomPriceNormal.PriceLabel.text);
            popup.BuyWithCash();
            GeneralPopUpConfirmation notice = Shown<GeneralPopUpConfirmation>();
            // Only 1500 - 1200 = 300 BCoins remain, below the second rifle's BCoins price, so the
            // notice shows.
            Assert.Equal("Not Enough B-Coins", notice.TitleLabel.text);
            Press(notice.ButtonList[0]);
            // After the notice closes, the same popup pays in Gems.
            popup.BuyWithCredit();
            TakeRewards();

            AssertBalances(shop);
            Assert.Equal(1500 - 1200, Char.BCoins);
            Assert.Equal(300 - 240, Char.Gems);
            JObject weapons = (JObject)ServerData("UserInventory")["WeaponList"];
            foreach (string id in new[] { "PRG0001", "PRG0002" })
            {
                // Durability 12 picks out the newly bought weapon of each ID on the server, and
                // the client must hold it under the same key.
                string gid = weapons.Properties().Single(w => (string)w.Value["WeaponID"] == id && (int)w.Value["Durability"] == 12).Name;
                Assert.Equal(id, Inventory.WeaponList[gid].WeaponID);
                Assert.Equal(12, Inventory.WeaponList[gid].Durability);
            }
            // The client and the server hold the same number of weapons, so no extra entries are
            // left on either side.
            Assert.Equal(weapons.Count, Inventory.WeaponList.Count);
        }

        [Fact]
        public void SkinIsBoughtFromItsTab()
        {
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));
            Press(shop.ButtonTabSkin);
            // TabHead selects head skins, whose first active card is bought below.
            shop.DisplayItem.TabHead();

            // Two caps of the first kind at 200 GCash each.
            Press(shop.DisplayItem.Container.CardList.First(card => card.gameObject.activeInHierarchy).BuyButton);
            PopupBuySkin popup = Shown<PopupBuySkin>();
            // One AddAmount raises the count to 2.
            popup.AddAmount();
            Assert.Equal("x2", popup.AmountLabel.text);
            popup.BuyWithCash();
            TakeRewards();

            AssertBalances(shop);
            // Two at 200 GCash each: 5000 - 400.
            Assert.Equal(5000 - 400, Char.GCash);
            // 3 after buying 2 means one was held before.
            Assert.Equal(3, Inventory.PellanoCostumeList["GHC0011"].Amount);
            Assert.Equal(3, (int)ServerData("UserInventory")["PellanoCostumeList"]["GHC0011"]["Amount"]);
        }

        [Fact]
        public void RealMoneyBundleIsRefusedUnpaid()
        {
            ShopScreen shop = Open<ShopScreen>(home => Press(home.ShopButton));

            // The gem pack costs real money: confirmed, it is refused, and nothing is given.
            Press(shop.DisplayBundle.ListBundle[1].ButtonAction);
            // The second bundle's popup names it, which confirms the right bundle opened.
            Assert.Equal("Gem Pack", shop.PopupConfirmBundle.LabelName.text);
            Press(shop.PopupConfirmBundle.ButtonAction);

            // The refusal shows the error popup with the server's refusal code.
            Assert.True(EngineLoop.RunUntil(() => Popup().TextLabel.text == "Error Type: " + GameServer.Economy.Refused, 10f));
            JObject server = ServerData("UserCharData");
            // Gems stay at 100 on both sides, and the server records no bundle.
            Assert.Equal(100, (int)server["Gems"]);
            Assert.Empty(server["AdditionalData"]["BoughtBundles"]);
            Assert.Equal(100, Char.Gems);
        }

        [Fact]
        public void WeaponsAreSoldFromTheWarehouseAtTheirShownPrice()
        {
            // The home handler is called directly rather than through a button press.
            WarehouseScreen warehouse = Open<WarehouseScreen>(home => home.ChangeScreenWarehouse());
            WarehouseContainer container = warehouse.Content.Container;

            // The spare Rifle Mk2 with 1 point left (200 x 0.1 x 1), then the grenade with 10 (100 x 0.1 x 10).
            int[] prices = { 20, 100 };
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    // The second pass switches to the explosive tab, where the grenade is the only
                    // card.
                    warehouse.Content.TabExplosive();
                }
                // Single: each tab shows exactly one card, which is sold.
                WarehouseCardUI card = container.CardList.Single(c => c.gameObject.activeInHierarchy);
                // The card and the sell popup must show the same price.
                Assert.Equal(prices[i].DisplayCurrency(), card.SellPrice.PriceLabel.text);
                Press(card.SellButton);
                PopupSellWeapon popup = Shown<PopupSellWeapon>();
                Assert.Equal(prices[i].DisplayCurrency(), popup.Price.PriceLabel.text);
                int bcoins = Char.BCoins;
                popup.Sell();

                PopupSellInformation sold = Shown<PopupSellInformation>();
                Assert.Contains(prices[i].DisplayCurrency(), sold.Price.text);
                // BCoins rise by exactly the shown price.
                Assert.Equal(bcoins + prices[i], Char.BCoins);
                AssertBalances(warehouse.CashLabel, warehouse.BCoinsLabel);
                // With its only card sold, the tab shows its empty notice.
                Assert.True(container.EmptyInfo.activeSelf);
                sold.Close();
            }
            JObject weapons = (JObject)ServerData("UserInventory")["WeaponList"];
            // Both sold weapons are gone from the server's list.
            Assert.Null(weapons["wpn0011"]);
            Assert.Null(weapons["wpn0012"]);
            // The client and the server hold the same number of weapons after both sales.
            Assert.Equal(weapons.Count, Inventory.WeaponList.Count);
        }

        [Fact]
        public void SkinsAreSoldFromTheWarehouseAtTheirShownPrice()
        {
            WarehouseScreen warehouse = Open<WarehouseScreen>(home => home.ChangeScreenWarehouse());
            warehouse.SkinTab();

            // The CT match skin for BCoins (300 x 0.1), then the cap for GCash (200 x 0.5).
            string[] skins = { "CMC0002", "GHC0011" };
            // Match skins sell for 30 BCoins (300 x 0.1), and the cap for 100 GCash (200 x 0.5).
            int[] prices = { 30, 100 };
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    // The second pass switches to head skins, where the cap is the only card.
                    warehouse.Content.TabHead();
                }
                WarehouseCardUI card = warehouse.Content.Container.CardList.Single(c => c.gameObject.activeInHierarchy);
                Assert.Equal(prices[i].DisplayCurrency(), card.SellPrice.PriceLabel.text);
                Press(card.SellButton);
                PopupSellSkin popup = Shown<PopupSellSkin>();
                Assert.Equal(prices[i].DisplayCurrency(), popup.Price.PriceLabel.text);
                popup.Sell();

                Assert.Contains(prices[i].DisplayCurrency(), Shown<PopupSellInformation>().Price.text);
                AssertBalances(warehouse.CashLabel, warehouse.BCoinsLabel);
                // ShownNow finds the info popup again so that it can be closed before the next
                // sale.
                ShownNow<PopupSellInformation>().Close();
            }
            // 200 + 30 BCoins and 5000 + 100 GCash.
            Assert.Equal(new[] { 200 + 30, 5000 + 100 }, new[] { Char.BCoins, Char.GCash });
            JObject inventory = ServerData("UserInventory");
            // With the only item of each sold, its entry is removed on both sides rather than left
            // at 0.
            Assert.Null(inventory["MatchSkinList"]["CMC0002"]);
            Assert.Null(inventory["PellanoCostumeList"]["GHC0011"]);
            Assert.False(Inventory.MatchSkinList.ContainsKey("CMC0002"));
            Assert.False(Inventory.PellanoCostumeList.ContainsKey("GHC0011"));
        }

        [Fact]
        public void LeaderboardsRankTheTeamsPageByPage()
        {
            // Twenty more teams, MMR 100 to 2000 and fans 2000 down to 100: with the two bot
            // teams and the user's, 23 teams, two pages of twenty.
            for (int i = 1; i <= 20; i++)
            {
                // Each added team's details come from the new-user template.
                JObject details = Server.Data.NewUserDetails("team" + i.ToString("00000"), GameServer.Server.Now());
                details["UserCharData"]["MMRData"]["Value"] = 100 * i;
                // Synergy runs from 2000 for team 1 down to 100 for team 20, so the fans order is
                // the reverse of the MMR order.
                details["UserCharData"]["Synergy"] = 2100 - 100 * i;
                details["UserCharData"]["TeamData"]["Name"] = "Team " + i;
                // These users are given no session key, so ServerData still finds the logged-in
                // user.
                Server.Users["team" + i] = new GameServer.User { UserID = "team" + i, Details = details };
            }
            LeaderboardScreen board = Open<LeaderboardScreen>(home => home.ChangeScreenLeaderboard());
            // Finds the row whose rank label is the given rank; returns null when it is not shown,
            // and throws if two rows show it.
            Func<int, LeaderboardBlock> row = rank => board.BlockPool.GetComponentsInChildren<LeaderboardBlock>().SingleOrDefault(b => b.DataIndex.text == rank.ToString());

            // Waiting for rank 20 means the first page of twenty has arrived.
            Assert.True(EngineLoop.RunUntil(() => row(20) != null, 5f));
            // Team 20 has the top MMR, 2000.
            Assert.Equal("Team 20", row(1).TeamName.text);
            Assert.Equal("2000", row(1).MMRFans.text);
            Assert.Equal("Veteran Bots", row(3).TeamName.text);
            // No rank 21 until the next page is loaded.
            Assert.Null(row(21));
            // The user's own rank, 23, shows even though it is not on the first page.
            Assert.Equal("23", board.SelfRankBlock.DataIndex.text);

            // Scrolled down, the next page comes: the user's team last.
            board.ScrollViewLeaderboard.localPosition = new Vector3(0f, 500f, 0f);
            // Scrolling the view triggers the next page; the wait ends when rank 23 shows the
            // user's team.
            Assert.True(EngineLoop.RunUntil(() => row(23) != null && row(23).TeamName.text == Char.Team.Name, 5f));
            // Team 2 (MMR 200) comes first on the second page.
            Assert.Equal("Team 2", row(21).TeamName.text);

            // By fans, the first page again.
            board.ChangeSortToFans();
            // By fans, Team 1's 2000 is the highest.
            Assert.True(EngineLoop.RunUntil(() => row(1).TeamName.text == "Team 1", 5f));
            Assert.Equal("2000", row(1).MMRFans.text);
            // Changing the sort returns to the first page only.
            Assert.Null(row(21));
        }

        [Fact]
        public void AShortLeaderboardShowsOnlyItsRows()
        {
            // The user's and the two bot teams: three rows, none left blank, also when scrolled.
            LeaderboardScreen board = Open<LeaderboardScreen>(home => home.ChangeScreenLeaderboard());
            // Excludes the pool's template block so that only data rows are counted.
            Func<LeaderboardBlock[]> rows = () => board.BlockPool.GetComponentsInChildren<LeaderboardBlock>().Where(b => b != board.BlockPool.PooledBlock).ToArray();
            Assert.True(EngineLoop.RunUntil(() => rows().Any(b => b.DataIndex.text == "3"), 5f));
            // Rank labels are strings, so they are sorted as text; with single digits this gives
            // 1, 2, 3.
            Assert.Equal(new[] { "1", "2", "3" }, rows().Select(b => b.DataIndex.text).OrderBy(i => i));
            board.ScrollViewLeaderboard.localPosition = new Vector3(0f, 500f, 0f);
            EngineLoop.RunFor(1f);
            // Scrolling loads nothing more and adds no blank rows: still three.
            Assert.Equal(3, rows().Length);
        }

        [Fact]
        public void OwnTeamProfileShowsItsMembersAndOVR()
        {
            // Home leaves its popup chain open, and the profile handler is called directly.
            HomeScreen home = Home();
            home.ShowPopupTeamProfile();

            PopupTeamInfo info = Shown<PopupTeam>().Info;
            // The name label shows the team name and its PIN, joined by #.
            Assert.Equal(Char.Team.Name + "#" + Char.Team.PIN, info.Name.text);
            // Members are shown as count/max.
            Assert.Equal(Char.GetMemberCount() + "/" + Char.Team.MaxMembers, info.Member.text);
            PlayerAttribute total = new PlayerAttribute();
            for (int i = 0; i < 5; i++)
            {
                SelfUserPlayerData player = SelfUserData.GetInstance().GetPlayer(Char.Team.SeatLineup[i].PlayerID);
                Assert.Equal(player.Name, info.PlayerCards[i].Name.text);
                Assert.Equal("OVR " + player.CurrentAttr.GetOverall(), info.PlayerCards[i].OVR.text);
                // The team OVR comes from the summed attributes of the five seated players, not
                // from their five OVR values.
                total += player.CurrentAttr;
            }
            // The expected team OVR label ends with a space.
            Assert.Equal(total.GetOverall() + " ", info.TeamOVR.text);
            Assert.Equal(Char.GCash.DisplayCurrency(), info.LabelGCash.text);
        }

        [Fact]
        public void AnotherTeamsProfileOpensFromTheMatchHistory()
        {
            // The history entry goes into the new-user template so the first login carries it.
            Server.Data.Content["NewUser"]["UserCharData"]["MatchHistory"] = new JArray(new JObject
            {
                { "OppID", "BOT0002" }, { "OppName", "Veteran Bots" }, { "OppLogo", "LOG00001" }, { "OppNationality", "IDN" },
                { "MatchTime", GameServer.Server.Now() }, { "MatchMVPName", "Bot 6" }, { "MatchMVPTeam", "Veteran Bots" },
                { "ScoreSelf", 5 }, { "ScoreOpp", 8 },
            });
            HomeScreen home = Home();
            home.ShowMatchHistory();
            // The popup's first item is the injected match.
            ItemMatchHistory match = Shown<PopupMatchHistory>().MatchHistoryItems[0];
            Assert.Equal("Veteran Bots", match.TeamLabel.text);
            // The score shows as own score, then the opponent's, joined by " - ".
            Assert.Equal("5 - 8", match.ScoreLabel.text);

            match.OnClickInfo();
            PopupTeamInfo info = null;
            // Waits until a PopupTeam's Info exists and shows the bot team's name; ?. covers the
            // frames before the popup is shown.
            Assert.True(EngineLoop.RunUntil(() => (info = ShownNow<PopupTeam>()?.Info) != null && info.Name.text.StartsWith("Veteran Bots"), 10f));
            JArray members;
            lock (Server.Lock)
            {
                // The bot's seats are read from the server's mission-team data under the lock.
                members = (JArray)Server.Data.Find("GameMissionTeam", "UserID", "BOT0002")["TeamData"]["BotSeat"];
            }
            Assert.Equal("5/5", info.Member.text);
            // Another team's profile hides the currency block.
            Assert.False(info.BlockCurrency.activeSelf);
            PlayerAttribute total = new PlayerAttribute();
            for (int i = 0; i < 5; i++)
            {
                // Each member's data comes from CollectionPlayer by the PlayerID in the bot's
                // seats.
                OtherUserPlayerData player = CollectionPlayer.GetInstance().GetData((string)members[i]["PlayerID"]);
                Assert.Equal(player.Name, info.PlayerCards[i].Name.text);
                Assert.Equal("OVR " + player.CurrentAttr.GetOverall(), info.PlayerCards[i].OVR.text);
                total += player.CurrentAttr;
            }
            Assert.Equal(total.GetOverall() + " ", info.TeamOVR.text);

            // A tap on the first member's frame opens its profile, whose role button names its role.
            Press(info.PlayerCards[0].GetComponentInChildren<PlayerFrameDisplay>().Button);
            // The role button opens a tooltip.
            Press(Shown<PopupProfileController>().Profile.RoleButton);
            OtherUserPlayerData first = CollectionPlayer.GetInstance().GetData((string)members[0]["PlayerID"]);
            // The tooltip's title is the first member's role name from PlayerRoleDict.
            Assert.Equal(ConstPlayer.PlayerRoleDict[first.PlayerRole], Shown<Tooltip>().TitleLabel.text);
        }
    }
}
