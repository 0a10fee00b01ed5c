/*
 * Turns per-slot apparel counts into analytics events under EventKey "apparel_data". The
 * constructor reads four fixed slots from the input. For each item in a slot it adds one Unity
 * Analytics entry and two Game Analytics counters, one plain and one under a days_since_register
 * prefix. All work happens in the constructor, so the collections returned by the EventData
 * getters are complete once construction ends.
 */
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO {
    public class ApparelEventData : EventData {
        /// <summary>
        /// Every slot key read below must be present in apparelAnalyticsData. A missing one makes
        /// the indexer throw KeyNotFoundException before anything is recorded.
        /// </summary>
        public ApparelEventData(Dictionary<string, Dictionary<string, int>> apparelAnalyticsData) : base(string.Empty) {
            EventKey = "apparel_data";

            var head = apparelAnalyticsData["head"];
            var shirt = apparelAnalyticsData["shirt"];
            var shorts = apparelAnalyticsData["short"];
            var shoes = apparelAnalyticsData["shoes"];

            // The Unity event name is EventKey plus the slot, e.g. "apparel_data_head". Each item
            // in the slot becomes its own list entry with a one-pair dictionary, so head = {"h1":
            // 2, "h2": 5} yields two entries under that name, with values 2 and 5.
            var unityApparelKey = string.Format("{0}_{1}", EventKey, "head");
            var dayOfRegistration = string.Empty;
            foreach (var data in head) {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(unityApparelKey, new Dictionary<string, object>() { { data.Key, data.Value }}));
                var keyGa = UtilTextFormat.Join(":", EventKey, "head", data.Key);
                // GaDict.Add throws on a repeated key, so the slot and item parts of each key must
                // keep it distinct. The int count is widened to float.
                GaDict.Add(keyGa, data.Value);

                var keyDaysSinceGA = UtilTextFormat.Join(":", "days_since_register", dayOfRegistration, EventKey, "head", data.Key);
                GaDict.Add(keyDaysSinceGA, data.Value);
            }

            unityApparelKey = string.Format("{0}_{1}", EventKey, "shirt");
            foreach (var data in shirt) {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(unityApparelKey, new Dictionary<string, object>() { { data.Key, data.Value } }));
                var keyGa = UtilTextFormat.Join(":", EventKey, "shirt", data.Key);
                GaDict.Add(keyGa, data.Value);

                var keyDaysSinceGA = UtilTextFormat.Join(":", "days_since_register", dayOfRegistration, EventKey, "shirt", data.Key);
                GaDict.Add(keyDaysSinceGA, data.Value);
            }

            unityApparelKey = string.Format("{0}_{1}", EventKey, "short");
            foreach (var data in shorts) {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(unityApparelKey, new Dictionary<string, object>() { { data.Key, data.Value } }));
                var keyGa = UtilTextFormat.Join(":", EventKey, "short", data.Key);
                GaDict.Add(keyGa, data.Value);

                var keyDaysSinceGA = UtilTextFormat.Join(":", "days_since_register", dayOfRegistration, EventKey, "short", data.Key);
                GaDict.Add(keyDaysSinceGA, data.Value);
            }

            unityApparelKey = string.Format("{0}_{1}", EventKey, "shoes");
            foreach (var data in shoes) {
                analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(unityApparelKey, new Dictionary<string, object>() { { data.Key, data.Value } }));
                var keyGa = UtilTextFormat.Join(":", EventKey, "shoes", data.Key);
                GaDict.Add(keyGa, data.Value);

                var keyDaysSinceGA = UtilTextFormat.Join(":", "days_since_register", dayOfRegistration, EventKey, "shoes", data.Key);
                GaDict.Add(keyDaysSinceGA, data.Value);
            }
        }
    }
}
