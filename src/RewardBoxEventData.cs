/*
 * Reports buying a reward box with gold. The constructor replaces EventKey with gold_spend after
 * the base call. It then logs gold as cost and the box's remaining time under rewardbox_buy, both
 * to analytics and to GaDict, with and without a days_since_register prefix.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class RewardBoxEventData : EventData
    {
        private const string SubEventTimeRemaining = "time_remaining";
        private const string SubEventBoxType = "box_type";

        public RewardBoxEventData(string boxName, int gold, float timeRemaining)
            : base("rewardbox")
        {
            this.EventKey = "gold_spend";
            // Lower-casing first makes every key and parameter use one spelling, so Gold and gold
            // count together; boxName must not be null.
            boxName = boxName.ToLower();

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "item", this.ItemName },
                { "cost", gold }
            }));

            string key = "rewardbox_buy";
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
            {
                { SubEventTimeRemaining, timeRemaining },
                { SubEventBoxType, boxName },
                { boxName, 1 }
            }));

            GaDict.Add(UtilTextFormat.Join(":", EventKey, this.ItemName, boxName), gold);
            GaDict.Add(UtilTextFormat.Join(":", key, boxName), timeRemaining);

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, this.ItemName, boxName), gold);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, key, boxName), timeRemaining);
        }
    }
}
