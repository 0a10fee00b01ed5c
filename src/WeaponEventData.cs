/*
 * Reports a weapon purchase. Cost and discount go into one analytics entry under EventKey, and a
 * second entry carries the weapon ID, its durability string and a count of 1. GaDict records cost,
 * count and discount, plain and with a days_since_register prefix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class WeaponEventData : EventData
    {
        private const string SubEventDurability = "durability";
        private const string SubEventID = "weapon_id";

        public WeaponEventData(bool isBuy, string weaponID, string durability, bool isPremium, int cost, int discount)
            : base("weapon")
        {
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "item", this.ItemName },
                { "cost", cost },
                { "discount", discount }
            }));

            string key = string.Empty;
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
            {
                { SubEventID, weaponID },
                { SubEventDurability, durability },
                { weaponID, 1 }
            }));

            string extraKey = string.Empty;
            // Durability is a key part here, so the same weapon bought at different durabilities
            // is costed under separate keys.
            GaDict.Add(UtilTextFormat.Join(":", EventKey, this.ItemName, durability, weaponID), cost);
            GaDict.Add(UtilTextFormat.Join(":", key, extraKey, durability, weaponID), 1);
            GaDict.Add(UtilTextFormat.Join(":", "discount", extraKey, this.ItemName, weaponID), discount);

            extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, this.ItemName, weaponID), cost);
            // The count is written twice, once split by durability and once without it, so totals
            // per weapon need no summing across durabilities.
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, key, durability, weaponID), 1);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, key, extraKey, weaponID), 1);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "discount", extraKey, this.ItemName), discount);
        }
    }
}
