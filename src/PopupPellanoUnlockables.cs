/*
 * Shows the current and next pellano level, the progress fill, a scrollable row for every locked
 * feature, and the reward card for the next level. The rows are created on the first Show and only
 * re-initialized on later calls to the same instance.
 */
using UnityEngine;

namespace TELVILIO
{
    public class PopupPellanoUnlockables : SimpleExtendPopup<PopupPellanoUnlockables>
    {
        /// <summary>
        /// Vertical gap between rows in local units.
        /// </summary>
        private const float HeightPerListItem = 70;

        [SerializeField]
        private GameObject _unlockableListItemPrefab;
        [SerializeField]
        private Transform _unlockableListRoot;
        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField] private UILabel _currentLevelLabel;
        [SerializeField] private UILabel _nextLevelLabel;

        [SerializeField]
        private GHLevelContainer _ghLevelContainer;
        [SerializeField]
        private RewardItemCardUI _rewardCard;

        /// <summary>
        /// Set after the first build so later Show calls reuse the existing rows.
        /// </summary>
        private bool _isListDrawn;

        public static void ShowPopup(int maxLevel, float fillAmount, EventDelegate.Callback callback = null)
        {
            var popup = ScreenShowPopup("Prefab UI/Popup Pellano Unlocks");
            popup.Show(maxLevel, fillAmount, callback);
        }

        public void Show(int maxLevel, float fillAmount, EventDelegate.Callback callback)
        {
            int nextlevelUp = maxLevel + 1;
            OnClose = callback;
            _currentLevelLabel.text = maxLevel.ToString();
            _nextLevelLabel.text = nextlevelUp.ToString();
            _ghLevelContainer.AdjustLevelPellano(maxLevel, fillAmount);

            var cgh_instance = SystemStatic.GetInstance().Pellano;

            // i is the row index; maxLock ends as the index of the last feature, in dictionary
            // order, whose required level the current level already meets.
            int i = 0, maxLock = 0;
            foreach (var key in cgh_instance.FeatureLocked.Keys)
            {
                var lockInfo = cgh_instance.FeatureLocked[key];
                if (maxLevel >= lockInfo.Level)
                {
                    maxLock = i;
                }
                if (!_isListDrawn)
                {
                    var listItem = UtilGeneral.InstantiateObject(_unlockableListItemPrefab, _unlockableListRoot);
                    // Rows stack downward, so row 3 sits at y = -210.
                    listItem.transform.localPosition = new Vector3(0, i * -HeightPerListItem);

                    listItem.GetComponent<SubPopupGHUnlockables>()
                        .Initialize(this, key, lockInfo, maxLevel);
                    listItem.SetActive(true);
                }
                else
                {
                    // Reused rows are read from child i + 1, so child 0 of the list root is not a
                    // row.
                    _unlockableListRoot.GetChild(i + 1).GetComponent<SubPopupGHUnlockables>()
                        .Initialize(this, key, lockInfo, maxLevel);
                }


                i++;
            }
            if (!_isListDrawn)
            {
                // The height is the row count minus one times the prefab height, so five 70-high
                // rows give 280; it is set only on the first build.
                _unlockableListRoot.GetComponent<UIWidget>().height = Mathf.Max(
                    ((i-1) * _unlockableListItemPrefab.GetComponent<UIWidget>().height));
                _isListDrawn = true;
            }

            // Returns the list to its start after the rows are refreshed.
            _scrollView.ResetPosition();

            var confGhReward = BaseInstanceSystem<SystemStatic>.GetInstance().GHReward.LevelReward;
            // Uses the next level's own reward if one is configured, otherwise the default reward.
            if (confGhReward.ContainsKey(nextlevelUp))
            {
                _rewardCard.Initialize(confGhReward[nextlevelUp].Reward);
            }
            else
            {
                _rewardCard.Initialize(BaseInstanceSystem<SystemStatic>.GetInstance().GHReward.Default);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public void OnFurnishButtonClicked()
        {
            // Closes first, then switches the home screen to edit mode so the player can furnish.
            this.Close();
            BaseExtendScreen<HomeScreen>.GetInstance().Controller.ChangeToEditMode();
        }
    }
}
