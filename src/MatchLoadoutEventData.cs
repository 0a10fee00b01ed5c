/*
 * Builds the analytics payload for a match loadout. The three flags become 0 or 1 and, together
 * with the explosive count, go into one analytics entry keyed by EventKey. They also go into
 * GaDict, once under EventKey and once under a days_since_register prefix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class MatchLoadoutEventData : EventData
    {
        public MatchLoadoutEventData(bool noMainWeapon, bool defaultSecondary, bool defaultKnife, int explosiveCount) : base(string.Empty)
        {
            this.EventKey = "match_loadout_default";

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { "main", noMainWeapon ? 1 : 0 },
                { "secondary", defaultSecondary ? 1 : 0 },
                { "knife", defaultKnife ? 1 : 0 },
                { "explosive", explosiveCount }
            }));

            // Each flag is stored as the value, so summing these keys over matches counts how
            // often each case happened.
            GaDict.Add(UtilTextFormat.Join(":", EventKey, "main"), noMainWeapon ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", EventKey, "secondary"), defaultSecondary ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", EventKey, "knife"), defaultKnife ? 1 : 0);
            // The explosive count is passed as a key part with value 1, so each distinct count
            // gets its own counter; a count of 2 and a count of 3 land under different keys.
            GaDict.Add(UtilTextFormat.Join(":", EventKey, "explosive", explosiveCount), 1);

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "main"), noMainWeapon ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "secondary"), defaultSecondary ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "knife"), defaultKnife ? 1 : 0);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, "explosive", explosiveCount), 1);
        }
    }
}
