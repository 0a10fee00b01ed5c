/*
 * Fills a reward card for one reward: every sub-display is hidden, then only the one matching the
 * reward type is shown and filled, with item rewards looked up by ExtraData.ItemID in their
 * collections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class RewardItemCardUI : MonoBehaviour
	{
		[SerializeField]
		private CardSkin _skinCard;
		[SerializeField]
		private DisplayWeapon _weaponCard;
		[SerializeField]
		private ShopFurnitureItem _furnitureCard;

		[SerializeField]
		private GameObject _currencyRoot;
		[SerializeField]
		private UISprite _currencyIcon;
		[SerializeField]
		private UILabel _currencyLabel;

		[SerializeField]
		private GameObject _ticketRoot;
		[SerializeField]
		private UILabel _ticketLabel;
		[SerializeField]
		private UITexture _ticketIcon;

		public void Initialize (BaseReward reward)
		{
			// Reset first so a reused card shows none of a previous reward's displays.
			_currencyIcon.transform.parent.gameObject.SetActive(false);
			_weaponCard.gameObject.SetActive (false);
			_skinCard.gameObject.SetActive (false);
			_furnitureCard.gameObject.SetActive(false);
			_ticketRoot.SetActive(false);

			// Unlisted reward types leave the card blank.
			switch (reward.RewardType) 
			{
			case "BCoins":
			case "Gems":
			case "GCash":
			case "TeamExp":
			case "Exp":
				_currencyIcon.transform.parent.gameObject.SetActive(true);
				UtilImage.SetReward (_currencyIcon, reward.RewardType);
				// Currency and experience share one icon and label, e.g. a Gems reward shows its
				// formatted value, a space and Gems.
				_currencyLabel.text = UtilTextFormat.FormatNumber(reward.Value)+ " " + reward.RewardType;
				break;
			case "Weapon":
				GameWeaponBase weapon = CollectionWeapons.GetInstance ().GetData (reward.ExtraData.ItemID);
				_weaponCard.gameObject.SetActive (true);
				_weaponCard.ChangeDisplay (weapon);
				break;
			case "GHCostume":
				GamePellanoCostumeData costume = CollectionPellanoCostumes.GetInstance ().GetData (reward.ExtraData.ItemID);
				// GHCostume and MatchSkin both use the skin card, filled from different
				// collections.
				_skinCard.gameObject.SetActive (true);
				_skinCard.ChangeDisplay (costume);
				break;
			case "MatchSkin":
				GameMatchCostumeData skin = CollectionMatchCostumes.GetInstance().GetData (reward.ExtraData.ItemID);
				_skinCard.gameObject.SetActive (true);
				_skinCard.ChangeDisplay (skin);
				break;
			case "Furniture":
				GameFurnitureData item = CollectionFurnitures.GetInstance().GetData (reward.ExtraData.ItemID);
				_furnitureCard.gameObject.SetActive (true);
				_furnitureCard.ChangeDisplay(item, 0);
				break;
			case "Ticket":
				_ticketRoot.SetActive(true);
				_ticketLabel.text = SystemDynamic.GetInstance().GetTicketName(reward.ExtraData.ItemID);
				UtilImage.SetTicketTexture(_ticketIcon, reward.ExtraData.ItemID);
				break;
			}
		}

		/// <summary>
		/// Shows only the first reward; the list must not be empty.
		/// </summary>
		public void Initialize (List<BaseReward> rewards)
		{
			Initialize (rewards [0]);
		}
	}
}
