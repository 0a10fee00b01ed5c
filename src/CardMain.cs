/*
 * Fills a main-weapon card for one weapon ID. It reads the general weapon data from
 * CollectionWeapons and writes the icon, name, picture and damage, plus fire rate, ammo and the
 * range and accuracy grades. Durability is passed in by the caller.
 */
using UnityEngine;

namespace TELVILIO
{
    public class CardMain : MonoBehaviour
    {
        public TacticWeaponIconDisplay Icon;
        public UILabel WeaponName;
        public UITexture WeaponPict;
        public UILabel Damage;
        public UILabel Durability;
        public UILabel FireRate;
        public UILabel Ammo;
        public UILabel Range;
        public UILabel Acc;
        public void ChangeDisplay(string weaponID, int durability)
        {
            GameWeaponGeneral weaponData = CollectionWeapons.GetInstance().GetWeaponGeneral(weaponID);

            Icon.ChangeDisplay(weaponData.WeaponType);
            WeaponName.text = weaponData.Name;
            UtilImage.SetWeapon(WeaponPict, weaponData);
            Damage.text = UtilPellano.DisplayNumber(weaponData.Damage);
            // FireRate is used as the time between shots, so its reciprocal is shown as shots per
            // second; for example, 0.125 becomes "8.0/s".
            FireRate.text = string.Format("{0:0.0}/s", 1f / weaponData.FireRate);
            // Shows the magazine size over the maximum ammo, for example "30/90".
            Ammo.text = string.Format("{0}/{1}", weaponData.Magazine, weaponData.MaxAmmo);
            Range.text = UtilColor.GetGradeColoredString(weaponData.RangeGrade);
            Acc.text = UtilColor.GetGradeColoredString(weaponData.AccGrade);
            UtilWeapon.SetDurability(Durability, durability);
        }
    }
}
