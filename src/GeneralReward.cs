/*
 * Shows one reward as an icon plus a value label. The first five listed types use a sprite chosen
 * by type, and the four item types use a texture chosen by type and item ID.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GeneralReward : MonoBehaviour
	{
		[SerializeField] private UISprite _rewardSprite;
		[SerializeField] private UITexture _rewardTexture;
		[SerializeField] private UILabel _valueLabel;

		public void SetReward (BaseReward reward)
		{
			// Weapons show a count such as x2; other types show the formatted number.
			if ( reward.RewardType.Equals("Weapon") )
			{
				_valueLabel.text = string.Format("x{0}", reward.Value);
			}
			else
			{
				_valueLabel.text = UtilTextFormat.FormatNumber(reward.Value);
			}

			switch ( reward.RewardType )
			{
				case "GCash":
				case "Gems":
				case "BCoins":
				case "Exp":
				case "TeamExp":
					_rewardSprite.gameObject.SetActive(true);
					_rewardTexture.gameObject.SetActive(false);
					UtilImage.SetReward(_rewardSprite, reward.RewardType);
					break;
				case "GHCostume":
				case "TacticCard":
				case "MatchSkin":
				case "Weapon":
					_rewardSprite.gameObject.SetActive(false);
					_rewardTexture.gameObject.SetActive(true);
					UtilImage.SetReward(_rewardTexture, reward.RewardType, reward.ExtraData.ItemID);
					break;
				default:
					// Unknown types only log an error; the value label has already been set above.
					Debug.LogErrorFormat("Unknown Item Type [{0}]", reward.RewardType);
					break;
			}
		}
	}
}
