/*
 * Reports mission ticket use and refills as two analytics entries, mission_ticket_used and
 * mission_ticket_refill. The same values are also written to GaDict under plain and
 * days_since_register keys. The constructor sets no EventKey and passes these literal event names
 * directly.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MissionTicketEventData : EventData
    {
        private const string SubEventKeyPlayMission = "DAU_play_mission";
        private const string SubEventKeyRefillCount = "refill_count";
        private const string SubEventKeyDAURefill = "DAU_ticket_refill";
        private const string SubEventKeyFirstTimeRefill = "first_time_refill";

        public MissionTicketEventData(bool isPlayMission, int ticketUsed, bool isFirstTimeRefill, int refillCount)
            : base(string.Empty)
        {
            int playMission = isPlayMission ? 1 : 0;
            // The ticket count becomes part of the parameter name, with value 1. So 0 or 1 ticket
            // gives 0_ticket_used or 1_ticket_used, and 3 tickets give 3_tickets_used. Any count
            // of 1 or less, negatives included, takes the singular form.
            string ticketUseSubKey = ticketUsed <= 1 ? string.Format("{0}_ticket_used", ticketUsed) : string.Format("{0}_tickets_used", ticketUsed);
            // A 0/1 flag that is 1 whenever refillCount is above 0, kept beside refillCount, which
            // carries the number itself; refillCount 4 gives 1 here and 4 there.
            int refillDAU = refillCount > 0 ? 1 : 0;
            int firstTimeRefill = isFirstTimeRefill ? 1 : 0;

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>("mission_ticket_used", new Dictionary<string, object>
            {
                { SubEventKeyPlayMission, playMission },
                { ticketUseSubKey, 1 }
            }));

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>("mission_ticket_refill", new Dictionary<string, object>
            {
                { SubEventKeyRefillCount, refillCount },
                { SubEventKeyDAURefill, refillDAU },
                { SubEventKeyFirstTimeRefill, firstTimeRefill }
            }));

            GaDict.Add(UtilTextFormat.Join(":", "mission_ticket_used", SubEventKeyPlayMission), playMission);
            // Each distinct ticket count makes its own key, so this counts events per count value.
            GaDict.Add(UtilTextFormat.Join(":", "mission_ticket_used", ticketUseSubKey), 1);
            GaDict.Add(UtilTextFormat.Join(":", "mission_ticket_refill", SubEventKeyRefillCount), refillCount);
            GaDict.Add(UtilTextFormat.Join(":", "mission_ticket_refill", SubEventKeyDAURefill), refillDAU);
            GaDict.Add(UtilTextFormat.Join(":", "mission_ticket_refill", SubEventKeyFirstTimeRefill), firstTimeRefill);

            string extraKey = string.Empty;
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "mission_ticket_used", SubEventKeyPlayMission), playMission);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "mission_ticket_used", ticketUseSubKey), 1);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "mission_ticket_refill", SubEventKeyRefillCount), refillCount);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "mission_ticket_refill", SubEventKeyDAURefill), refillDAU);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, "mission_ticket_refill", SubEventKeyFirstTimeRefill), firstTimeRefill);
        }
    }
}
