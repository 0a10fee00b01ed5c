// Stands in for the game's server: its game data, read from one plain JSON file beside the
// server (gamedata.json), whose top-level keys are: "DataVersion"; "Seasons" (the first season's
// month) and "Cups" (the cup of each day); "GachaPools" (each scout machine's pool: [{ Weight,
// Player }]); "RankedPlay" (ranked and synced matches: RoundCount, Maps, the Bots to play, and
// the debug matches' DebugPlatinumBot / DebugOrdinaryBot); "LeaderboardBots" (bot teams on the
// leaderboards: [{ UserID, MMR, Fans }]); "StaticConfig" (SystemStatic), "DataContent" (the 20
// collections of SystemData), "DynamicConfig" (SystemDynamic) and "NewUser" (a new user's
// UserDetails). What depends on the date (seasons, the cup schedule) is worked out from the
// server's clock when it is sent.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class GameData
    {
        public const string FileName = "gamedata.json";

        private const int Day = 86400;

        public GameData(JObject content)
        {
            Content = content;
        }

        /// <summary>The whole file; edits to it show in the next replies.</summary>
        public JObject Content { get; private set; }

        /// <summary>Reads gamedata.json from path, or from beside the server's program.</summary>
        public static GameData Load(string path = null)
        {
            path = path ?? Path.Combine(AppContext.BaseDirectory, FileName);
            return new GameData(JObject.Parse(File.ReadAllText(path)));
        }

        /// <summary>SystemData's JSON. StaticConfig comes before DataContent: the client applies the
        /// keys in order and card data (BaseUserCards) reads SystemStatic when it is made.</summary>
        public JObject ConfigData(int now)
        {
            JObject content = (JObject)Content["DataContent"].DeepClone();
            content["LastSeason"] = Season(now, -1, false);
            content["CurrentSeason"] = Season(now, 0, true);
            return new JObject
            {
                { "DataVersion", Content["DataVersion"] },
                { "StaticConfig", Content["StaticConfig"].DeepClone() },
                { "DataContent", content },
            };
        }

        public JObject DynamicConfig()
        {
            return (JObject)Content["DynamicConfig"].DeepClone();
        }

        /// <summary>A new user's details: the file's "NewUser" under the user's ID, in the current
        /// season, with today's cup schedule.</summary>
        public JObject NewUserDetails(string userID, int now)
        {
            JObject details = (JObject)Content["NewUser"].DeepClone();
            foreach (string key in new[] { "UserCharData", "UserInventory", "UserMission", "UserPellano", "UserCup" })
            {
                details[key]["UserID"] = userID;
            }
            JObject charData = (JObject)details["UserCharData"];
            charData["UserName"] = "Player" + userID.Substring(userID.Length - 5);
            charData["TeamData"]["PIN"] = userID.Substring(userID.Length - 6).ToUpperInvariant();
            charData["SeasonReward"]["SeasonNo"] = SeasonNo(now, 0);
            details["UserCup"]["CupList"] = CupList(now);
            return details;
        }

        /// <summary>One cup a day, in the file's "Cups" order: the first is live today (server
        /// day, UTC), the next starts tomorrow, and so on.</summary>
        public JArray CupList(int now)
        {
            JArray list = new JArray();
            int dayStart = now - now % Day;
            foreach (JToken cupID in Content["Cups"])
            {
                JObject cup = (JObject)Find("GameCup", "CupID", (string)cupID);
                list.Add(new JObject
                {
                    { "Type", cup["Type"] },
                    { "CupID", cupID },
                    { "TimeStart", dayStart },
                    { "TimeEnd", dayStart + Day },
                });
                dayStart += Day;
            }
            return list;
        }

        /// <summary>The entry of a DataContent collection whose key field is id, or null.</summary>
        public JToken Find(string collection, string keyField, string id)
        {
            foreach (JToken entry in Content["DataContent"][collection])
            {
                if ((string)entry[keyField] == id)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>A season is a calendar month (UTC); season 1 is the file's "Seasons.First" month.</summary>
        private JObject Season(int now, int offset, bool withTimes)
        {
            DateTime month = Month(now, offset);
            int no = SeasonNo(now, offset);
            JObject season = new JObject
            {
                { "SeasonNo", no },
                { "SeasonInfo", new JObject { { "Month", month.Month }, { "Year", month.Year }, { "MonthIndex", no } } },
            };
            if (withTimes)
            {
                season["StartTimestamp"] = (int)new DateTimeOffset(month).ToUnixTimeSeconds();
                season["EndTimestamp"] = (int)new DateTimeOffset(month.AddMonths(1)).ToUnixTimeSeconds() - 1;
            }
            return season;
        }

        private int SeasonNo(int now, int offset)
        {
            DateTime first = DateTime.Parse((string)Content["Seasons"]["First"] + "-01T00:00:00Z").ToUniversalTime();
            DateTime month = Month(now, offset);
            return (month.Year - first.Year) * 12 + month.Month - first.Month + 1;
        }

        private static DateTime Month(int now, int offset)
        {
            DateTime date = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime;
            return new DateTime(date.Year, date.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(offset);
        }
    }
}
