/*
 * Applies costume and weapon assets to a match character. Skins and weapons arrive either already
 * loaded or as IDs that are loaded from resources, and each asset is applied by switching its
 * parts onto this controller. A missing asset only logs a warning and leaves the character
 * unchanged.
 */
using UnityEngine;

namespace TELVILIO
{
    public class MatchSkinController : PlayerSkinController
    {
        public MatchSkinViewer Viewer;

        public void ChangeSkin(string skinID)
        {
            string path = string.Format("3D Assets/Chara/{0}", skinID);
            var skin = UtilGeneral.GetPrefabAsset<CharaSkin>(path);

            if (skin == null)
            {
                Debug.LogWarning(string.Format("Asset {0} not found in Resources folder.", path));
                return;
            }

            skin.SwitchPart(this);
        }

        public void ChangeSkin(CharaSkin skin)
        {
            skin.SwitchPart(this);
        }

        public void ChangeWeapon(string weaponID)
        {
            var weaponData = CollectionWeapons.GetInstance().GetData(weaponID);
            var weapon = UtilModel.GetWeaponRef(weaponData);

            if (weapon == null)
            {
                Debug.LogWarning(string.Format("Asset {0} not found in Resources folder.", weaponData.ModelID));
                return;
            }

            // The inherited WeaponSkin object is made active before the new weapon parts are
            // switched in.
            this.WeaponSkin.gameObject.SetActive(true);
            weapon.SwitchPart(this);
        }

        public void ChangeWeapon(WeaponSkin weapon)
        {
            this.WeaponSkin.gameObject.SetActive(true);
            weapon.SwitchPart(this);
        }
    }
}
