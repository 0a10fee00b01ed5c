/*
 * Fills one chest entry with its sprite and percentage chance, and shows the chest's name in a
 * tooltip when the info button is pressed.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MissionRewardChest : MonoBehaviour
	{

		[SerializeField]
		private UISprite _rewardSprite;

		[SerializeField]
		private UILabel _valueLabel; 

		[SerializeField]
		private ButtonTELVILIO _infoButton;

		private GameChestData _chestData;

		/// <summary>
		/// Sets the reward.
		/// </summary>
		public void SetReward(string chestID, int chance)
		{
			_chestData = CollectionGameChest.GetInstance().GetData(chestID);
			// A chance of 35 is shown as "35%".
			_valueLabel.text = string.Format("{0}%", chance);
			UtilImage.SetChestSprite(chestID, _rewardSprite);

			// Set replaces the handler list, so repeated SetReward calls do not stack handlers.
			EventDelegate.Set(_infoButton.OnFinished, ShowChestInfo);
		}

		/// <summary>
		/// Shows the chest info.
		/// </summary>
		private void ShowChestInfo()
		{
			// Nothing is shown when no chest data is held, for example before SetReward has run.
			if (_chestData == null)
			{
				return;
			}

			Tooltip.ShowTooltip(_chestData.Name);
		}

	}

}
