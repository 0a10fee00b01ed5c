/*
 * Reports how often each screen was opened. For every screen in screenDict it adds one analytics
 * entry and two GaDict keys holding its access count.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ScreenAccessibleEventData : EventData
    {
        private const string SubEventScreenName = "screen_name";

        public ScreenAccessibleEventData(Dictionary<string, int> screenDict) : base("screen")
        {
            this.EventKey = "screen_accessible";

            foreach (KeyValuePair<string, int> pair in screenDict)
            {
                string screenName = pair.Key;
                int accessCount = pair.Value;

                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
                {
                    { screenName, accessCount }
                }));

                // Screen names come from dictionary keys and are distinct, so each GaDict key is
                // written once; an empty dictionary adds nothing.
                GaDict.Add(UtilTextFormat.Join(":", EventKey, screenName), accessCount);

                string extraKey = string.Empty;
                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, screenName), accessCount);
            }
        }
    }
}
