/*
 * Reports win counts by side from two Vector2 values, allWin and selfWin, reading x as the CT
 * count and y as the tero count per the sub-event names. The four numbers go into one analytics
 * entry and into GaDict twice, under plain keys and under a days_since_register prefix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class TeamWinEventData : EventData
    {
        private const string SubEventAllWinCT = "all_ct";
        private const string SubEventAllWinTero = "all_tero";
        private const string SubEventSelfWinCT = "self_ct";
        private const string SubEventSelfWinTero = "self_tero";

        public TeamWinEventData(Vector2 allWin, Vector2 selfWin) : base(string.Empty)
        {
            this.EventKey = "ct_tero_win";

            // With allWin (12, 9) and selfWin (3, 1), the entry holds all_ct 12, all_tero 9,
            // self_ct 3 and self_tero 1; the values are floats since they come from Vector2.
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, new Dictionary<string, object>
            {
                { SubEventAllWinCT, allWin.x },
                { SubEventAllWinTero, allWin.y },
                { SubEventSelfWinCT, selfWin.x },
                { SubEventSelfWinTero, selfWin.y }
            }));

            GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventAllWinCT), allWin.x);
            GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventAllWinTero), allWin.y);
            GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventSelfWinCT), selfWin.x);
            GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventSelfWinTero), selfWin.y);

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventAllWinCT), allWin.x);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventAllWinTero), allWin.y);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventSelfWinCT), selfWin.x);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventSelfWinTero), selfWin.y);
        }
    }
}
