/*
 * Tests the home screen's chest, free gold, session chest, settings and debug jobs, each driven
 * through its handler and checked on both the server's stored details and the client's singletons.
 * xUnit builds a new instance per test, so the constructor starts the game to home for every test.
 * Settled is the shared wait between steps: it runs frames until no popup is shown and the home
 * screen's blocking manager is idle. StartChest is the common setup for both chest tests and
 * returns the unlock popup on the started chest.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The home screen's jobs as the user runs them from their buttons, after the start: a user
    /// back on the day (today's news read, today's daily rewards claimed) closes the cups of the
    /// day and is at home with the popup chain at its end.
    /// </summary>
    public class HomeScreenTests : ServerSession
    {
        /// <summary>
        /// The home screen the constructor reached; every test and helper drives this one instance.
        /// </summary>
        private readonly HomeScreen _home;

        public HomeScreenTests()
        {
            _home = StartAtHome();
        }

        /// <summary>
        /// Server-side records are read from Details on each access; the client-side properties
        /// below pair with them so a test can compare both sides.
        /// </summary>
        private JObject ServerChar { get { return (JObject)Details["UserCharData"]; } }
        private JObject ServerSlot { get { return (JObject)Details["UserInventory"]["BoxSlot"]; } }
        private SelfUserCharData Self { get { return SelfUserData.GetInstance().UserCharData; } }
        private UserInventoryData Inventory { get { return SelfUserData.GetInstance().UserInventory; } }

        /// <summary>Runs frames until the popups are closed and the chain is at its end.</summary>
        private void Settled()
        {
            Assert.True(EngineLoop.RunUntil(() => !_home.BlockingManager.IsBlocking && ShownNow<BasePopup>() == null, 10f));
        }

        /// <summary>Taps the first chest and closes its popup with the X (home goes on), taps it
        /// again and starts it; the popup that the next tap on it shows.</summary>
        private PopupUnlockBox StartChest()
        {
            // The first tap closes with the X: nothing may start, so ActiveBox stays -1, meaning
            // no started chest.
            _home.RewardBoxList[0].OnClickRewardBox();
            Press(Shown<PopupUnlockBox>().ButtonClose);
            Settled();
            Assert.Equal(-1, Inventory.BoxSlot.ActiveBox);
            _home.RewardBoxList[0].OnClickRewardBox();
            Tap(Shown<PopupUnlockBox>().Opt1ButtonActivate);
            Settled();
            // Slot index 0 is now the active chest on both sides, and the open time agrees.
            Assert.Equal(0, Inventory.BoxSlot.ActiveBox);
            Assert.Equal(0, (int)ServerSlot["ActiveBox"]);
            Assert.Equal((int)ServerSlot["OpenTimestamp"], Inventory.BoxSlot.OpenTimestamp);

            // The started chest is not open yet: a tap offers to open it now or advance it.
            _home.RewardBoxList[0].OnClickRewardBox();
            PopupUnlockBox unlock = Shown<PopupUnlockBox>();
            // Opt3Container holds the open-now and advance options, which show only for a started
            // chest.
            Assert.True(unlock.Opt3Container.activeSelf);
            return unlock;
        }

        [Fact]
        public void StartedChestOpensNowForGems()
        {
            int bcoins = Self.BCoins;
            PopupUnlockBox unlock = StartChest();
            Assert.Equal("2", unlock.Opt3LabelCost.text); // 900 s left: 2 × CreditRate

            Tap(unlock.Opt3ButtonSkip);
            TakeRewards();
            Settled();

            // 98 is the starting balance less the displayed cost of 2, on the client and the
            // server alike.
            Assert.Equal(98, Self.Gems);
            Assert.Equal(98, (int)ServerChar["Gems"]);
            Assert.True(Self.BCoins > bcoins);
            Assert.Equal((int)ServerChar["BCoins"], Self.BCoins);
            // The opened slot is emptied on the client, and the server's BoxCount drops to 0.
            Assert.Equal(string.Empty, Inventory.BoxSlot.BoxList[0]);
            Assert.Equal(0, (int)ServerSlot["BoxCount"]);
            // The labels refresh after the reply rather than with it, so frames run until they
            // show the new values.
            Assert.True(EngineLoop.RunUntil(() => _home.GemsLabel.text == "98" && _home.BCoinsLabel.text == UtilTextFormat.FormatNumber(Self.BCoins), 5f));
        }

        [Fact]
        public void AdvanceSpendsASkipAndBringsTheChestNearer()
        {
            PopupUnlockBox unlock = StartChest();
            int openAt = Inventory.BoxSlot.OpenTimestamp;
            Assert.Equal("3/3", unlock.Opt3LabelAdvance.text);

            Tap(unlock.Opt3ButtonAdvance);
            Settled();

            // An advance moves the open time 1800 seconds earlier; the skip count drops from 3, as
            // the "3/3" label showed, to 2.
            Assert.Equal(openAt - 1800, Inventory.BoxSlot.OpenTimestamp);
            Assert.Equal(openAt - 1800, (int)ServerSlot["OpenTimestamp"]);
            Assert.Equal(2, Self.GetSkipChestCount());
            Assert.Equal(2, (int)ServerChar["AdditionalData"]["SkipChest"]["Amount"]);
        }

        [Fact]
        public void FreeGoldComesEveryTwelveHours()
        {
            Assert.False(_home.FreeGold.ClickObject.activeSelf);

            // Twelve hours on, for the server and the client's last claim.
            Server.Users.Values.Single().Created -= 12 * 3600;
            SystemPersistence.GetInstance().User.GeneralData.LastClaimFreeGoldTimeStamp -= 12 * 3600;
            // CheckTime recomputes the button from the shifted stamp without waiting for time to
            // pass.
            _home.FreeGold.CheckTime();
            Assert.True(_home.FreeGold.ClickObject.activeSelf);

            _home.FreeGold.OnClickFreeGold();
            TakeRewards();
            Settled();

            // 110 matches the 98 left by the open-now purchase plus a claim of 12? No: this test
            // never spends gems, so 110 is the starting balance plus the free claim.
            Assert.Equal(110, Self.Gems);
            Assert.Equal(110, (int)ServerChar["Gems"]);
            Assert.True(EngineLoop.RunUntil(() => _home.GemsLabel.text == "110", 5f));
            Assert.False(_home.FreeGold.ClickObject.activeSelf);
        }

        [Fact]
        public void FullSessionChestOpensAndAnotherQueues()
        {
            // The bar filled by matches, on both sides, as the home screen shows it on its return.
            Details["UserInventory"]["SessionBox"][0]["BarCount"] = 10;
            // The bar is set full on both sides, and SetSessionBox redraws the widget as the home
            // screen would on its return.
            Inventory.SessionBox[0].BarCount = 10;
            _home.SessionReward.SetSessionBox();
            Assert.True(_home.SessionReward.FinishContainer.activeSelf);
            int bcoins = Self.BCoins;

            _home.SessionReward.OpenSessionBox();
            TakeRewards();
            Settled();

            Assert.True(Self.BCoins > bcoins);
            Assert.Equal((int)ServerChar["BCoins"], Self.BCoins);
            // Single asserts exactly one session box remains: the opened one is replaced by the
            // next, empty and waiting until its ActiveTimestamp.
            UserInventoryData.SessionRewardData next = Inventory.SessionBox.Single();
            Assert.Equal(0, next.BarCount);
            Assert.Equal((int)Details["UserInventory"]["SessionBox"][0]["ActiveTimestamp"], next.ActiveTimestamp);
            Assert.True(next.ActiveTimestamp > GameServer.Server.Now());
            Assert.True(_home.SessionReward.EmptyContainer.activeSelf);
            Assert.False(_home.SessionReward.FinishContainer.activeSelf);
        }

        [Fact]
        public void SettingsSwitchTheQualityAndKeepIt()
        {
            _home.ShowPopupSettings();
            PopupSettings settings = Shown<PopupSettings>();
            // The second child of each quality button is the marker the asserts treat as its
            // selected state.
            GameObject high = Field<GameObject>(settings, "_buttonHigh").transform.GetChild(1).gameObject;
            GameObject low = Field<GameObject>(settings, "_buttonLow").transform.GetChild(1).gameObject;
            // A short run lets the popup set its markers before the initial low selection is
            // checked.
            EngineLoop.RunFor(0.1f);
            Assert.True(low.activeSelf);

            settings.OnClickHighQuality();
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.True(high.activeSelf);
            Assert.False(low.activeSelf);
            // The choice is also written to device persistence, so it is kept across starts.
            Assert.Equal(1, DevicePersistenceSystem.DevicePersistenceData<DevicePersistenceSystem.DevicePersistentAuth>.LoadPersistence().Quality);

            settings.OnClickLowQuality();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.False(high.activeSelf);
            Assert.Equal(0, DevicePersistenceSystem.DevicePersistenceData<DevicePersistenceSystem.DevicePersistentAuth>.LoadPersistence().Quality);

            settings.Close();
            Settled();
        }

        [Fact]
        public void DebugPopupOpensFromItsButtonAndItsTogglesRun()
        {
            // The debug popup opens from the child named "Debug Button" under the MainLoader
            // instance.
            Tap(MainLoader.Instance.transform.Find("Debug Button"));
            PopupDebug debug = Shown<PopupDebug>();
            Assert.Equal("Match UI : Shown", debug.ToggleMatchUILabel.text);

            debug.ToggleMatchUI();
            Assert.Equal("Match UI : Hidden", debug.ToggleMatchUILabel.text);
            Assert.True(UtilDebug.IsKeyTrue(UtilDebug.KeyMatchUI));
            debug.ToggleMatchMap();
            Assert.Equal("Match Map : Dust 2", debug.ToggleMatchMapLabel.text);

            Tap(debug.DummyScoutToggle);
            debug.Confirm();
            Assert.True(ConfigDebug.IsDummyScout);
            // The flag is static and the tests share one static world, so it is reset before later
            // tests run.
            ConfigDebug.IsDummyScout = false;
            Settled();
        }
    }
}
