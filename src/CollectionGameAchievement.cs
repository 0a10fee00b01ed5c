/*
 * Keeps achievement records both in the base collection and in a two-level lookup, grouped first
 * by Type and then by DataID. Each loading path, the JSON sync and the list add, first lets the
 * base class store the records, then walks them and files each one under its type group, creating
 * the group the first time that type appears.
 */
namespace TELVILIO
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Newtonsoft.Json.Linq;

    public class CollectionGameAchievement : BaseCollectionSystem<CollectionGameAchievement, GameAchievementData>
    {
        /// <summary>
        /// The outer key is the record's Type and the inner key its DataID. Only the two overrides
        /// below fill it, and neither clears it.
        /// </summary>
        public Dictionary<string, Dictionary<string, GameAchievementData>> AchievementGroup { get; private set; }

        public CollectionGameAchievement()
        {
            AchievementGroup = new Dictionary<string, Dictionary<string, GameAchievementData>>();
        }

        public override void SyncListWithJson(JToken jsondata)
        {
            // The base sync runs first so that DataList already holds the synced records. The loop
            // then groups all of DataList as it stands afterwards, not only the newly synced
            // items.
            base.SyncListWithJson(jsondata);
            foreach (var data in DataList)
            {
                var achType = data.Type;
                if (!AchievementGroup.ContainsKey(achType))
                {
                    AchievementGroup[achType] = new Dictionary<string, GameAchievementData>();
                }
                // Dictionary.Add throws ArgumentException when this DataID is already in its type
                // group. That happens when two records share both type and id, or when a record is
                // grouped a second time.
                AchievementGroup[achType].Add(data.DataID, data);
            }
        }

        public override void AddDataList<T>(IEnumerable<T> baseData)
        {
            base.AddDataList(baseData);

            foreach (T d in baseData)
            {
                // The as-cast gives null for an item that is not GameAchievementData, and reading
                // Type on null throws NullReferenceException.
                var data = d as GameAchievementData;
                var achType = data.Type;
                if (!AchievementGroup.ContainsKey(achType))
                {
                    AchievementGroup[achType] = new Dictionary<string, GameAchievementData>();
                }
                AchievementGroup[achType].Add(data.DataID, data);
            }
        }
    }
}
