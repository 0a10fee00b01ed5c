/*
 * Reports a potential unlock purchase. It adds one analytics entry with item and cost under
 * EventKey, and one under ItemName plus _buy with the unlock amount. GaDict gets keys for cost and
 * count, plain and with a days_since_register prefix.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class PotentialEventData : EventData
    {
        private const string SubEventAmountUnlocked = "amount_unlocked";

        public PotentialEventData(bool isPremium, int amountPotentialUnlocked, int cost)
            : base("potential")
        {
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "item", this.ItemName },
                { "cost", cost }
            }));

            string key = this.ItemName + "_buy";
            // The amount becomes part of the ID, so unlocking 3 yields an ID ending in _3 and each
            // amount is counted under its own key.
            string id = this.ItemName + "_" + amountPotentialUnlocked;

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
            {
                { SubEventAmountUnlocked, amountPotentialUnlocked },
                { id, 1 }
            }));

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", EventKey, this.ItemName, id), cost);
            GaDict.Add(UtilTextFormat.Join(":", key, extraKey, id), 1);

            extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, this.ItemName, id), cost);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, key, extraKey, id), 1);
        }
    }
}
