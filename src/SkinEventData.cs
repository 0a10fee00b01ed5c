/*
 * Reports a skin or apparel purchase, with isMatch choosing between them through the base call.
 * Cost and discount go into one analytics entry, and a per-unit entry repeats amount times. GaDict
 * gets cost, amount and discount keys, plain and with a days_since_register prefix.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class SkinEventData : EventData
    {
        private const string SubEventAmount = "amount";

        public SkinEventData(bool isBuy, bool isMatch, string skinID, int amount, bool isPremium, int cost, int discount)
            : base(isMatch ? "skin" : "apparel")
        {
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "item", this.ItemName },
                { "cost", cost },
                { "discount", discount }
            }));

            string key = string.Empty;
            string subKey = this.ItemName + "_id";
            // One entry per unit bought, so amount 3 adds three identical entries and amount 0 or
            // less adds none, while GaDict below still records the amount itself.
            for (int i = 0; i < amount; i++)
            {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
                {
                    { subKey, skinID },
                    { skinID, 1 }
                }));
            }

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", EventKey, this.ItemName, skinID), cost);
            GaDict.Add(UtilTextFormat.Join(":", key, extraKey, skinID), amount);
            // Discount is keyed by item and skin, separately from the cost key.
            GaDict.Add(UtilTextFormat.Join(":", "discount", extraKey, this.ItemName, skinID), discount);

            extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, this.ItemName, skinID), cost);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, key, extraKey, skinID), amount);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "discount", extraKey, this.ItemName), discount);
        }
    }
}
