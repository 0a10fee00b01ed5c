/*
 * Turns the skins equipped in a match into one analytics entry per skin and a GaDict counter per
 * skin ID, under a plain key and a days_since_register key.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MatchSkinEventData : EventData
    {
        public MatchSkinEventData(List<string> equippedSkinIDs) : base(string.Empty)
        {
            this.EventKey = "match_skin";
            string extraKey = string.Empty;

            foreach (string skinID in equippedSkinIDs)
            {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
                {
                    { "id", skinID }
                }));

                string key = UtilTextFormat.Join(":", this.EventKey, skinID);
                // A repeated ID increments the existing counter instead of adding a second key, so
                // a skin listed twice ends at 2.
                if (GaDict.ContainsKey(key)) GaDict[key]++; else GaDict.Add(key, 1);

                key = UtilTextFormat.Join(":", "days_since_register", extraKey, this.EventKey, skinID);
                if (GaDict.ContainsKey(key)) GaDict[key]++; else GaDict.Add(key, 1);
            }
        }
    }
}
