// Stands in for the game's server: the match actions. mission.create / rankedplay.create /
// match.createcupbot and the debug.*match actions make a MatchData (RoundCount + 1 random seeds,
// the user's lineup as Home and a bot team of the game data as Away) and keep it open (and the
// match socket server has one made for two users, CreateSyncMatchData); the
// finalize actions take an open match once (MatchID + UpdateKey), record the reported score and
// KDA and give what the data says (match exp, GCash, MMR, ranked chest bars, session chest bars,
// stage and cup rewards); rankedplay.completesync / match.completecupsync do the same from the
// EndMatch the match socket server recorded. competition.joincup / rejoincup enter a live cup.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using TELVILIO;
using GameServer.Sockets;

namespace GameServer
{
    public static class MatchActions
    {
        public const string Mission = "Mission";
        public const string Ranked = "Ranked";
        public const string Cup = "Cup";

        private static readonly string[] ClearStates = { "Clear", "Bronze", "Silver", "Gold" };
        private static readonly ConditionalWeakTable<Server, Book> Books = new ConditionalWeakTable<Server, Book>();

        /// <summary>The matches a server has handed out, by MatchID.</summary>
        private class Book
        {
            public readonly Dictionary<string, OpenMatch> Open = new Dictionary<string, OpenMatch>();
            public readonly Dictionary<string, OpenMatch> Played = new Dictionary<string, OpenMatch>();
            public SyncRooms Rooms;
        }

        private class OpenMatch
        {
            public string UserID;
            public string Kind;
            public string StageOrCupID;
            public JObject MatchData;
        }

        public static void Register(Server server)
        {
            server.Actions["mission.create"] = MissionCreate;
            server.Actions["mission.finalize"] = MiscActions.EndsSection(TutorialManager.MissionSection, Economy.Atomic(MissionFinalize));
            server.Actions["rankedplay.create"] = RankedCreate;
            server.Actions["rankedplay.finalize"] = MiscActions.EndsSection(TutorialManager.RankedMatchSection, Economy.Atomic(c => FinalizeBot(c, Ranked)));
            server.Actions["rankedplay.completesync"] = Economy.Atomic(c => CompleteSync(c, Ranked));
            server.Actions["rankedplay.load"] = RankedLoad;
            server.Actions["competition.joincup"] = Economy.Atomic(JoinCup);
            server.Actions["competition.rejoincup"] = Economy.Atomic(RejoinCup);
            server.Actions["match.createcupbot"] = CupCreate;
            server.Actions["match.finalizecupbot"] = Economy.Atomic(c => FinalizeBot(c, Cup));
            server.Actions["match.completecupsync"] = Economy.Atomic(c => CompleteSync(c, Cup));
            server.Actions["debug.debugmatch"] = DebugMatch;
            server.Actions["debug.platinummatch"] = c => DebugRanked(c, "DebugPlatinumBot", false);
            server.Actions["debug.ordinarymatch"] = c => DebugRanked(c, "DebugOrdinaryBot", false);
            server.Actions["debug.platinummatchknife"] = c => DebugRanked(c, "DebugPlatinumBot", true);
            server.Actions["debug.ordinarymatchknife"] = c => DebugRanked(c, "DebugOrdinaryBot", true);
        }

        /// <summary>Where the completesync actions find the EndMatch each player sent to the match
        /// socket server (set by whoever runs the socket servers beside this server).</summary>
        public static void UseSyncRooms(Server server, SyncRooms rooms)
        {
            Books.GetOrCreateValue(server).Rooms = rooms;
        }

        #region Match data
        /// <summary>A ranked MatchData: home's lineup against away's, or against a bot team of the
        /// game data ("RankedPlay.Bots") when away is null; map and rounds from "RankedPlay", but the
        /// tutorial's ranked match is one round (the client starts no round after its first two
        /// while the user is in that section: TutorialManager.HandleMatchScreen).</summary>
        public static JObject CreateMatchData(Server server, User home, User away, string type)
        {
            JObject ranked = (JObject)server.Data.Content["RankedPlay"];
            JArray maps = (JArray)ranked["Maps"];
            int mmr = (int)home.Details["UserCharData"]["MMRData"]["Value"];
            JObject awaySide = away != null ? UserSide(server, away) : BotSide(server, (string)Pick((JArray)ranked["Bots"]), mmr, false);
            int first = Economy.Random(2);
            int rounds = MiscActions.InSection(home, TutorialManager.RankedMatchSection) ? 1 : (int)ranked["RoundCount"];
            return Build(UserSide(server, home), awaySide, (string)Pick(maps), rounds, first, Economy.Random(2), type);
        }

        /// <summary>A cup MatchData: the cup's map and round count.</summary>
        public static JObject CreateCupMatchData(Server server, User home, User away, string type, string cupID)
        {
            JToken cup = server.Data.Find("GameCup", "CupID", cupID);
            int mmr = (int)home.Details["UserCharData"]["MMRData"]["Value"];
            JObject awaySide = away != null ? UserSide(server, away) : BotSide(server, (string)Pick((JArray)server.Data.Content["RankedPlay"]["Bots"]), mmr, false);
            return Build(UserSide(server, home), awaySide, (string)cup["Map"], (int)cup["RoundCount"], Economy.Random(2), Economy.Random(2), type);
        }

        /// <summary>The MatchData of a room matchmaking made (MatchServer's matchData): Players[0]'s
        /// lineup as Home, Players[1]'s as Away, the cup's when the room has a CupID; null (the room
        /// fails) when either is no user here or the cup is unknown. It runs on a match socket
        /// thread, so under the server's lock. The client tells match kinds apart only by the bot
        /// types' names (MatchRoomManager.WatchMatch), so a synced match carries them too.</summary>
        public static JObject CreateSyncMatchData(Server server, SyncRoom room)
        {
            lock (server.Lock)
            {
                User home, away;
                bool cup = !string.IsNullOrEmpty(room.CupID);
                if (!server.Users.TryGetValue(room.Players[0].UserID, out home) || !server.Users.TryGetValue(room.Players[1].UserID, out away)
                    || (cup && server.Data.Find("GameCup", "CupID", room.CupID) == null))
                {
                    return null;
                }
                return cup ? CreateCupMatchData(server, home, away, "CUPBOT", room.CupID) : CreateMatchData(server, home, away, "RANKBOT");
            }
        }

        private static JObject Build(JObject home, JObject away, string map, int rounds, int firstSide, int lastSide, string type)
        {
            JArray seeds = new JArray();
            for (int i = 0; i <= rounds; i++)
            {
                seeds.Add(Economy.Random(int.MaxValue));
            }
            return new JObject
            {
                { "MatchID", "mat" + Guid.NewGuid().ToString("N").Substring(0, 20) },
                { "Map", map },
                { "RandomSeeds", seeds },
                { "FirstSide", firstSide },
                { "LastSide", lastSide },
                { "RoundCount", rounds },
                { "CreatedTimestamp", Server.Now() },
                { "UpdateKey", Guid.NewGuid().ToString("N") },
                { "Type", type },
                { "UserData", new JObject { { "Home", home }, { "Away", away } } },
            };
        }

        /// <summary>MatchUserData of a user: team, the five seated players with their weapons'
        /// IDs, the cards of the lineup and the placed furniture.</summary>
        private static JObject UserSide(Server server, User user)
        {
            JObject charData = (JObject)user.Details["UserCharData"];
            JObject inventory = (JObject)user.Details["UserInventory"];
            JObject team = (JObject)charData["TeamData"];
            JArray players = new JArray();
            foreach (JToken seat in team["SeatLineup"])
            {
                JObject player = Economy.FindPlayer(user, (string)seat["PlayerID"]);
                if (player == null)
                {
                    continue;
                }
                JArray weapons = new JArray();
                foreach (JToken gid in seat["Weapon"])
                {
                    JToken owned = inventory["WeaponList"][(string)gid];
                    if (owned != null)
                    {
                        weapons.Add(owned["WeaponID"]);
                    }
                    else
                    {
                        weapons.Add(server.Data.Find("GameWeapons", "WeaponID", (string)gid) != null ? (string)gid : string.Empty);
                    }
                }
                JObject shown = (JObject)player.DeepClone();
                shown.Remove("Potential");
                shown.Remove("PendingExp");
                players.Add(new JObject { { "Player", shown }, { "Weapon", weapons } });
            }
            JObject cards = new JObject();
            foreach (string side in new[] { "CT", "TR" })
            {
                JArray list = new JArray();
                foreach (JToken cardID in team["CardLineup"]["CardList"][side])
                {
                    JToken card = inventory["CardList"][(string)cardID];
                    if (card != null)
                    {
                        list.Add(card.DeepClone());
                    }
                }
                cards[side] = list;
            }
            JArray furniture = new JArray();
            foreach (JProperty item in ((JObject)user.Details["UserPellano"]["FurnitureList"]).Properties())
            {
                if ((bool)item.Value["IsPlaced"])
                {
                    furniture.Add(item.Value["FurnitureID"]);
                }
            }
            return new JObject
            {
                { "CharData", CharData(charData) },
                { "SetPlayer", players },
                { "SetCard", cards },
                { "FurnitureList", furniture },
            };
        }

        private static JObject CharData(JObject charData)
        {
            JObject team = (JObject)charData["TeamData"];
            return new JObject
            {
                { "UserID", charData["UserID"] },
                { "UserName", charData["UserName"] },
                { "Nationality", charData["Nationality"] },
                { "MMRData", charData["MMRData"].DeepClone() },
                { "Synergy", charData["Synergy"] },
                { "TeamData", new JObject { { "Name", team["Name"] }, { "Logo", team["Logo"] }, { "PIN", team["PIN"] }, { "Win", team["Win"] }, { "TotalPlay", team["TotalPlay"] } } },
            };
        }

        /// <summary>MatchUserData of a bot team (GameMissionTeam) at the given MMR; knifeOnly
        /// leaves every player the default knife alone.</summary>
        private static JObject BotSide(Server server, string botID, int mmr, bool knifeOnly)
        {
            JToken bot = server.Data.Find("GameMissionTeam", "UserID", botID);
            JToken teamData = bot["TeamData"];
            string knife = (string)server.Data.Content["StaticConfig"]["General"]["DefaultKnife"];
            JArray players = new JArray();
            string nationality = string.Empty;
            foreach (JToken seat in teamData["BotSeat"])
            {
                JObject player = BotPlayer(server, (string)seat["PlayerID"]);
                if (nationality.Length == 0)
                {
                    nationality = (string)player["Nationality"];
                }
                JToken weapons = knifeOnly ? new JArray(string.Empty, string.Empty, knife, string.Empty, string.Empty) : seat["Weapon"].DeepClone();
                players.Add(new JObject { { "Player", player }, { "Weapon", weapons } });
            }
            JObject charData = new JObject
            {
                { "UserID", botID },
                { "UserName", teamData["Name"] },
                { "Nationality", nationality },
                { "MMRData", new JObject { { "Value", mmr }, { "HighestValue", mmr }, { "Level", RankLevel(server, mmr) } } },
                { "Synergy", 0 },
                { "TeamData", new JObject { { "Name", teamData["Name"] }, { "Logo", teamData["Logo"] }, { "PIN", string.Empty }, { "Win", 0 }, { "TotalPlay", 0 } } },
            };
            return new JObject
            {
                { "CharData", charData },
                { "SetPlayer", players },
                { "SetCard", teamData["BotCard"].DeepClone() },
                { "FurnitureList", new JArray() },
            };
        }

        /// <summary>A GameMissionPlayer as OtherUserPlayerData (level 1, fresh stats).</summary>
        public static JObject BotPlayer(Server server, string playerID)
        {
            JObject player = (JObject)server.Data.Find("GameMissionPlayer", "PlayerID", playerID).DeepClone();
            player.Remove("PlayerMessage");
            player["Level"] = 1;
            player["Exp"] = 0;
            player["Stamina"] = server.Data.Content["StaticConfig"]["General"]["MaxStamina"];
            player["MatchStats"] = new JObject { { "Kill", 0 }, { "Death", 0 }, { "Assist", 0 } };
            player["BaseAttr"] = player["CurrentAttr"].DeepClone();
            return player;
        }

        private static OpenMatch Open(ActionContext context, string kind, string stageOrCupID, JObject matchData)
        {
            OpenMatch match = new OpenMatch { UserID = context.User.UserID, Kind = kind, StageOrCupID = stageOrCupID, MatchData = matchData };
            Books.GetOrCreateValue(context.Server).Open[(string)matchData["MatchID"]] = match;
            return match;
        }
        #endregion

        #region Create
        private static JToken MissionCreate(ActionContext context)
        {
            string stageID = (string)context.ActData["StageID"];
            JToken stage = context.Server.Data.Find("GameMissionStage", "StageID", stageID);
            if (stage == null || !StageOpen(context, stage))
            {
                throw Economy.Refuse("stage not open");
            }
            string botID = (string)stage["OpponentID"];
            JToken bot = context.Server.Data.Find("GameMissionTeam", "UserID", botID);
            int mmr = (int)context.User.Details["UserCharData"]["MMRData"]["Value"];
            JObject matchData = Build(UserSide(context.Server, context.User), BotSide(context.Server, botID, mmr, false), (string)stage["Map"],
                (int)stage["RoundCount"], Side((string)bot["FirstSide"]), Side((string)bot["LastSide"]), "MISSION");
            Open(context, Mission, stageID, matchData);
            return new JObject { { "MatchData", matchData } };
        }

        /// <summary>A stage is open up to the world's LastStageID (the first stage when none).</summary>
        private static bool StageOpen(ActionContext context, JToken stage)
        {
            JToken world = context.Server.Data.Find("GameMissionWorld", "WorldID", (string)stage["WorldID"]);
            List<string> stages = world["StageList"].ToObject<List<string>>();
            JToken worldData = context.User.Details["UserMission"]["WorldCompletion"][(string)stage["WorldID"]];
            string last = worldData == null ? null : (string)worldData["LastStageID"];
            int lastIdx = string.IsNullOrEmpty(last) ? 0 : stages.IndexOf(last);
            return stages.IndexOf((string)stage["StageID"]) <= lastIdx;
        }

        private static int Side(string side)
        {
            return side == "CT" ? 1 : 0;
        }

        private static JToken RankedCreate(ActionContext context)
        {
            JObject matchData = CreateMatchData(context.Server, context.User, null, "RANKBOT");
            Open(context, Ranked, null, matchData);
            return new JObject { { "MatchData", matchData } };
        }

        private static JToken CupCreate(ActionContext context)
        {
            string cupID = (string)context.ActData["CupID"];
            JToken progress = context.User.Details["UserCup"]["CupProgress"][cupID ?? string.Empty];
            if (progress == null || !(bool)progress["IsAlive"] || !CupLive(context.User, cupID))
            {
                throw Economy.Refuse("cup not entered");
            }
            JObject matchData = CreateCupMatchData(context.Server, context.User, null, "CUPBOT", cupID);
            Open(context, Cup, cupID, matchData);
            return new JObject { { "MatchData", matchData } };
        }

        private static JToken DebugRanked(ActionContext context, string botKey, bool knifeOnly)
        {
            JObject ranked = (JObject)context.Server.Data.Content["RankedPlay"];
            int mmr = (int)context.User.Details["UserCharData"]["MMRData"]["Value"];
            JObject home = UserSide(context.Server, context.User);
            JObject away = BotSide(context.Server, (string)ranked[botKey], mmr, knifeOnly);
            if (knifeOnly)
            {
                string knife = (string)context.Server.Data.Content["StaticConfig"]["General"]["DefaultKnife"];
                foreach (JToken player in home["SetPlayer"])
                {
                    player["Weapon"] = new JArray(string.Empty, string.Empty, knife, string.Empty, string.Empty);
                }
            }
            // PopupDebug changes to the "DeDust" map whatever the data says.
            JObject matchData = Build(home, away, "DeDust", (int)ranked["RoundCount"], Economy.Random(2), Economy.Random(2), "RANKBOT");
            Open(context, Ranked, null, matchData);
            return new JObject { { "MatchData", matchData } };
        }

        /// <summary>A finished match to show: each round goes to home on an even seed, until one
        /// side has more than half the rounds; the round's winner at seat (seed % 5) gets the kill
        /// on the loser at the same seat.</summary>
        private static JToken DebugMatch(ActionContext context)
        {
            JObject matchData = CreateMatchData(context.Server, context.User, null, "RANKBOT");
            int rounds = (int)matchData["RoundCount"];
            string[] homeIDs = matchData["UserData"]["Home"]["SetPlayer"].Select(p => (string)p["Player"]["PlayerID"]).ToArray();
            string[] awayIDs = matchData["UserData"]["Away"]["SetPlayer"].Select(p => (string)p["Player"]["PlayerID"]).ToArray();
            Dictionary<string, int[]> homeKDA = homeIDs.ToDictionary(id => id, id => new int[3]);
            Dictionary<string, int[]> awayKDA = awayIDs.ToDictionary(id => id, id => new int[3]);
            int[] score = new int[2];
            for (int round = 0; round < rounds && score[0] * 2 <= rounds && score[1] * 2 <= rounds; round++)
            {
                int seed = (int)matchData["RandomSeeds"][round + 1];
                bool homeWins = seed % 2 == 0;
                int seat = seed % 5;
                score[homeWins ? 0 : 1]++;
                (homeWins ? homeKDA[homeIDs[seat]] : awayKDA[awayIDs[seat]])[0]++;
                (homeWins ? awayKDA[awayIDs[seat]] : homeKDA[homeIDs[seat]])[1]++;
            }
            return new JObject
            {
                { "MatchData", matchData },
                { "Win", score[0] > score[1] },
                { "TeamScore", score[0] },
                { "OppScore", score[1] },
                { "TeamKDA", new JArray(homeKDA.Values.Sum(k => k[0]), homeKDA.Values.Sum(k => k[1]), 0) },
                { "OppKDA", new JArray(awayKDA.Values.Sum(k => k[0]), awayKDA.Values.Sum(k => k[1]), 0) },
                { "KDAStats", JObject.FromObject(homeKDA) },
                { "OppKDAStats", JObject.FromObject(awayKDA) },
            };
        }

        /// <summary>A played (or open) match the user took part in; "#3002" in RetData when none.</summary>
        private static JToken RankedLoad(ActionContext context)
        {
            Book book = Books.GetOrCreateValue(context.Server);
            string matchID = (string)context.ActData["MatchID"] ?? string.Empty;
            OpenMatch match;
            if (!book.Played.TryGetValue(matchID, out match) && !book.Open.TryGetValue(matchID, out match))
            {
                return new JObject { { "Error", "#3002" } };
            }
            JToken users = match.MatchData["UserData"];
            if ((string)users["Home"]["CharData"]["UserID"] != context.User.UserID && (string)users["Away"]["CharData"]["UserID"] != context.User.UserID)
            {
                return new JObject { { "Error", "#3002" } };
            }
            return new JObject { { "Error", Server.ErrorNone }, { "MatchData", match.MatchData } };
        }
        #endregion

        #region Cups
        private static bool CupLive(User user, string cupID)
        {
            int now = Server.Now();
            foreach (JToken cup in user.Details["UserCup"]["CupList"])
            {
                if ((string)cup["CupID"] == cupID && (int)cup["TimeStart"] <= now && now < (int)cup["TimeEnd"])
                {
                    return true;
                }
            }
            return false;
        }

        private static JToken JoinCup(ActionContext context)
        {
            string cupID = (string)context.ActData["CupID"];
            JObject progress = (JObject)context.User.Details["UserCup"]["CupProgress"];
            if (cupID == null || progress[cupID] != null || !CupLive(context.User, cupID))
            {
                throw Economy.Refuse("cup already joined or not live");
            }
            progress[cupID] = new JObject { { "CupID", cupID }, { "IsAlive", true }, { "MatchWin", 0 }, { "EntryCount", 1 } };
            return new JObject();
        }

        /// <summary>A new run of a joined cup for ConfCup.RejoinCost[EntryCount] (the last cost
        /// past the end) Gems.</summary>
        private static JToken RejoinCup(ActionContext context)
        {
            string cupID = (string)context.ActData["CupID"];
            JToken progress = context.User.Details["UserCup"]["CupProgress"][cupID ?? string.Empty];
            if (progress == null || !CupLive(context.User, cupID))
            {
                throw Economy.Refuse("cup not joined or not live");
            }
            JArray costs = (JArray)context.Server.Data.Content["StaticConfig"]["Cup"]["RejoinCost"];
            int cost = (int)costs[Math.Min((int)progress["EntryCount"], costs.Count - 1)];
            JObject charData = (JObject)context.User.Details["UserCharData"];
            if ((int)charData["Gems"] < cost)
            {
                throw Economy.Refuse("not enough Gems");
            }
            charData["Gems"] = (int)charData["Gems"] - cost;
            progress["IsAlive"] = true;
            progress["MatchWin"] = 0;
            progress["EntryCount"] = (int)progress["EntryCount"] + 1;
            return new JObject();
        }
        #endregion

        #region Finalize
        private static JToken MissionFinalize(ActionContext context)
        {
            List<string> clearState = (context.ActData["ClearState"] ?? new JArray()).ToObject<List<string>>();
            if (clearState.Any(s => !ClearStates.Contains(s)))
            {
                throw Economy.Refuse("unknown clear state");
            }
            OpenMatch match = Take(context, Mission);
            return FinishMission(context, match, context.ActData, clearState);
        }

        private static JToken FinalizeBot(ActionContext context, string kind)
        {
            OpenMatch match = Take(context, kind);
            return Finish(context, match, context.ActData, true);
        }

        /// <summary>The open match of this user and kind that the request names, taken once.</summary>
        private static OpenMatch Take(ActionContext context, string kind)
        {
            Book book = Books.GetOrCreateValue(context.Server);
            string matchID = (string)context.ActData["MatchID"] ?? string.Empty;
            OpenMatch match;
            if (!book.Open.TryGetValue(matchID, out match) || match.UserID != context.User.UserID || match.Kind != kind
                || (string)match.MatchData["UpdateKey"] != (string)context.ActData["UpdateKey"])
            {
                throw Economy.Refuse("no such open match");
            }
            book.Open.Remove(matchID);
            book.Played[matchID] = match;
            return match;
        }

        /// <summary>A synced match: the MatchFinalizeData this user sent with EndMatch to the match
        /// socket server, taken once.</summary>
        private static JToken CompleteSync(ActionContext context, string kind)
        {
            Book book = Books.GetOrCreateValue(context.Server);
            SyncResult result = book.Rooms == null ? null : book.Rooms.TakeResult((string)context.ActData["MatchID"], context.User.UserID);
            if (result == null || (kind == Cup) != !string.IsNullOrEmpty(result.Room.CupID))
            {
                throw Economy.Refuse("no such synced match");
            }
            OpenMatch match = new OpenMatch { UserID = context.User.UserID, Kind = kind, StageOrCupID = result.Room.CupID, MatchData = (JObject)result.Room.MatchData };
            book.Played[result.MatchID] = match;
            return Finish(context, match, result.FinalizeData, result.IsHome);
        }

        /// <summary>Ranked and cup results (RankMatchResult / CupMatchResult).</summary>
        private static JObject Finish(ActionContext context, OpenMatch match, JObject data, bool isHome)
        {
            JObject charData = (JObject)context.User.Details["UserCharData"];
            JObject staticConfig = (JObject)context.Server.Data.Content["StaticConfig"];
            int self = (int)data["Score"][isHome ? "HomeTeam" : "AwayTeam"];
            int opp = (int)data["Score"][isHome ? "AwayTeam" : "HomeTeam"];
            bool isWin = self > opp;
            JObject reply = Settle(context, match.Kind, data, isHome, isWin);
            JObject team = (JObject)charData["TeamData"];
            team["Win"] = (int)team["Win"] + (isWin ? 1 : 0);
            team["TotalPlay"] = (int)team["TotalPlay"] + 1;
            reply["IsWin"] = isWin;
            reply["NewMatchHistory"] = History(context.User, match.MatchData, data, isHome, self, opp);

            if (match.Kind == Ranked)
            {
                JToken reward = staticConfig["RankMatch"]["Reward"][isWin ? "Win" : "Lose"];
                JObject mmr = (JObject)charData["MMRData"];
                int delta = isWin || (int)mmr["Level"] > 3 ? (int)reward["MMR"] : 0;
                int value = Math.Max(0, (int)mmr["Value"] + delta);
                mmr["Value"] = value;
                mmr["HighestValue"] = Math.Max(value, (int)mmr["HighestValue"]);
                mmr["Level"] = RankLevel(context.Server, value);
                charData["GCash"] = (int)charData["GCash"] + (int)reward["GCash"];
                int kills = Sum(data[isHome ? "HomeKDAStats" : "AwayKDAStats"], 0);
                reply["IncreaseRankedBar"] = RankedBars(context, isWin, kills, self);
                reply["Error"] = Server.ErrorNone;
            }
            else
            {
                JObject cup = (JObject)context.Server.Data.Find("GameCup", "CupID", match.StageOrCupID);
                charData["GCash"] = (int)charData["GCash"] + (int)staticConfig["Cup"]["GCashPerPlay"][(string)cup["Type"]];
                JObject claim = Economy.NewClaim();
                JObject progress = (JObject)context.User.Details["UserCup"]["CupProgress"][match.StageOrCupID];
                if (progress != null && isWin)
                {
                    progress["MatchWin"] = (int)progress["MatchWin"] + 1;
                    if ((int)progress["MatchWin"] == (int)cup["MatchCount"])
                    {
                        JObject history = (JObject)context.User.Details["UserCup"]["CupHistory"];
                        history[match.StageOrCupID] = ((int?)history[match.StageOrCupID] ?? 0) + 1;
                        Economy.Give(context, cup["Rewards"], claim);
                    }
                }
                else if (progress != null)
                {
                    progress["IsAlive"] = false;
                }
                reply["ClaimReturn"] = claim;
            }
            return reply;
        }

        /// <summary>MissionResult: on a win the stage's new clear states, their FixedReward, a
        /// chest of RandomReward in the first free box slot, and the next stage or world.</summary>
        private static JObject FinishMission(ActionContext context, OpenMatch match, JObject data, List<string> clearState)
        {
            int self = (int)data["Score"]["HomeTeam"];
            int opp = (int)data["Score"]["AwayTeam"];
            bool isWin = self > opp;
            JObject reply = Settle(context, Mission, data, true, isWin);
            string stageID = match.StageOrCupID;
            JObject stage = (JObject)context.Server.Data.Find("GameMissionStage", "StageID", stageID);
            JObject clearReward = new JObject();
            HomeRewards rewards = new HomeRewards(context);
            reply["StageID"] = stageID;
            reply["ScoreTeam"] = self;
            reply["ScoreOpp"] = opp;
            reply["ClearState"] = new JArray(isWin ? clearState.ToArray() : new string[0]);
            reply["RandomReward"] = null;
            reply["UnlockWorld"] = string.Empty;
            reply["UnlockStage"] = string.Empty;
            if (isWin)
            {
                string worldID = (string)stage["WorldID"];
                JObject worlds = (JObject)context.User.Details["UserMission"]["WorldCompletion"];
                JObject world = (JObject)worlds[worldID];
                if (world == null)
                {
                    world = new JObject
                    {
                        { "CompleteCount", new JObject { { "Clear", 0 }, { "Bronze", 0 }, { "Silver", 0 }, { "Gold", 0 } } },
                        { "LastStageID", string.Empty },
                        { "StageCompletion", new JObject() },
                    };
                    worlds[worldID] = world;
                }
                JObject stageData = (JObject)world["StageCompletion"][stageID];
                if (stageData == null)
                {
                    stageData = new JObject { { "Completion", new JArray() }, { "WinRecord", new JObject { { "For", 0 }, { "Against", 0 } } } };
                    world["StageCompletion"][stageID] = stageData;
                }
                JArray completion = (JArray)stageData["Completion"];
                bool firstClear = !completion.Any(c => (string)c == "Clear");

                // The next stage opens on the first clear of the furthest open stage; after the
                // world's last stage the next world (by WorldNo) is named.
                JObject gameWorld = (JObject)context.Server.Data.Find("GameMissionWorld", "WorldID", worldID);
                List<string> stages = gameWorld["StageList"].ToObject<List<string>>();
                string last = (string)world["LastStageID"];
                int idx = stages.IndexOf(stageID);
                if (firstClear && idx == (string.IsNullOrEmpty(last) ? 0 : stages.IndexOf(last)))
                {
                    if (idx + 1 < stages.Count)
                    {
                        world["LastStageID"] = stages[idx + 1];
                        reply["UnlockStage"] = stages[idx + 1];
                    }
                    else
                    {
                        JToken next = context.Server.Data.Content["DataContent"]["GameMissionWorld"]
                            .Where(w => (int)w["WorldNo"] == (int)gameWorld["WorldNo"] + 1).FirstOrDefault();
                        reply["UnlockWorld"] = next == null ? string.Empty : (string)next["WorldID"];
                    }
                }

                foreach (string state in clearState)
                {
                    if (completion.Any(c => (string)c == state))
                    {
                        continue;
                    }
                    completion.Add(state);
                    world["CompleteCount"][state] = (int)world["CompleteCount"][state] + 1;
                    JArray fixedReward = (JArray)stage["FixedReward"][state] ?? new JArray();
                    clearReward[state] = fixedReward.DeepClone();
                    foreach (JObject reward in fixedReward)
                    {
                        rewards.Add(reward);
                    }
                }
                JObject record = (JObject)stageData["WinRecord"];
                if (self > (int)record["For"] || opp < (int)record["Against"])
                {
                    record["For"] = self;
                    record["Against"] = opp;
                }
                reply["RandomReward"] = Chest(context, (JArray)stage["RandomReward"]);
            }
            reply["ClearReward"] = clearReward;
            reply["RewardReturn"] = new JObject { { "ItemReward", rewards.ItemReward }, { "NewWeapon", rewards.NewWeapon }, { "NewFurniture", rewards.NewFurniture } };
            return reply;
        }

        /// <summary>A chest drawn by weight into the first empty box slot, or null when the slots
        /// are full.</summary>
        private static JToken Chest(ActionContext context, JArray weights)
        {
            JObject slot = (JObject)context.User.Details["UserInventory"]["BoxSlot"];
            JArray boxes = (JArray)slot["BoxList"];
            int maxSlot = (int)context.Server.Data.Content["StaticConfig"]["RewardBox"]["MaxSlot"];
            int free = -1;
            for (int i = 0; i < boxes.Count && i < maxSlot; i++)
            {
                if (string.IsNullOrEmpty((string)boxes[i]))
                {
                    free = i;
                    break;
                }
            }
            if (free < 0 || weights == null || weights.Sum(w => (int)w["Weight"]) <= 0 || (int)slot["BoxCount"] >= maxSlot)
            {
                return null;
            }
            JToken chosen = Economy.PickByWeight(weights, w => (int)w["Weight"]);
            boxes[free] = chosen["ChestID"];
            slot["BoxCount"] = (int)slot["BoxCount"] + 1;
            return new JObject { { "ChestID", chosen["ChestID"] }, { "ChestIndex", free } };
        }

        /// <summary>What every match gives or takes (MatchFinalizeResult): the reported KDA added to
        /// the players' stats, match exp (ConfRankMatch reward plus highlight bonus) pending on the
        /// user's players, the match's stamina cost, one durability off each equipped weapon and
        /// the session chest bars of ConfSessionBox.</summary>
        private static JObject Settle(ActionContext context, string kind, JObject data, bool isHome, bool isWin)
        {
            User user = context.User;
            JObject staticConfig = (JObject)context.Server.Data.Content["StaticConfig"];
            JObject rankMatch = (JObject)staticConfig["RankMatch"];
            JObject updates = new JObject();
            JObject exp = new JObject();
            JObject kda = data[isHome ? "HomeKDAStats" : "AwayKDAStats"] as JObject ?? new JObject();
            int baseExp = (int)rankMatch["Reward"][isWin ? "Win" : "Lose"]["Exp"];
            foreach (JProperty entry in kda.Properties())
            {
                JObject player = Economy.FindPlayer(user, entry.Name);
                if (player == null || exp.Count >= 5)
                {
                    continue;
                }
                JObject stats = (JObject)player["MatchStats"];
                string[] keys = { "Kill", "Death", "Assist" };
                for (int i = 0; i < 3; i++)
                {
                    stats[keys[i]] = (int)stats[keys[i]] + (int)entry.Value[i];
                }
                updates[entry.Name] = new JObject { { "MatchStats", stats.DeepClone() } };
                int gained = baseExp + Highlight(data, rankMatch, entry.Name);
                player["PendingExp"] = (int)player["PendingExp"] + gained;
                exp[entry.Name] = gained;
            }

            int stamina = (int)rankMatch["Cost"]["Stamina"];
            foreach (JToken player in user.Details["UserPlayerList"])
            {
                player["Stamina"] = Math.Max(0, (int)player["Stamina"] - stamina);
            }

            JObject weapons = (JObject)user.Details["UserInventory"]["WeaponList"];
            JArray deleted = new JArray();
            foreach (JToken seat in user.Details["UserCharData"]["TeamData"]["SeatLineup"])
            {
                JArray slots = (JArray)seat["Weapon"];
                for (int i = 0; i < slots.Count; i++)
                {
                    string gid = (string)slots[i];
                    JToken weapon = string.IsNullOrEmpty(gid) ? null : weapons[gid];
                    if (weapon == null)
                    {
                        continue;
                    }
                    weapon["Durability"] = (int)weapon["Durability"] - 1;
                    if ((int)weapon["Durability"] == 0)
                    {
                        weapons.Remove(gid);
                        deleted.Add(gid);
                        slots[i] = string.Empty;
                    }
                }
            }

            int bars = 0;
            JObject session = (JObject)user.Details["UserInventory"]["SessionBox"][0];
            JObject sessionConfig = (JObject)staticConfig["SessionBox"];
            if (Server.Now() >= (int)session["ActiveTimestamp"])
            {
                int target = (int)sessionConfig["TargetCount"][(int)session["MissionType"]];
                int count = (int)session["BarCount"];
                bars = Math.Max(0, Math.Min((int)sessionConfig["MatchReward"][kind][isWin ? "Win" : "Lose"], target - count));
                session["BarCount"] = count + bars;
            }

            return new JObject
            {
                { "DeletedWeaponGID", deleted },
                { "PlayerUpdates", updates },
                { "PlayerEXP", exp },
                { "SessionChestBar", bars },
            };
        }

        private static int Highlight(JObject data, JObject rankMatch, string playerID)
        {
            int bonus = 0;
            JToken highlight = data["Highlight"];
            if (highlight != null && highlight.Type == JTokenType.Object)
            {
                string[][] pairs = { new[] { "ATM", "ATM" }, new[] { "MVP", "MVP" }, new[] { "JTR", "JackTheRipper" }, new[] { "SDK", "SideKick" } };
                foreach (string[] pair in pairs)
                {
                    if ((string)highlight[pair[0]] == playerID)
                    {
                        bonus += (int)rankMatch["Highlight"][pair[1]];
                    }
                }
            }
            return bonus;
        }

        /// <summary>Bars each ranked chest gains (ConfRankedChest's Win, Play, WinRow, WinRound,
        /// Kill kinds, up to its Target; a lost match empties WinRow).</summary>
        private static JArray RankedBars(ActionContext context, bool isWin, int kills, int roundsWon)
        {
            JObject config = (JObject)context.Server.Data.Content["StaticConfig"]["RankedChest"];
            JObject types = (JObject)config["ChestTypeList"];
            JArray increase = new JArray();
            int now = Server.Now();
            foreach (JToken chest in context.User.Details["UserInventory"]["RankedChest"])
            {
                int type = (int)chest["ChestType"];
                int bar = (int)chest["BarCount"];
                int target = (int)config["ChestList"][type]["Target"];
                int next = bar;
                if (now >= (int)chest["ActiveTimestamp"])
                {
                    if (type == (int)types["Win"])
                    {
                        next = bar < target && isWin ? bar + 1 : bar;
                    }
                    else if (type == (int)types["Play"])
                    {
                        next = bar < target ? bar + 1 : bar;
                    }
                    else if (type == (int)types["WinRow"])
                    {
                        next = isWin ? bar + 1 : 0;
                    }
                    else if (type == (int)types["WinRound"])
                    {
                        next = Math.Min(bar < target ? bar + roundsWon : bar, target);
                    }
                    else if (type == (int)types["Kill"])
                    {
                        next = Math.Min(bar < target ? bar + kills : bar, target);
                    }
                }
                chest["BarCount"] = next;
                increase.Add(next - bar);
            }
            return increase;
        }

        /// <summary>MatchHistoryData seen from the user's side; kept, the last four, in the user's
        /// MatchHistory.</summary>
        private static JObject History(User user, JObject matchData, JObject data, bool isHome, int self, int opp)
        {
            JToken users = matchData["UserData"];
            JToken other = users[isHome ? "Away" : "Home"];
            string mvp = data["Highlight"] != null && data["Highlight"].Type == JTokenType.Object ? (string)data["Highlight"]["MVP"] : null;
            string mvpName = string.Empty;
            string mvpTeam = string.Empty;
            foreach (string side in new[] { "Home", "Away" })
            {
                foreach (JToken seat in users[side]["SetPlayer"])
                {
                    if ((string)seat["Player"]["PlayerID"] == mvp)
                    {
                        mvpName = (string)seat["Player"]["Name"];
                        mvpTeam = (string)users[side]["CharData"]["TeamData"]["Name"];
                    }
                }
            }
            JObject history = new JObject
            {
                { "OppID", other["CharData"]["UserID"] },
                { "OppName", other["CharData"]["TeamData"]["Name"] },
                { "OppLogo", other["CharData"]["TeamData"]["Logo"] },
                { "OppNationality", other["CharData"]["Nationality"] },
                { "MatchTime", Server.Now() },
                { "MatchMVPName", mvpName },
                { "MatchMVPTeam", mvpTeam },
                { "ScoreSelf", self },
                { "ScoreOpp", opp },
            };
            JArray list = (JArray)user.Details["UserCharData"]["MatchHistory"];
            if (list.Count >= 4)
            {
                list.RemoveAt(0);
            }
            list.Add(history.DeepClone());
            return history;
        }
        #endregion

        #region Shared
        /// <summary>SystemStatic.GetRankLevel: the first non-special rank whose MMR range holds the
        /// value, else General.MaxRankLevel.</summary>
        public static int RankLevel(Server server, int mmr)
        {
            JObject staticConfig = (JObject)server.Data.Content["StaticConfig"];
            foreach (JToken rank in staticConfig["Rank"])
            {
                if (!(bool)rank["Special"] && (int)rank["MMR"]["Min"] <= mmr && mmr <= (int)rank["MMR"]["Max"])
                {
                    return (int)rank["RankLevel"];
                }
            }
            return (int)staticConfig["General"]["MaxRankLevel"];
        }

        private static int Sum(JToken kda, int index)
        {
            JObject stats = kda as JObject;
            return stats == null ? 0 : stats.Properties().Sum(p => (int)p.Value[index]);
        }

        private static JToken Pick(JArray list)
        {
            return list[Economy.Random(list.Count)];
        }
        #endregion
    }
}
