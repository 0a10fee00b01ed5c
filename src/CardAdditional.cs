/*
 * Fills an additional-weapon card for one weapon ID. It looks the weapon up in CollectionWeapons,
 * then writes its type icon, picture, name, damage, and range and accuracy grades. The durability
 * shown comes from the caller, not from the weapon data.
 */
using UnityEngine;

namespace TELVILIO
{
    public class CardAdditional : MonoBehaviour
    {
        public TacticWeaponIconDisplay Icon;
        public UILabel WeaponName;
        public UITexture WeaponPict;
        public UILabel Damage;
        public UILabel Durability;
        public UILabel Radius;
        public UILabel Acc;

        public void ChangeDisplay(string weaponID, int durability)
        {
            GameWeaponBase weaponData = CollectionWeapons.GetInstance().GetData(weaponID);

            UtilImage.SetWeapon(WeaponPict, weaponData);

            Icon.ChangeDisplay(weaponData.WeaponType);
            WeaponName.text = weaponData.Name;
            Damage.text = UtilPellano.DisplayNumber(weaponData.Damage);
            // The Radius label shows the weapon's range grade as color-coded text, the same way
            // Acc shows the accuracy grade.
            Radius.text = UtilColor.GetGradeColoredString(weaponData.RangeGrade);
            Acc.text = UtilColor.GetGradeColoredString(weaponData.AccGrade);
            UtilWeapon.SetDurability(Durability, durability);
        }
    }
}
