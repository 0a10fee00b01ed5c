/*
 * Lists achievements by category in a scrolling grid and keeps an unclaimed-reward count on each
 * category button. Start loads the user record, selects the first tab and sets every badge.
 * Choosing a tab rebuilds the grid from the shared achievement group for that category. A claim
 * sends a request, and its completion refreshes the claimed item and recounts all badges.
 * GetCurrentCategory writes _categoryCurrent, and PopulateAchievement and
 * GetNumberOfUnclaimedRewards read it, so it must run before either.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	
	public class PopupAchievements : SimpleExtendPopup<PopupAchievements>
	{
		/// <summary>
		/// Tabs in the order of the category buttons.
		/// </summary>
		public enum Category { Compete, Pellano, Mission }

		#region Declaration
		[SerializeField]
		private AchievementItem _achievementItem;

		[SerializeField]
		private UIGrid _achievementsContainer;
		[SerializeField]
		private UIScrollView _achievementScrollView;
		[SerializeField]
		private UIScrollBar _achievementScrollBar;

		[Header("Category Buttons")]
		[SerializeField]
		private AchievementCategory[] _achievementCategoryButtons;

		private SelfUserCharData _userCharData;

		// Achievement state variables
		private string _categoryCurrent;
		/// <summary>
		/// The item whose claim is in flight, so the completion callback knows which row to
		/// refresh.
		/// </summary>
		private AchievementItem _achievementCurrent;
		#endregion

        #region Unity Functions
        public void Start()
        {
			_userCharData = SelfUserData.GetInstance().UserCharData;

			// The grid is filled before the badge loop, because that loop leaves _categoryCurrent
			// set to the last button's category.
			SwitchCategory(_achievementCategoryButtons[0].gameObject);

			foreach (var categoryButton in _achievementCategoryButtons)
            {
				GetCurrentCategory((Category)categoryButton.transform.GetSiblingIndex());
				categoryButton.SetNotification(GetNumberOfUnclaimedRewards());
            }
		}
        #endregion

		#region Public Functions
		public void SwitchCategory(GameObject category)
        {
			// The sibling index is both the index into the button array and the Category value, so
			// button order in the hierarchy must match the enum order.
			int categoryIndex = category.transform.GetSiblingIndex();

			foreach (var categoryButton in _achievementCategoryButtons)
            {
				categoryButton.ResetCategory();
            }

			_achievementCategoryButtons[categoryIndex].SelectCategory();
			GetCurrentCategory((Category)categoryIndex);

			PopulateAchievement();
		}

		public void OnClaimAchievementRewards(GameObject achievement)
        {
			AchievementItem achievementItem = achievement.GetComponent<AchievementItem>();
			_achievementCurrent = achievementItem;
			// Entries for every shown item were created by UpdateAchievementStatus during
			// population, so the lookup finds a record here.
			int lastClaimed = _userCharData.Achievements[achievementItem.GetAchievementData().AchievementID].LastClaimed;

			PellanoRequestHandler.AchievementClaimReward(
				achievementItem.GetAchievementData(),
				lastClaimed,
				OnFinishedClaimAchievementReward
			);
		}

		public void OnFinishedClaimAchievementReward()
        {
			UpdateAchievementStatus(_achievementCurrent);

			foreach (var categoryButton in _achievementCategoryButtons)
			{
				GetCurrentCategory((Category)categoryButton.transform.GetSiblingIndex());
				categoryButton.SetNotification(GetNumberOfUnclaimedRewards());
			}
		}
		#endregion

		#region Private Functions
		private void GetCurrentCategory(Category category)
        {
            // Sibling index 0 maps to "Compete", 1 to "Pellano" and 2 to "Mission". Any other
            // value matches no case and leaves the previous key in place.
            switch (category)
            {
				case (Category.Compete):
					_categoryCurrent = "Compete";
					break;
				case (Category.Pellano):
					_categoryCurrent = "Pellano";
					break;
				case (Category.Mission):
					_categoryCurrent = "Mission";
					break;
            }
		}

		private void PopulateAchievement()
        {
			foreach (Transform child in _achievementsContainer.transform)
            {
				// Old rows are destroyed before new ones are added, so switching tabs never stacks
				// lists.
				Destroy(child.gameObject);
            }

			Dictionary<string, Dictionary<string, GameAchievementData>> achievementGroup =
				BaseCollectionSystem<CollectionGameAchievement, GameAchievementData>.GetInstance().AchievementGroup;
			
			// A category with no group entry leaves the grid empty, but the scroll setup below
			// still runs.
			if (achievementGroup.ContainsKey(_categoryCurrent))
            {
				foreach (var data in achievementGroup[_categoryCurrent])
                {
					AchievementItem item = Instantiate(_achievementItem, _achievementsContainer.transform);
					item.SetAchievementData(data.Value);

					UpdateAchievementStatus(item);

					item.gameObject.SetActive(true);
				}
			}

			_achievementsContainer.hideInactive = true;
			_achievementsContainer.enabled = true;
			_achievementScrollView.enabled = true;
			// Resets the scroll bar to 0 and makes it fully visible for the new list.
			_achievementScrollBar.value = 0;
			_achievementScrollBar.alpha = 1;
		}

		private void UpdateAchievementStatus(AchievementItem achievementItem)
        {
			bool maxTierReached = false;
			GameAchievementData achievementData = achievementItem.GetAchievementData();

			// An achievement with no user record gets progress 0 first, so the record lookups
			// below can read it.
			if (!_userCharData.Achievements.ContainsKey(achievementData.AchievementID))
			{
				_userCharData.UpdateAchievementProgress(achievementData.AchievementID, 0);
			}

			int progress = _userCharData.Achievements[achievementData.AchievementID].Progress;
			int lastClaimed = _userCharData.Achievements[achievementData.AchievementID].LastClaimed;

			// Once lastClaimed reaches the tier count, the last tier is shown instead. With 3
			// tiers and lastClaimed 1, Tier[1] is shown; with lastClaimed 3, Tier[2] is shown as
			// finished.
			if (lastClaimed >= achievementData.Tier.Count)
			{
				maxTierReached = true;
			}

			int requirement;
			string progressDetails;

			if (!maxTierReached)
			{
				requirement = achievementData.Tier[lastClaimed].Requirement;
				progressDetails = achievementData.Tier[lastClaimed].Details;
			} else
			{
				requirement = achievementData.Tier[lastClaimed - 1].Requirement;
				progressDetails = achievementData.Tier[lastClaimed - 1].Details;
			}

			// Details such as "Win {0} matches" with requirement 10 become "Win 10 matches"; text
			// without a placeholder is left as is.
			if(progressDetails.Contains("{0}"))
			{
				progressDetails = string.Format(progressDetails, requirement);
			}

			achievementItem.SetAchievementData(achievementData);

			achievementItem.SetTaskName(progressDetails);
			achievementItem.SetTaskProgress(progress, requirement, maxTierReached);

			achievementItem.SetTier(lastClaimed);
			if (!maxTierReached)
			{
				achievementItem.SetReward(achievementData.Tier[lastClaimed].Rewards);
				// The last argument repeats the maxTierReached test.
				achievementItem.SetClaimAvaialability(progress, achievementData.Tier[lastClaimed].Requirement, (lastClaimed >= achievementData.Tier.Count));
			}
			else
			{
				achievementItem.SetReward(achievementData.Tier[lastClaimed - 1].Rewards);
				achievementItem.SetClaimAvaialability(progress, achievementData.Tier[lastClaimed - 1].Requirement, (lastClaimed >= achievementData.Tier.Count));
			}
		}

		private int GetNumberOfUnclaimedRewards()
        {
			int numberOfUnclaimedRewards = 0;

			Dictionary<string, Dictionary<string, GameAchievementData>> achievementGroup =
				BaseCollectionSystem<CollectionGameAchievement, GameAchievementData>.GetInstance().AchievementGroup;
			
			if (achievementGroup.ContainsKey(_categoryCurrent))
			{
				foreach (KeyValuePair<string, GameAchievementData> data in achievementGroup[_categoryCurrent])
				{
					GameAchievementData achievementData = data.Value;

					if (!_userCharData.Achievements.ContainsKey(achievementData.AchievementID))
					{
						_userCharData.UpdateAchievementProgress(achievementData.AchievementID, 0);
					}

					// An achievement counts once whenever its reached tier is above the last
					// claimed tier. Tier 3 with lastClaimed 1 still adds only 1.
					int currentTier = _userCharData.GetCurrentAchievementTier(achievementData.AchievementID);
					int lastClaimed = _userCharData.Achievements[achievementData.AchievementID].LastClaimed;

					if (lastClaimed < currentTier)
					{
						numberOfUnclaimedRewards++;
					}
				}
			}

			return numberOfUnclaimedRewards;
		}
		#endregion

		public static void ShowPopup(EventDelegate.Callback onFinished)
		{
			PopupAchievements popup = SimpleExtendPopup<PopupAchievements>.ScreenShowPopup(
				"Prefab UI/Popup Achievements");

			popup.Show(onFinished);
		}

		public void Show(EventDelegate.Callback onFinished)
		{
			// The callback runs when the popup closes.
			this.OnClose = onFinished;
		}
	}
}
