using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Static helpers that tie ConstWeapon's type codes to the five loadout slots: the main slot
    /// takes rifles, snipers, SMGs and shotguns, the secondary slot pistols, the melee slot knives
    /// and both explosive slots explosives.
    /// </summary>
    public class UtilWeapon
    {
        /// <summary>
        /// The slot a weapon type goes in; Null and unknown types give -1.
        /// </summary>
        public static int GetWeaponIndex(int weaponType)
        {
            switch (weaponType)
            {
                case ConstWeapon.Rifle:
                case ConstWeapon.Sniper:
                case ConstWeapon.SMG:
                case ConstWeapon.Shotgun:
                    return ConstWeapon.IndexMain;

                case ConstWeapon.Pistol:
                    return ConstWeapon.IndexSecondary;

                case ConstWeapon.Knife:
                    return ConstWeapon.IndexKnife;

                case ConstWeapon.Explosive:
                    return ConstWeapon.IndexExplosive1;
            }

            return -1;
        }

        /// <summary>
        /// Display name of a slot; both explosive slots read "Explosive".
        /// </summary>
        public static string GetWeaponIndexName(int index)
        {
            switch (index)
            {
                case ConstWeapon.IndexMain:
                    return "Primary";

                case ConstWeapon.IndexSecondary:
                    return "Secondary";

                case ConstWeapon.IndexKnife:
                    return "Melee";

                case ConstWeapon.IndexExplosive1:
                case ConstWeapon.IndexExplosive2:
                    return "Explosive";
            }

            return string.Empty;
        }

        /// <summary>
        /// The one weapon type of a slot other than the main one, which holds several types and
        /// gives ConstWeapon.Null.
        /// </summary>
        public static int GetNonMainWeaponTypeByWeaponIndex(int index)
        {
            switch (index)
            {
                case ConstWeapon.IndexSecondary:
                    return ConstWeapon.Pistol;

                case ConstWeapon.IndexKnife:
                    return ConstWeapon.Knife;

                case ConstWeapon.IndexExplosive1:
                case ConstWeapon.IndexExplosive2:
                    return ConstWeapon.Explosive;
            }

            return ConstWeapon.Null;
        }

        /// <summary>
        /// Every weapon type a slot accepts; an unknown slot accepts none.
        /// </summary>
        public static List<int> ListWeaponTypeByWeaponIndex(int index)
        {
            List<int> types = new List<int>();
            for (int type = ConstWeapon.Rifle; type <= ConstWeapon.Explosive; type++)
            {
                int typeIndex = GetWeaponIndex(type);
                // Both explosive slots take the explosive type.
                if (typeIndex == index || (index == ConstWeapon.IndexExplosive2 && typeIndex == ConstWeapon.IndexExplosive1))
                {
                    types.Add(type);
                }
            }
            return types;
        }

        public static EnumWeapon IntTypeToEnumWeapon(int type)
        {
            return (EnumWeapon)type;
        }

        /// <summary>
        /// Only the default knife from the game config is a default weapon; it is never held in
        /// the inventory and never wears out.
        /// </summary>
        public static bool IsDefaultWeapon(string weaponID)
        {
            return !string.IsNullOrEmpty(weaponID) && weaponID == ConstWeapon.DefaultKnife;
        }

        /// <summary>
        /// Main weapons are the ones DisplayWeapon shows on the main card layout: the main and
        /// secondary slots.
        /// </summary>
        public static bool IsMainWeapon(string weaponID)
        {
            GameWeaponBase weapon = CollectionWeapons.GetInstance().GetData(weaponID);
            int index = GetWeaponIndex(weapon.WeaponType);
            return index == ConstWeapon.IndexMain || index == ConstWeapon.IndexSecondary;
        }

        /// <summary>
        /// Durability reads as a count, e.g. "x3".
        /// </summary>
        public static void SetDurability(UILabel label, int durability)
        {
            label.text = string.Format("x{0}", durability);
        }

        /// <summary>
        /// Scales the popup's 3D container by the weapon's slot, so that short weapons fill the
        /// view about as much as long guns.
        /// </summary>
        public static void AdjustPopupBuyWeaponContainer(Transform container, GameWeaponBase weapon)
        {
            float scale;
            switch (GetWeaponIndex(weapon.WeaponType))
            {
                case ConstWeapon.IndexSecondary:
                case ConstWeapon.IndexKnife:
                    scale = 1.5f;
                    break;

                case ConstWeapon.IndexExplosive1:
                    scale = 2f;
                    break;

                default:
                    scale = 1f;
                    break;
            }
            container.localScale = Vector3.one * scale;
        }
    }
}
