/*
 * Turns gameplay milestones into GameAnalytics progression events. For each funnel code, it
 * records the last step sent in the user's persisted analytics data, so later calls send only
 * steps past it. Step funnels walk a table of allowed values up to the reported value. Direct
 * funnels accept a named event only when it is the next index. Every send goes through LogFunnel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

namespace TELVILIO
{
    public class AnalyticFunnelManager
    {
        /// <summary>
        /// Per-funnel progress and counters, taken from the persistence singleton once, at
        /// construction.
        /// </summary>
        private UserDataPersistenceSystem.AnalyticsData _userAnalytics;

        public AnalyticFunnelManager()
        {
            _userAnalytics = UserDataPersistenceSystem.GetInstance().Analytics;
        }

        public void LogFunnelProgress(string funnelCode, int value, string stepCode)
        {
            // A stored progress of -1 marks a funnel that has not been started. Positive values
            // are dropped until a 0 call starts it.
            int currentProgress = _userAnalytics.GetFunnelProgress(funnelCode);
            if (value > 0 && currentProgress == -1){
                return;
            }

            List<int> valuesToLog = new List<int>();

            if(value > 0){
                // The step list is assumed to be ascending. Values at or below the stored progress
                // are skipped, and the walk stops at the first one above value. With steps 1, 5,
                // 10, 20, stored progress 1 and value 12, it logs value_5 and value_10 and stores
                // 10. A missing stepCode key throws.
                IEnumerable<int> allowedValues = ConstAnalytics.FunnelValueStep[stepCode];
                foreach (var val in allowedValues){
                    if (val <= currentProgress){
                        continue;
                    }

                    if (val > value){
                        break;
                    }

                    valuesToLog.Add(val);
                }
            }
            else if(value == 0){
                // Zero is logged as value_0 and stored as progress, whatever was stored before.
                // Negative values log nothing and store nothing.
                valuesToLog.Add(value);
            }

            foreach (var log in valuesToLog){
                string eventName = string.Format("value_{0}", log);
                LogFunnel(funnelCode, eventName);
            }

            if(valuesToLog.Count > 0){
                // Progress becomes the largest step sent. If no step qualified, it stays
                // unchanged.
                currentProgress = valuesToLog.Last();
                _userAnalytics.SetFunnelProgress(funnelCode, currentProgress);
            }
        }

        public void LogFunnelProgress(string funnelCode, int value)
        {
            // The funnel code doubles as the key into the step table.
            LogFunnelProgress(funnelCode, value, funnelCode);
        }

        public void LogFunnelProgressSplit(string baseFunnelCode, int subFunnelCode, int value)
        {
            // The base code is a format template: "funnel_mission_{0}" with 3 gives
            // funnel_mission_3. That code's progress is stored separately, while its steps still
            // come from the template's entry.
            string funnelCode = string.Format(baseFunnelCode, subFunnelCode);
            LogFunnelProgress(funnelCode, value, baseFunnelCode);
        }

        public void LogFunnelProgressCounter(string funnelCode, int counterInc)
        {
            // Whatever AddFunnelCounter returns, not counterInc itself, is passed on as the
            // progress value.
            int value = _userAnalytics.AddFunnelCounter(funnelCode, counterInc);
            LogFunnelProgress(funnelCode, value);
        }
        
        public void LogFunnelDirect(string funnelCode, string funnelEvent)
        {
            int currentProgress = _userAnalytics.GetFunnelProgress(funnelCode);
            int nextProgress = currentProgress + 1;

            Dictionary<string, int> directEvents = ConstAnalytics.FunnelDirectMap[funnelCode];
            int eventIndex = directEvents[funnelEvent];

            // Only the event one past the stored index is sent. At progress 2, index 3 is logged
            // and stored, while index 4 or an index already passed is ignored. A missing funnel or
            // event key throws.
            if (eventIndex == nextProgress){
                LogFunnel(funnelCode, funnelEvent);
                currentProgress = eventIndex;
                _userAnalytics.SetFunnelProgress(funnelCode, currentProgress);
            }
        }

        private void LogFunnel(string funnelCode, string funnelEvent)
        {
            // Reports the step as a Complete progression, with the funnel code as the first level
            // and the event name as the second.
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete,funnelCode,funnelEvent);
            Debug.LogWarningFormat("[Funnel Sent] {0} - {1}",funnelCode,funnelEvent);
        }
    }
}
