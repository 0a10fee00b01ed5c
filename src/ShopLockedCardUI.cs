/*
 * Toggles the locked-item overlay: a weapon shows either the main or the additional weapon block,
 * a skin shows the skin block only, and both show the required level.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class ShopLockedCardUI : MonoBehaviour
	{
		public GameObject MainWeaponBlock;
		public GameObject AdditionalWeaponBlock;
		public GameObject SkinBlock;

		public UILabel LevelLabel;

		public void ShowLockedWeapon(bool isMainWeapon, int level)
		{
			this.SkinBlock.SetActive(false);

			this.MainWeaponBlock.SetActive(isMainWeapon);
			this.AdditionalWeaponBlock.SetActive(!isMainWeapon);

			this.LevelLabel.text = level.ToString();
		}

		public void ShowLockedSkin(int level)
		{
			this.SkinBlock.SetActive(true);

			this.MainWeaponBlock.SetActive(false);
			this.AdditionalWeaponBlock.SetActive(false);

			this.LevelLabel.text = level.ToString();
		}
	}
}
