/*
 * Turns per-weapon match statistics into per-round averages of kills, assists, round wins and
 * round losses. For every weapon played at least one round, it adds four one-parameter analytics
 * entries named Weapon_Kill, Weapon_Assist, Weapon_RoundWin and Weapon_RoundLose, with the weapon
 * ID as parameter. It also adds eight GaDict keys under weapon_match_effective, plain and with a
 * days_since_register prefix.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class WeaponMatchEventData : EventData
    {
        private const string SubEventID = "weapon_id";
        private const string SubEventNumKill = "Kill";
        private const string SubEventNumAssist = "Assist";
        private const string SubEventRoundWin = "RoundWin";
        private const string SubEventRoundLose = "RoundLose";

        public WeaponMatchEventData(Dictionary<string, DataMatchAnalytics.WeaponEffAnalyticsData> weaponEffData) : base(string.Empty)
        {
            this.EventKey = "weapon_match_effective";

            string extraKey = string.Empty;

            foreach (KeyValuePair<string, DataMatchAnalytics.WeaponEffAnalyticsData> weaponEff in weaponEffData)
            {
                // Weapons with no rounds are skipped, since dividing by zero below would give
                // infinity or NaN in float arithmetic rather than an error.
                if (weaponEff.Value.NumRoundPlayed == 0)
                {
                    continue;
                }

                // Multiplying by 1f forces float division: 7 kills over 4 rounds gives 1.75, where
                // integer division would give 1.
                float avgKill = weaponEff.Value.KillCount * 1f / weaponEff.Value.NumRoundPlayed;
                float avgAssist = weaponEff.Value.AssistCount * 1f / weaponEff.Value.NumRoundPlayed;
                float avgLose = weaponEff.Value.NumRoundLose * 1f / weaponEff.Value.NumRoundPlayed;
                float avgWin = weaponEff.Value.NumRoundWin * 1f / weaponEff.Value.NumRoundPlayed;

                // The same four event names repeat for every weapon, so analyticsDict gets one
                // entry per weapon under each name instead of one combined entry.
                string key = string.Format("Weapon_{0}", SubEventNumKill);
                string weaponID = weaponEff.Key;
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
                {
                    { weaponID, avgKill }
                }));

                key = string.Format("Weapon_{0}", SubEventNumAssist);
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
                {
                    { weaponID, avgAssist }
                }));

                key = string.Format("Weapon_{0}", SubEventRoundWin);
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
                {
                    { weaponID, avgWin }
                }));

                key = string.Format("Weapon_{0}", SubEventRoundLose);
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(key, new Dictionary<string, object>
                {
                    { weaponID, avgLose }
                }));

                // The key order is stat then weapon ID, so each stat's keys group together across
                // weapons.
                GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventNumKill, weaponID), avgKill);
                GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventNumAssist, weaponID), avgAssist);
                GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventRoundWin, weaponID), avgWin);
                GaDict.Add(UtilTextFormat.Join(":", EventKey, SubEventRoundLose, weaponID), avgLose);

                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventNumKill, weaponID), avgKill);
                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventNumAssist, weaponID), avgAssist);
                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventRoundWin, weaponID), avgWin);
                GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, SubEventRoundLose, weaponID), avgLose);
            }
        }
    }
}
