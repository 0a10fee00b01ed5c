/*
 * Shows one weapon slot with a favorite star, colored block, type icon, name and durability text.
 * Both Set overloads and SetOpponent end in SetBasic, which shows all parts, while Empty hides
 * them and colors the block.
 */
namespace TELVILIO
{
	using System.Collections.Generic;
	using UnityEngine;

	public class PopupTeamSetupWeapon : MonoBehaviour
	{
		public GameObject Star;
		public UISprite Block;
		public TacticWeaponIconDisplay Icon;
		public UILabel NameLabel;
		public UILabel DurabilityLabel;

		public void Set(UserInventoryData.InventoryWeapon weaponInventory,
						GameWeaponBase weaponData,
						List<int> favWeapon)
		{
			string name = weaponData.Name;
			int type = weaponData.WeaponType;
			// A weapon counts as favorite when its weapon type, not its ID, is in the favorites
			// list.
			bool isFavorite = favWeapon.Contains(type);
			bool isDefault = UtilWeapon.IsDefaultWeapon(weaponData.WeaponID);

			this.Set(
				name,
				type,
				weaponInventory.Durability,
				isDefault,
				isFavorite
			);
		}

		public void Set(string weaponName,
						int weaponType,
						int durability,
						bool isDefault,
						bool isFavorite)
		{
			string durabilityText = string.Empty;
			// Default weapons show the infinity sign instead of a count; other weapons show counts
			// like "x5".
			if (isDefault)
			{
				durabilityText = '\u221E'.ToString();
			}
			else
			{
				durabilityText = string.Format(
					"x{0}",
					durability
				);
			}

			this.SetBasic(
				weaponName,
				durabilityText,
				weaponType,
				isDefault,
				isFavorite
			);
		}

		/// <summary>
		/// Opponent weapons show no durability and never a favorite star.
		/// </summary>
		public void SetOpponent(
			GameWeaponBase weapon,
			bool isDefault
		)
		{
			this.SetBasic(
				weapon.Name,
				string.Empty,
				weapon.WeaponType,
				isDefault,
				false
			);
		}

		public void SetBasic(
			string weaponName,
			string durability,
			int weaponType,
			bool isDefault,
			bool isFavorite
		)
		{
			this.Star.SetActive(isFavorite);
			// The block takes the second color from the pair that UtilColor returns for default or
			// non-default weapons.
			this.Block.color = UtilColor.GetTacticWeaponDisplayColor(isDefault)[1];

			this.Icon.gameObject.SetActive(true);
			this.Icon.ChangeDisplay(weaponType);

			this.NameLabel.gameObject.SetActive(true);
			this.NameLabel.text = weaponName;

			this.DurabilityLabel.gameObject.SetActive(true);
			this.DurabilityLabel.text = durability;
		}

		public void Empty(Color32 emptyColor)
		{
			this.Star.SetActive(false);
			this.Icon.gameObject.SetActive(false);
			this.NameLabel.gameObject.SetActive(false);
			this.DurabilityLabel.gameObject.SetActive(false);

			this.Block.color = emptyColor;
		}
	}
}
