/*
 * Checks two components on their own, without a scene or server. Make builds each component on a
 * new GameObject and has the engine fill its placeholders before the test uses it. The weapon card
 * takes its default knife from config loaded into SystemStatic. The milestone feature popup reads
 * tutorial progress from the SelfUserData singleton, which SetProgress rewrites between calls to
 * Show.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    public class OwnTypesTests
    {
        /// <summary>
        /// Replaces the whole UserCharData with one that holds only tutorial progress, so any
        /// balances or other char data set earlier are dropped.
        /// </summary>
        private static void SetProgress(int progress)
        {
            SelfUserData.GetInstance().UserCharData = new SelfUserCharData
            {
                Tutorial = new SelfUserCharData.UserTutorialData { Progress = progress },
            };
        }

        private static T Make<T>() where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            var component = go.AddComponent<T>();
            // Runs after AddComponent, so the component is already on go when the engine fills the
            // placeholders, and the test can read blocks such as SideBlock without assigning them.
            EngineLoop.FillPlaceholders(go);
            return component;
        }

        [Fact]
        public void AKnifeCardUsesTheSideLayoutAndTheConfigKnifeShowsAsDefault()
        {
            EngineLoop.Reset();
            // The config's DefaultKnife is the same ID as the weapon shown below; the
            // BorderDefault assertion depends on that match.
            SystemStatic.SyncDataWithJson(JObject.Parse("{'General':{'DefaultKnife':'KNF0000','MaxDurability':0}}"));
            var card = Make<DisplayWeapon>();

            card.ChangeDisplay(new GameWeaponBase { WeaponID = "KNF0000", Name = "Knife", WeaponType = ConstWeapon.Knife });

            // A knife selects the side layout: the side block is shown and the main block is
            // hidden.
            Assert.True(card.SideBlock.activeSelf);
            Assert.False(card.MainBlock.activeSelf);
            Assert.True(card.BorderDefault.activeSelf);
            Assert.False(card.BlockDurability.activeSelf);
        }

        [Fact]
        public void FeatureUnlockOffersNoLinkAwayUntilTheTutorialIsDone()
        {
            EngineLoop.Reset();
            var popup = Make<SubPopupGHMilestoneFeature>();
            var feature = new ConfPellano.LockedFeatureData { Level = 4, Category = "Menu" };
            // _twoButtonRoot is private, so it is read by reflection; the cast throws if that
            // field is not a GameObject.
            var two = (GameObject)typeof(SubPopupGHMilestoneFeature).GetField("_twoButtonRoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(popup);

            // The popup and the feature stay the same across both calls to Show, and only the
            // progress changes, so any change in two.activeSelf comes from the tutorial's
            // progress.
            SetProgress(TutorialManager.RotationShopSection);
            popup.Show(ConstPellano.ShopFeature, feature, null);
            Assert.False(two.activeSelf);

            SetProgress(TutorialManager.FinalSection);
            popup.Show(ConstPellano.ShopFeature, feature, null);
            Assert.True(two.activeSelf);
        }
    }
}
