/*
 * Loads the downloaded game data through two write-only properties, so assigning them is what
 * triggers loading. Setting DataContent passes each named JSON section to the SyncListWithJson
 * method of its collection singleton, then reads the last and current season. Setting StaticConfig
 * forwards the config JSON to SystemStatic.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TELVILIO
{
    public class SystemData : BaseInstanceSystem<SystemData>
    {
        #region Properties

        /// <summary>
        /// A season number plus the month data that season belongs to.
        /// </summary>
        public class BaseSeason
        {
            public int SeasonNo;
            public SeasonMonthData SeasonInfo;
        }

        public class SeasonMonthData
        {
            public int Month;
            public int Year;
            public int MonthIndex;
        }

        /// <summary>
        /// Adds start and end timestamps, stored as int, to the season fields.
        /// </summary>
        public class BaseExtendSeason : BaseSeason
        {
            public int StartTimestamp;
            public int EndTimestamp;
        }
        public int DataVersion;

        public BaseSeason LastSeason;
        public BaseExtendSeason CurrentSeason;
        #endregion

        #region Property Handlers
        /// <summary>
        /// Every key read here must be present: the dictionary indexer throws KeyNotFoundException
        /// on a missing section. The collections synced before that key keep their new data, and
        /// the ones after it keep their old data.
        /// </summary>
        public Dictionary<string, JToken> DataContent
        {
            set
            {
                // sync each collection data
                CollectionFurnitures.GetInstance().SyncListWithJson(value["GameFurnitures"]);
                CollectionMatchCostumes.GetInstance().SyncListWithJson(value["GameMatchCostumes"]);
                CollectionPellanoCostumes.GetInstance().SyncListWithJson(value["GamePellanoCostumes"]);
                // CollectionWeapons overrides SyncListWithJson so that WeaponType decides between
                // the explosive and general weapon classes.
                CollectionWeapons.GetInstance().SyncListWithJson(value["GameWeapons"]);
                CollectionCards.GetInstance().SyncListWithJson(value["GameCards"]);
                CollectionIAPSystem.GetInstance().SyncListWithJson(value["GameIAPProduct"]);
                CollectionItemShop.GetInstance().SyncListWithJson(value["GameItemShop"]);
                // SystemDynamic.CheckMissionEventAvailability appends event entries to this
                // collection and the three mission collections that follow, on top of the data
                // loaded here.
                CollectionMissionWorld.GetInstance().SyncListWithJson(value["GameMissionWorld"]);
                CollectionMissionStage.GetInstance().SyncListWithJson(value["GameMissionStage"]);
                CollectionMissionTeam.GetInstance().SyncListWithJson(value["GameMissionTeam"]);
                CollectionMissionPlayer.GetInstance().SyncListWithJson(value["GameMissionPlayer"]);
                CollectionTrait.GetInstance().SyncListWithJson(value["GameTrait"]);
                CollectionGameChest.GetInstance().SyncListWithJson(value["GameChest"]);
                CollectionGameAchievement.GetInstance().SyncListWithJson(value["GameAchievement"]);
                CollectionCup.GetInstance().SyncListWithJson(value["GameCup"]);
                CollectionDeals.GetInstance().SyncListWithJson(value["GameDeals"]);
                CollectionPrice.GetInstance().SyncListWithJson(value["GamePrice"]);
                CollectionBundle.GetInstance().SyncListWithJson(value["GameBundle"]);
                CollectionExchange.GetInstance().SyncListWithJson(value["GameExchange"]);
                CollectionPellanoRooms.GetInstance().SyncListWithJson(value["GamePellanoRoom"]);

                // sync season data
                LastSeason = value["LastSeason"].ToObject<BaseSeason>();
                // ToObject maps the JSON fields onto the season types by name, including the
                // nested SeasonInfo.
                CurrentSeason = value["CurrentSeason"].ToObject<BaseExtendSeason>();
            }
        }

        /// <summary>
        /// Hands the JSON to SystemStatic.SyncDataWithJson.
        /// </summary>
        public JToken StaticConfig
        {
            set { SystemStatic.SyncDataWithJson(value); }
        }
        #endregion
    }
}
