/*
 * Packs per-round skip flags into a single analytics entry and one GaDict key per round, both
 * holding 1 for a skipped round and 0 otherwise.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MatchSkipEventData : EventData
    {
        public MatchSkipEventData(List<bool> skipState) : base(string.Empty)
        {
            this.EventKey = "match_skip";

            Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
            for (int i = 0; i < skipState.Count; i++)
            {
                bool didSkip = skipState[i];
                // Round names are 1-based: index 0 becomes round_1.
                string roundNo = string.Format("round_{0}", i + 1);

                GaDict.Add(UtilTextFormat.Join(":", EventKey, roundNo), didSkip ? 1 : 0);
                analyticsParams.Add(roundNo, didSkip ? 1 : 0);
            }

            // Added once after the loop, so all rounds share one entry.
            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(this.EventKey, analyticsParams));
        }
    }
}
