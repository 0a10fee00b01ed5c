/*
 * Finds which locked features open at a given level and reads a feature's category, both from the
 * FeatureLocked map keyed by feature key.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TELVILIO
{
    /// <summary>
    /// Pellano expansion data and the features each level unlocks.
    /// </summary>
    public class ConfPellano
    {
        public List<GamePellanoExpansionData> ExpansionData;
        public Dictionary<string, LockedFeatureData> FeatureLocked;

        /// <summary>
        /// Scans every entry and keeps the keys whose Level equals the given level exactly, not
        /// those at or below it. Keys come back in dictionary enumeration order, and the list is
        /// empty when nothing matches.
        /// </summary>
        public List<string> GetKeyByGHLevel(int level)
        {
            List<string> keyList = new List<string>();
            foreach(KeyValuePair<string,LockedFeatureData> LockData in FeatureLocked)
            {
                if (LockData.Value.Level == level)
                {
                    keyList.Add(LockData.Key);
                }
            }
            return keyList;
        }

        public string GetCategoryByKey(string key)
        {
            // A key missing from FeatureLocked throws KeyNotFoundException.
            return FeatureLocked[key].Category;
        }


        public class LockedFeatureData
        {
            public int Level;
            public string Category;
            public JObject ExtraData;
        }
    }

}
