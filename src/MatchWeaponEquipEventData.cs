/*
 * Reports a weapon equipped in a match by looking up its weapon type in CollectionWeapons, then
 * recording ID, category and type in one analytics entry and two GaDict keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class MatchWeaponEquipEventData : EventData
    {
        public MatchWeaponEquipEventData(string category, string weaponID) : base(string.Empty)
        {
            CollectionWeapons weapons = CollectionWeapons.GetInstance();
            int weaponType = weapons.GetData(weaponID).WeaponType;
            int analyticsWeaponType = weaponType;

            if (analyticsWeaponType == 7)
            {
                // Explosives are split by explosive type for analytics.
                int explosiveType = weapons.GetWeaponExplosive(weaponID).ExplosiveType;
                // A weapon type of 7 with explosive type 3 gives 703, so each explosive type gets
                // its own code while 7 stays visible in the hundreds.
                analyticsWeaponType = analyticsWeaponType * 100 + explosiveType;
            }

            this.EventKey = "match_weapon_equip";

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "id", weaponID },
                { "category", category },
                { "weapon_type", analyticsWeaponType }
            }));

            GaDict.Add(UtilTextFormat.Join(":", EventKey, category, analyticsWeaponType, weaponID), 1);

            string extraKey = string.Empty;
            // This key uses the name of the raw weaponType and no category, not the combined code
            // used above.
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, ConstWeapon.WeaponTypeName(weaponType), weaponID), 1);
        }
    }
}
