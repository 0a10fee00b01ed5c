/*
 * Fills a weapon card from catalog data. Each public ChangeDisplay overload works out a slot
 * index, a durability and an optional player, then passes them to the private overload. That
 * overload first sets the border, icon, name and durability row, then fills either the main panel
 * (slots 0 and 1) or the side panel (slots 2 to 4). A favorite bonus applies only when a player is
 * passed whose FavoriteWeapon list holds the weapon type. The remaining methods toggle the expired
 * block, wire and enable the action button, and show the new badge.
 */
using UnityEngine;

namespace TELVILIO
{
	public class DisplayWeapon : MonoBehaviour
	{
		#region General
		[Header("Border")]
		public GameObject BorderNormal;
		public GameObject BorderNonRefill;
		public GameObject BorderDefault;

		[Header("Header")]
		public TacticWeaponIconDisplay IconWeapon;
		public UILabel LabelName;

		[Header("Durability")]
		public GameObject BlockDurability;
		public GameObject[] IconsDurability;
		#endregion

		#region Main Displays
		[Header("Content - Main")]
		public GameObject MainBlock;
		public UITexture MainTexture;
		public UILabel MainLabelPower;
		public UILabel MainLabelRange;
		public UILabel MainLabelAcc;
		public GameObject MainBlockRefill;
		public GameObject MainBlockNonRefill;
		public UILabel MainLabelFirerate;
		public UILabel MainLabelAmmo;
		#endregion

		#region Side Displays
		[Header("Content - Side")]
		public GameObject SideBlock;
		public UITexture SideTexture;
		public UILabel SideLabelPower;
		public UILabel SideLabelRange;
		public UILabel SideLabelAcc;
		public GameObject SideBlockRefill;
		public GameObject SideBlockNonRefill;
		#endregion

		#region Additional
		[Header("Additional")]
		public GameObject BlockNew;
		public GameObject BlockFave;
		public GameObject BlockExpired;
		public ButtonTELVILIO ButtonAction;
		#endregion

		public DepthManager Depth;

		/// <summary>
		/// Shows the catalog default knife with durability 0. No durability icons light, unless the
		/// knife counts as a default weapon, in which case the whole durability row is hidden.
		/// </summary>
		public void ChangeDefaultKnife (int weaponIndex, BasePlayerData player)
		{
			var collection = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance();
			var defaultKnife = collection.GetData(ConstWeapon.DefaultKnife);
			ChangeDisplay(weaponIndex, defaultKnife, 0, player);
		}

		public void ChangeDisplay (int weaponIndex, string weaponGID, BasePlayerData player)
		{
			// The inventory entry keyed by the GID supplies both the catalog weapon ID and that
			// owned copy's durability.
			var weaponData = SelfUserData.GetInstance().UserInventory.WeaponList[weaponGID];
			var collection = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance();
			var weapon = collection.GetData(weaponData.WeaponID);
			ChangeDisplay(weaponIndex, weapon, weaponData.Durability, player);
		}

		public void ChangeDisplay (GameWeaponBase weapon)
		{
			// Without a player the card never shows a favorite bonus. The slot comes from the
			// weapon type, and durability is shown full at MaxDurability.
			int weaponIndex = UtilWeapon.GetWeaponIndex(weapon.WeaponType);
			var general = BaseInstanceSystem<SystemStatic>.GetInstance().General;
			var maxDurability = general.MaxDurability;
			ChangeDisplay(weaponIndex, weapon, maxDurability, null);
		}

		public void ChangeDisplay (GameWeaponBase weapon, int durability)
		{
			int weaponIndex = UtilWeapon.GetWeaponIndex(weapon.WeaponType);
			ChangeDisplay(weaponIndex, weapon, durability, null);
		}

		private void ChangeDisplay (int weaponIndex, GameWeaponBase weapon, int durability, BasePlayerData player)
		{
			// The slot index must be 0 to 4; any other value throws only after the shared header
			// has already been updated.
			var isDefault = UtilWeapon.IsDefaultWeapon(weapon.WeaponID);
			var isFavorite = player != null && player.FavoriteWeapon.Contains(weapon.WeaponType);
			ChangeDisplayBase(weapon, durability, isDefault);

			switch ( weaponIndex )
			{
				case 0:
				case 1:
					ChangeDisplayMain(weapon, isFavorite);
					break;

				case 2:
				case 3:
				case 4:
					ChangeDisplaySide(weapon, isFavorite, isDefault);
					break;

				default: throw new System.Exception(string.Format("Weapon Index {0} Cannot be Empty", weaponIndex));
			}
		}

		private void ChangeDisplayBase (GameWeaponBase weapon, int durability, bool isDefault)
		{
			// Exactly one border is active: default weapons win, otherwise a RefillPrice above
			// zero picks the normal border and zero or less picks the non-refill one.
			if ( isDefault )
			{
				BorderNormal.SetActive(false);
				BorderNonRefill.SetActive(false);
				BorderDefault.SetActive(true);
			}
			else
			{
				if ( weapon.RefillPrice > 0 )
				{
					BorderNormal.SetActive(true);
					BorderNonRefill.SetActive(false);
					BorderDefault.SetActive(false);
				}
				else
				{
					BorderNormal.SetActive(false);
					BorderNonRefill.SetActive(true);
					BorderDefault.SetActive(false);
				}
			}

			IconWeapon.ChangeDisplay(weapon);
			LabelName.text = weapon.Name;

			if ( isDefault )
			{
				BlockDurability.SetActive(false);
			}
			else
			{
				BlockDurability.SetActive(true);
				// Lights icons 0 to durability minus 1 and hides the rest, so with 5 icons and
				// durability 3, icons 0 to 2 show and 3 and 4 hide.
				int count = 0;
				for ( ; count < durability ; ++count )
				{
					IconsDurability[count].SetActive(true);
				}

				for ( ; count < IconsDurability.Length ; ++count )
				{
					IconsDurability[count].SetActive(false);
				}
			}
		}

		private void ChangeDisplayMain (GameWeaponBase weapon, bool isFavorite)
		{
			MainBlock.SetActive(true);
			SideBlock.SetActive(false);

			// Main-slot weapons must be GameWeaponGeneral, since the cast throws for any other
			// subtype; magazine, ammo and fire rate come from it.
			var weaponGen = (GameWeaponGeneral) weapon;
			var isRefillable = weapon.RefillPrice > 0;
			// FireRate is inverted into shots per second, so 0.4 becomes 2.5 and prints as 2.5/s.
			var firerate = 1f / weaponGen.FireRate;
			var powerDamage = weapon.Damage;

			if ( isFavorite )
			{
				// Favorite damage is scaled and rounded up, so a multiplier of 1.1 on 95 gives
				// 104.5 and shows 105.
				powerDamage = Mathf.CeilToInt(BaseInstanceSystem<SystemStatic>.GetInstance().General.FavWeaponMultiplier * powerDamage);
			}

			var damage = UtilTextFormat.FormatNumber(powerDamage);

			UtilImage.SetWeapon(MainTexture, weapon);
			MainLabelPower.text = UtilColor.GetPowerColoredString(damage, isFavorite);
			MainLabelRange.text = UtilColor.GetGradeColoredString(weapon.RangeGrade);
			MainLabelAcc.text = UtilColor.GetGradeColoredString(weapon.AccGrade);
			MainBlockRefill.SetActive(isRefillable);
			MainBlockNonRefill.SetActive(!isRefillable);
			MainLabelFirerate.text = string.Format("{0:0.0}/s", firerate);
			MainLabelAmmo.text = string.Format("{0}/{1}", weaponGen.Magazine, weaponGen.MaxAmmo);
		}

		private void ChangeDisplaySide (GameWeaponBase weapon, bool isFavorite, bool isDefault)
		{
			MainBlock.SetActive(false);
			SideBlock.SetActive(true);

			var isRefillable = weapon.RefillPrice > 0;
			var powerDamage = weapon.Damage;

			if ( isFavorite )
			{
				powerDamage = Mathf.CeilToInt(BaseInstanceSystem<SystemStatic>.GetInstance().General.FavWeaponMultiplier * powerDamage);
			}

			var damage = UtilTextFormat.FormatNumber(powerDamage);

			UtilImage.SetWeapon(SideTexture, weapon);
			SideLabelPower.text = UtilColor.GetPowerColoredString(damage, isFavorite);
			SideLabelRange.text = UtilColor.GetGradeColoredString(weapon.RangeGrade);
			SideLabelAcc.text = UtilColor.GetGradeColoredString(weapon.AccGrade);
			// Default weapons hide both refill markers; otherwise exactly one shows, chosen by
			// RefillPrice.
			SideBlockRefill.SetActive(isDefault ? false : isRefillable);
			SideBlockNonRefill.SetActive(!isDefault && !isRefillable);
		}

		/// <summary>
		/// ChangeDisplayBase turns BlockDurability back on for non-default weapons but never
		/// touches BlockExpired.
		/// </summary>
		public void ShowExpired ()
		{
			BlockDurability.SetActive(false);
			BlockExpired.SetActive(true);
		}

		public void SetActionSelect (EventDelegate.Callback select)
		{
			// EventDelegate.Set replaces any earlier handlers on the button's finish list instead
			// of adding to them.
			EventDelegate.Set(ButtonAction.OnFinished, select);
		}

		public void SetEnableAction (bool isEnabled)
		{
			ButtonAction.isEnabled = isEnabled;
		}

		public void SetNewLabel (string weaponGID)
		{
			// The badge shows while this GID is not yet marked revealed under the
			// UserRevealedWeapon key.
			var isRevealed = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().RevealedItem.IsItemRevealed("UserRevealedWeapon", weaponGID);
			BlockNew.SetActive(!isRevealed);
		}
	}
}
