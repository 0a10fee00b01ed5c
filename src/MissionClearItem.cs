/*
 * Shows one mission objective in one of three looks: not yet cleared, newly cleared with rewards
 * listed, or cleared with none listed. The choice depends on whether the key is in the stage's
 * completion set and in the reward dictionary. ActiveNewClear later reveals the clear mark and
 * reward icons for the newly cleared case.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TELVILIO
{

	public class MissionClearItem : MonoBehaviour
	{
		public GameObject BaseBlock;
		public GameObject ClearBlock;
		public GameObject ClaimedBlock;

		public GeneralReward[] ClearRewards;

		public bool IsClear { get; private set; }
		public bool IsNewClear { get; private set; }

		/// <summary>
		/// Sets the item.
		/// </summary>
		public void SetItem(UserMission.StageData userStage, Dictionary<string, BaseReward[]> rewardDict, string key)
		{
			// A key not yet in Completion means the objective is still open.
			bool isClearable = !userStage.Completion.Contains(key);
			bool isPreviewable = rewardDict.ContainsKey(key);

			if (isClearable)
			{
				BaseBlock.SetActive(true);
				ClearBlock.SetActive(false);
				ClaimedBlock.SetActive(false);

				foreach (GeneralReward reward in ClearRewards)
				{
					reward.gameObject.SetActive(false);
				}
			}
			else if (isPreviewable)
			{
				// Newly cleared: every block is hidden and the rewards are filled in but kept
				// hidden until ActiveNewClear.
				BaseBlock.SetActive(false);
				ClearBlock.SetActive(false);
				ClaimedBlock.SetActive(false);

				BaseReward[] baseRewardArray = rewardDict[key];
				for (int index = 0; index < ClearRewards.Length; index++)
				{
					ClearRewards[index].gameObject.SetActive(false);
					// Each slot takes the array entry at the same index, so the array needs at
					// least ClearRewards.Length entries.
					ClearRewards[index].SetReward(baseRewardArray[index]);
				}
			}
			else
			{
				// Cleared with no rewards listed for the key: both the clear mark and the claimed
				// mark are shown.
				BaseBlock.SetActive(false);
				ClearBlock.SetActive(true);
				ClaimedBlock.SetActive(true);

				foreach (GeneralReward reward in ClearRewards)
				{
					reward.gameObject.SetActive(false);
				}
			}

			IsClear = !isClearable;
			// True only when the mission is cleared and rewards exist for the key.
			IsNewClear = !isClearable && isPreviewable;
		}

		public void ActiveNewClear()
		{
			// ClaimedBlock stays hidden; only the clear mark and the reward icons appear.
			ClearBlock.SetActive(true);
			for (int index = 0; index < ClearRewards.Length; index++)
			{
				ClearRewards[index].gameObject.SetActive(true);
			}
		}

	}

}
