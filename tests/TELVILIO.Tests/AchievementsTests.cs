using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// Achievements as the user meets them from the start: a played action moves its achievement on
    /// the server and the client, and the achievements popup (the home screen's handler) lists it
    /// under its category and claims the reached tier once.
    /// </summary>
    public class AchievementsTests : ServerSession
    {
        [Fact]
        public void OpenedChestMovesItsAchievementAndTheClaimPaysOnce()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() is HomeScreen && ShownNow<PopupNews>() != null, 30f));
            HomeScreen home = (HomeScreen)BaseScreen.GetBaseInstance();
            SelfUserCharData self = SelfUserData.GetInstance().UserCharData;
            JObject server = (JObject)Details["UserCharData"];

            // The first chest, started and then opened at once with gems; its rewards tapped through.
            home.RewardBoxList[0].OnClickRewardBox();
            ShownNow<PopupUnlockBox>().OnUnlockClicked();
            Assert.True(EngineLoop.RunUntil(() => ShownNow<PopupUnlockBox>() == null, 5f));
            home.RewardBoxList[0].OnClickRewardBox();
            ShownNow<PopupUnlockBox>().OnOpenNowClicked();
            Assert.True(EngineLoop.RunUntil(() => ShownNow<PopupGetItem>() != null, 10f));
            while (ShownNow<PopupGetItem>() != null)
            {
                ShownNow<PopupGetItem>().OverlayButton.SendMessage("OnClick");
                EngineLoop.RunFor(0.5f);
            }
            Assert.True(EngineLoop.RunUntil(() => self.Achievements.ContainsKey("ACH0034"), 5f));
            Assert.Equal(1, self.Achievements["ACH0034"].Progress);
            Assert.Equal(1, (int)server["Achievements"]["ACH0034"]["Progress"]);

            // The popup opens on Compete; the Pellano tab counts one reward to claim and lists its
            // achievements, the chest's claimable.
            home.ShowPopupAchievement();
            PopupAchievements popup = null;
            Assert.True(EngineLoop.RunUntil(() => (popup = ShownNow<PopupAchievements>()) != null, 5f));
            EngineLoop.RunFor(0.5f);
            AchievementCategory[] tabs = popup.GetComponentsInChildren<AchievementCategory>();
            Assert.Equal(3, tabs.Length);
            Assert.False(tabs[0].GetComponent<ButtonTELVILIO>().isEnabled);
            UILabel badge = tabs[1].GetComponentInChildren<UILabel>();
            Assert.Equal("1", badge.text);
            Tap(tabs[1]);
            EngineLoop.RunFor(0.5f);
            Assert.False(tabs[1].GetComponent<ButtonTELVILIO>().isEnabled);
            AchievementItem[] items = popup.GetComponentsInChildren<AchievementItem>().Where(i => i.gameObject.activeSelf).ToArray();
            Assert.Equal(CollectionGameAchievement.GetInstance().AchievementGroup["Pellano"].Keys, items.Select(i => i.GetAchievementData().AchievementID));
            AchievementItem chest = items.Single(i => i.GetAchievementData().AchievementID == "ACH0034");
            ButtonTELVILIO claim = chest.GetComponentInChildren<ButtonTELVILIO>();
            Assert.True(claim.isEnabled);

            // Its claim pays the first tier (100 GCash) on both sides and shows the reward; the
            // next tier (10 chests) is not reached.
            int gcash = self.GCash;
            Tap(claim);
            EngineLoop.RunFor(0.5f);
            Assert.True(EngineLoop.RunUntil(() => self.Achievements["ACH0034"].LastClaimed == 1 && ShownNow<PopupGetItem>() != null, 10f));
            Assert.Equal(gcash + 100, self.GCash);
            Assert.Equal(gcash + 100, (int)server["GCash"]);
            Assert.Equal(1, (int)server["Achievements"]["ACH0034"]["LastClaimed"]);
            Assert.False(claim.isEnabled);
            Assert.False(badge.transform.parent.gameObject.activeSelf);
            // Its reward popup closed, the chain it opened ends and home is not left blocked.
            ShownNow<PopupGetItem>().OverlayButton.SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => !home.BlockingManager.IsBlocking, 5f));

            // A claim of the tier not reached is refused and pays nothing.
            popup.OnClaimAchievementRewards(chest.gameObject);
            string refused = "Error Type: " + GameServer.Economy.Refused;
            Assert.True(EngineLoop.RunUntil(() => Popup().TextLabel.text == refused, 10f));
            Assert.Equal(gcash + 100, (int)server["GCash"]);
            Assert.Equal(1, self.Achievements["ACH0034"].LastClaimed);
        }
    }
}
