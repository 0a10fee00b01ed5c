/*
 * Builds the resource path for a weapon's 3D model from its ModelID, then either fetches that
 * prefab as a WeaponSkin or instantiates it under a given parent. Both helpers share the one path
 * builder, so changing the folder changes both.
 */
using UnityEngine;
namespace TELVILIO
{
    public static class UtilModel
    {
        public static string GetWeaponPath(GameWeaponBase weapon)
        {
            return string.Format("3D Assets/Weapon/{0}", weapon.ModelID);
        }
        public static WeaponSkin GetWeaponRef(GameWeaponBase weapon)
        {
            string path = GetWeaponPath(weapon);
            return UtilGeneral.GetPrefabAsset<WeaponSkin>(path);
        }
        public static WeaponSkin GetWeaponObject(GameWeaponBase weapon, Transform container)
        {
            string path = GetWeaponPath(weapon);
            return UtilGeneral.InstantiateObject<WeaponSkin>(path,container);
        }
    }
}
