/*
 * Walks the player through everything one pellano level grants: the reward items, newly sold shop
 * items, new furniture, a higher team member cap, and unlocked menus or missions. Show works out
 * which level to present, fills a stack of milestone entries, marks the new shop and furniture IDs
 * as fresh in local storage, and plays the opening animation. Each call to Next pops one entry and
 * shows its sub-popup, and most of those sub-popups call Next again when dismissed. Close
 * refreshes the home screen's shop notification and, while more levels remain, chains a new popup
 * for the next level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Shows one pellano level at a time; when several levels were gained at once, Close reopens
    /// the popup for the next level until the count reaches one.
    /// </summary>
    public class PopupPellanoMilestone : SimpleExtendPopup<PopupPellanoMilestone>
    {
        private const string PellaNoLevelFormat = "Level {0}";
        private const string PellaNoReachLevelFormat = "Your pellano have reached level {0} for the first time!!";
        /// <summary>
        /// The bracketed tags are NGUI label markup wrapped around the member count.
        /// </summary>
        private const string MaxMemberUpFormat = "You can now accomodate up to:\n[c][0076FFFF]{0} Professional Players[-][/c]";

        /// <summary>
        /// Milestone kinds stored as stack keys; Next branches on these values to pick the
        /// sub-popup.
        /// </summary>
        private const int _itemRewardMilestone = 0;
        private const int _shopItemMilestone = 1;
        private const int _furnitureMilestone = 2;
        private const int _maxMemberMilestone = 3;
        private const int _menuUnlocked = 98;
        private const int _missionUnlocked = 99;

        public GameObject MilestoneObject;
        public UILabel GHLevelIcon;
        public UILabel GHLevel;
        public UILabel GHInfo;
        public UILabel ButtonLabel;
        public Animation Anim;
        [SerializeField] private Transform _otherPopupRoot;
        [SerializeField] private UILabel _maxMemberLabel;

        [SerializeField] private SubPopupGHMilestoneItems _itemUnlockPopup;
        [SerializeField] private SubPopupGHMilestoneFeature _featureUnlockPopup;

        /// <summary>
        /// Entries pushed last come out first, so the reward items pushed at the end of Show are
        /// the first thing Next shows.
        /// </summary>
        private Stack<KeyValuePair<int, string>> _milestoneOrder;
        private Dictionary<int, List<string>> _unlockedShopItems;
        private List<GameFurnitureData> _unlockedFurnitureItems;
        private int _levelUpCount;
        private int _level;

        public static void ShowPopup(int levelUpCount, EventDelegate.Callback callback)
        {
            // The popup instance comes from the prefab at this resource path and is set up by Show
            // straight away.
            var popup = ScreenShowPopup("Prefab UI/Popup Pellano Milestone");
            popup.Show(levelUpCount, callback);
        }

        public void Show(int levelUpCount, EventDelegate.Callback callback)
        {
            // Close may later replace this callback with one that opens the next level, so the
            // caller's callback runs only after the last level.
            OnClose = callback;
            _levelUpCount = levelUpCount;
            MilestoneObject.SetActive(true);
            this._otherPopupRoot.gameObject.SetActive(true);
            // Starts with every sub-popup hidden so only the level headline shows until Next runs.
            this.SetActiveAllObject(false);
            ButtonLabel.text = "Claim Rewards";

            var char_data = SelfUserData.GetInstance().UserCharData;
            _milestoneOrder = new Stack<KeyValuePair<int, string>>();

            // Presents the oldest level not yet shown: with PellaNo.Level 7 and levelUpCount 3
            // this gives 5, and the chained popups from Close then show 6 and 7.
            _level = char_data.PellaNo.Level - levelUpCount + 1;
            // The member cap is read before SetMaxLevelGH so the comparison further down can spot
            // a cap raised by this level.
            var initialMember = char_data.Team.MaxMembers;
            char_data.SetMaxLevelGH(_level);

            var levelText = UtilTextFormat.FormatNumber(_level);
            GHLevelIcon.text = levelText;
            GHLevel.text = string.Format(PellaNoLevelFormat, levelText);
            GHInfo.text = string.Format(PellaNoReachLevelFormat, levelText);

            ConfPellano cgh_instance = SystemStatic.GetInstance().Pellano;
            List<string> keys = cgh_instance.GetKeyByGHLevel(_level);
            if (keys.Count > 0)
            {
                foreach (string key in keys)
                {
                    string category = cgh_instance.GetCategoryByKey(key);
                    // Only the exact category "Menu" counts as a menu unlock; any other category
                    // is treated as a mission.
                    if (string.Equals(category, "Menu"))
                    {
                        _milestoneOrder.Push(new KeyValuePair<int, string>(_menuUnlocked, key));
                    }

                    else
                    {
                        _milestoneOrder.Push(new KeyValuePair<int, string>(_missionUnlocked, key));
                    }
                }
            }

            var membersNow = char_data.Team.MaxMembers;
            if (membersNow != initialMember)
            {
                _milestoneOrder.Push(new KeyValuePair<int, string>(_maxMemberMilestone, membersNow.ToString()));
            }

            // Only furniture whose unlock level equals this level exactly is listed, not items
            // from earlier levels.
            _unlockedFurnitureItems = CollectionFurnitures.GetInstance().GetFurnitureDataWhere(o => o.LevelUnlock == _level);
            if (_unlockedFurnitureItems.Count > 0)
            {
                _milestoneOrder.Push(new KeyValuePair<int, string>(_furnitureMilestone, string.Empty));
            }

            _unlockedShopItems = CollectionItemShop.GetInstance().GetShopItemIDByLevel(_level);
            if (_unlockedShopItems.Count > 0)
            {
                // One shop entry is pushed as soon as any category has an item, however many
                // categories are non-empty.
                foreach (var key in _unlockedShopItems.Keys)
                {
                    if (_unlockedShopItems[key].Count > 0)
                    {
                        _milestoneOrder.Push(new KeyValuePair<int, string>(_shopItemMilestone, string.Empty));
                        break;
                    }
                }
            }

            // Pushed last so the level's reward items are always shown first.
            _milestoneOrder.Push(new KeyValuePair<int, string>(_itemRewardMilestone, string.Empty));

            // Every new shop ID and furniture ID is added to the fresh-item lists and saved in one
            // write at the end.
            var local_storage = SystemPersistence.GetInstance().User.FreshItem;
            foreach (var key in _unlockedShopItems.Keys)
            {
                foreach (string value in _unlockedShopItems[key])
                {
                    local_storage.Shop.Add(value);
                }
            }

            foreach (var furData in _unlockedFurnitureItems)
            {
                local_storage.Furnish.Add(furData.FurnitureID);
            }
            local_storage.SaveData();

            ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpOpening);
        }

        private void ShowPopupGetItem()
        {
            // Hides this popup's own content while the shared reward popup is open; that popup
            // calls Next when it closes.
            SetActiveAllObject(false);
            this._otherPopupRoot.gameObject.SetActive(false);
            var ghReward_instance = SystemStatic.GetInstance().GHReward;
            var rewards = ghReward_instance.GetGHReward(_level);
            PopupGetItem.ShowPopupMultiRewardItem(rewards, new EventDelegate.Callback(Next));
        }

        public void Next()
        {
            // Once the stack is empty, the next press closes the popup.
            if (_milestoneOrder.Count == 0)
            {
                this.Close();
                return;
            }

            KeyValuePair<int, string> milestone = _milestoneOrder.Pop();
            MilestoneObject.SetActive(false);

            if (milestone.Key == _itemRewardMilestone)
            {
                ShowPopupGetItem();
            }

            if (milestone.Key == _menuUnlocked || milestone.Key == _missionUnlocked)
            {
                ShowPopupMenuOrMission(milestone.Key, milestone.Value);
            }

            else if (milestone.Key == _furnitureMilestone)
            {
                _itemUnlockPopup.Show(_unlockedFurnitureItems, new EventDelegate.Callback(this.Next));
            }
            else if (milestone.Key == _shopItemMilestone)
            {
                _itemUnlockPopup.Show(_unlockedShopItems, new EventDelegate.Callback(this.Next));
            }

            else if (milestone.Key == _maxMemberMilestone)
            {
                // Unlike the other kinds, this shows a label inside this popup rather than a
                // separate sub-popup.
                _maxMemberLabel.text = string.Format(MaxMemberUpFormat, milestone.Value);
                this._otherPopupRoot.gameObject.SetActive(true);
                this._maxMemberLabel.gameObject.SetActive(true);
            }

            // The label reads "Next" while entries remain and "Ok" for the last one.
            ButtonLabel.text = _milestoneOrder.Count != 0 ? "Next" : "Ok";
            ActiveAnimation.Play(Anim, AnimationOrTween.Direction.Forward);
            UtilSound.GetInstance().PlayClip(UtilSound.SFXType.SkillUpOpening);
        }

        private void ShowPopupMenuOrMission(int type, string key)
        {
            this._maxMemberLabel.gameObject.SetActive(false);
            // The feature popup is given Close as its callback, so dismissing it ends this popup
            // instead of returning to Next.
            this._otherPopupRoot.gameObject.SetActive(false);

            var lockedFiturData = SystemStatic.GetInstance().Pellano.FeatureLocked[key];
            _featureUnlockPopup.Show(key, lockedFiturData, new EventDelegate.Callback(this.Close));
        }

        public override void Close()
        {
            var entireHomeScreen = BaseExtendScreen<HomeScreen>.GetInstance();
            if (entireHomeScreen != null)
            {
                entireHomeScreen.Notification.ShopNotificationRefresh();
            }

            // With 3 level-ups, the wrapped callback opens a popup for 2, which then wraps again
            // for 1; the level-1 popup keeps the original caller's callback.
            if (_levelUpCount > 1)
            {
                var previousOnClose = this.OnClose;
                var remainingLevelUps = _levelUpCount - 1;
                this.OnClose = () =>
                {
                    PopupPellanoMilestone.ShowPopup(remainingLevelUps, previousOnClose);
                };
            }

            else
            {
                // The tutorial step runs only when the last chained level closes.
                TutorialManager.HandleTutorialUI(TutorialManager.Step.Home_GH4Upgraded, null);
            }
            base.Close();
        }

        /// <summary>
        /// Returns the furniture names in the same order as the given list.
        /// </summary>
        private List<string> GetName(List<GameFurnitureData> furDataList)
        {
            List<string> res = new List<string>();
            foreach (GameFurnitureData fur in furDataList)
            {
                res.Add(fur.Name);
            }
            return res;
        }

        private void SetActiveAllObject(bool active)
        {
            // Hides or shows the member label and both sub-popups together.
            this._maxMemberLabel.gameObject.SetActive(active);
            this._featureUnlockPopup.gameObject.SetActive(active);
            this._itemUnlockPopup.gameObject.SetActive(active);
        }
    }
}
