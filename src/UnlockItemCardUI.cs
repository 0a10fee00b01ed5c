/*
 * Shows one unlockable shop item as either the weapon card or the skin card, chosen by comparing
 * classType with GameItemShopData's item-type constants. Skin cards also get a Costume or Match
 * Skin tag, and other class types change nothing.
 */
using UnityEngine;

namespace TELVILIO
{
	public class UnlockItemCardUI : MonoBehaviour 
	{
		[SerializeField]private DisplayWeapon _weaponCard;
		[SerializeField]private CardSkin _skinCard;
		[SerializeField]private UILabel _skinCardTagLabel;

		public int Width
		{
			// Taken from the weapon card's widget whichever card is visible.
			get { return _weaponCard.GetComponent<UIWidget> ().width; }
		}
		public void Initialize(int classType, string id)
		{
			if (classType == GameItemShopData.WeaponItemType)
			{
				_skinCard.gameObject.SetActive(false);
				_weaponCard.gameObject.SetActive(true);
				_weaponCard.ChangeDisplay (CollectionWeapons.GetInstance().GetData (id));
			}
			else if (classType == GameItemShopData.GHSkinItemType)
			{
				_skinCard.gameObject.SetActive(true);
				_weaponCard.gameObject.SetActive(false);
				_skinCard.ChangeDisplay (CollectionPellanoCostumes.GetInstance().GetData (id));
				_skinCardTagLabel.text = "Costume";
			}
			else if (classType == GameItemShopData.MatchSkinItemType)
			{
				_skinCard.gameObject.SetActive(true);
				_weaponCard.gameObject.SetActive(false);
				_skinCard.ChangeDisplay (CollectionMatchCostumes.GetInstance().GetData (id));
				_skinCardTagLabel.text = "Match Skin";
			}
		}
	}
}
