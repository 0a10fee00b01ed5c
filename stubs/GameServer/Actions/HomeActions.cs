// Stands in for the game's server: the home actions (pellano.*) that PellanoRequestHandler sends:
// the home simulation, pending exp and stamina, the reward boxes, free gold, the session chest,
// season-end and daily rewards, news, ranked chests and the room (edit_pellano). Each is worked
// out from the request and the user in memory with the game data; what the client's own checks
// would refuse (a claim made twice, a box not ready, too little currency) is refused as every
// action is (Economy.Refuse; all or nothing where it can come part way), since none of these
// handlers reads "#2004" (the client shows its error popup).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class HomeActions
    {
        /// <summary>ConstPellano.FreeGoldDelay: one free gold claim each 12 hours.</summary>
        private const int FreeGoldDelay = 12 * 3600;
        private const int Day = 86400;

        /// <summary>What the server keeps of a user beyond its details: the last free gold claim (-1:
        /// none yet) and the last stamina recovery.</summary>
        private class HomeState
        {
            public int LastFreeGold = -1;
            public int LastStaminaRecovery;
        }

        private static readonly ConditionalWeakTable<User, HomeState> _states = new ConditionalWeakTable<User, HomeState>();

        public static void Register(Server server)
        {
            server.Actions["pellano.simulation_data"] = SimulationData;
            server.Actions["pellano.claimpendingexp"] = Economy.Atomic(ClaimPendingExp);
            server.Actions["pellano.reloadplayer"] = ReloadPlayer;
            server.Actions["pellano.recoverstamina"] = RecoverStamina;
            server.Actions["pellano.activatebox"] = MiscActions.EndsSection(TutorialManager.UnlockChestSection, ActivateBox);
            server.Actions["pellano.openchest"] = Economy.Atomic(OpenChest);
            server.Actions["pellano.redeemboxwithcredits"] = MiscActions.EndsSection(TutorialManager.OpenChestSection, Economy.Atomic(RedeemBoxWithCredits));
            server.Actions["pellano.advancechest"] = AdvanceChest;
            server.Actions["pellano.opensessionchest"] = Economy.Atomic(OpenSessionChest);
            server.Actions["pellano.freegold"] = FreeGold;
            server.Actions["pellano.claimendseason"] = Economy.Atomic(ClaimEndSeason);
            server.Actions["pellano.claimdailyreward"] = MiscActions.EndsSection(TutorialManager.DailyLoginSection, Economy.Atomic(ClaimDailyReward));
            server.Actions["pellano.readnews"] = ReadNews;
            server.Actions["pellano.claimrankedchest"] = Economy.Atomic(ClaimRankedChest);
            server.Actions["pellano.currentrankreward"] = CurrentRankReward;
            server.Actions["pellano.edit_pellano"] = MiscActions.EndsSection(TutorialManager.FurnishSection, Economy.Atomic(EditPellano));
        }

        private static HomeState State(User user)
        {
            return _states.GetValue(user, u => new HomeState());
        }

        private static JObject Static(ActionContext context, string key)
        {
            return (JObject)context.Server.Data.Content["StaticConfig"][key];
        }

        private static int Clamp(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        #region Simulation, pending exp, stamina

        /// <summary>The home simulation's deltas (PellanoController.ApplyBackupToRealData): currencies,
        /// synergy within 0..MaxSynergy, stamina within 0..MaxStamina, exp as pending exp, which
        /// then buys levels. A dismissed player's delta is dropped.</summary>
        private static JToken SimulationData(ActionContext context)
        {
            JObject general = HomeRewards.General(context);
            JObject charData = Economy.CharData(context);
            JToken chara = context.ActData["Chara"];
            if (chara != null && chara.Type == JTokenType.Object)
            {
                charData["GCash"] = (int)charData["GCash"] + (int)chara["GCash"];
                charData["BCoins"] = (int)charData["BCoins"] + (int)chara["BCoins"];
                charData["Synergy"] = Clamp((int)charData["Synergy"] + (int)chara["Synergy"], 0, (int)general["MaxSynergy"]);
            }

            JArray updated = new JArray();
            JObject deltas = context.ActData["Player"] as JObject ?? new JObject();
            foreach (KeyValuePair<string, JToken> delta in deltas)
            {
                JObject player = Economy.FindPlayer(context.User, delta.Key);
                if (player == null)
                {
                    continue;
                }
                player["Stamina"] = Clamp((int)player["Stamina"] + (int)delta.Value["Stamina"], 0, (int)general["MaxStamina"]);
                player["PendingExp"] = (int)player["PendingExp"] + (int)delta.Value["Exp"];
                Economy.AddExp(context, player, 0);
                updated.Add(player.DeepClone());
            }
            return new JObject { { "PlayerList", updated } };
        }

        private static JToken ClaimPendingExp(ActionContext context)
        {
            JArray updated = new JArray();
            foreach (JToken id in context.ActData["PlayerList"] ?? new JArray())
            {
                JObject player = Economy.FindPlayer(context.User, (string)id);
                if (player == null)
                {
                    throw Economy.Refuse("unknown player " + id);
                }
                Economy.AddExp(context, player, 0);
                updated.Add(player.DeepClone());
            }
            return new JObject { { "PlayerList", updated } };
        }

        /// <summary>The whole player list (no caller in the client).</summary>
        private static JToken ReloadPlayer(ActionContext context)
        {
            return new JObject { { "PlayerList", context.User.Details["UserPlayerList"].DeepClone() } };
        }

        /// <summary>HomeBlockingManager.ChainUpdateStamina's offline recovery: one stamina per
        /// StaminaTime since the last sync, once at least MinStaminaTime has passed. A span the
        /// server already counted is not counted again.</summary>
        private static JToken RecoverStamina(ActionContext context)
        {
            JObject general = HomeRewards.General(context);
            HomeState state = State(context.User);
            int now = Server.Now();
            int last = Math.Max((int)context.ActData["LastTimestamp"], state.LastStaminaRecovery);
            int recovery = now - last >= (int)general["MinStaminaTime"] ? (now - last) / (int)general["StaminaTime"] : 0;
            state.LastStaminaRecovery = now;

            JObject updated = new JObject();
            foreach (JToken player in context.User.Details["UserPlayerList"])
            {
                player["Stamina"] = Clamp((int)player["Stamina"] + recovery, 0, (int)general["MaxStamina"]);
                updated[(string)player["PlayerID"]] = player["Stamina"];
            }
            return new JObject { { "UpdatedPlayer", updated }, { "LastTimestamp", now } };
        }

        #endregion

        #region Reward boxes

        private static JObject BoxSlot(ActionContext context)
        {
            return (JObject)Economy.Inventory(context)["BoxSlot"];
        }

        private static string BoxAt(ActionContext context, int boxIdx)
        {
            JArray boxList = (JArray)BoxSlot(context)["BoxList"];
            string box = boxIdx >= 0 && boxIdx < boxList.Count ? (string)boxList[boxIdx] : null;
            if (string.IsNullOrEmpty(box))
            {
                throw Economy.Refuse("no box in slot " + boxIdx);
            }
            return box;
        }

        private static bool IsOpen(JObject slot, int boxIdx)
        {
            return slot["OpenBox"].Any(i => (int)i == boxIdx);
        }

        /// <summary>UserInventoryData.ActivateChest: starts the box's unlock time; a box that was
        /// timing before (already done, or the client would not offer this) goes to OpenBox.</summary>
        private static JToken ActivateBox(ActionContext context)
        {
            int boxIdx = (int)context.ActData["BoxIdx"];
            string box = BoxAt(context, boxIdx);
            JObject slot = BoxSlot(context);
            int now = Server.Now();
            int activeBox = (int)slot["ActiveBox"];
            if (activeBox == boxIdx || IsOpen(slot, boxIdx) || (activeBox != -1 && (int)slot["OpenTimestamp"] >= now))
            {
                throw Economy.Refuse("box " + boxIdx + " cannot start now");
            }
            if (activeBox > -1)
            {
                ((JArray)slot["OpenBox"]).Add(activeBox);
            }
            slot["ActiveBox"] = boxIdx;
            slot["OpenTimestamp"] = now + (int)context.Server.Data.Find("GameChest", "ChestID", box)["UnlockTime"];
            return new JObject { { "BoxSlot", slot.DeepClone() } };
        }

        /// <summary>A box whose time is over (or in OpenBox) gives its chest and leaves the slot.</summary>
        private static JToken OpenChest(ActionContext context)
        {
            int boxIdx = (int)context.ActData["BoxIdx"];
            BoxAt(context, boxIdx);
            JObject slot = BoxSlot(context);
            bool ready = ((int)slot["ActiveBox"] == boxIdx && Server.Now() >= (int)slot["OpenTimestamp"]) || IsOpen(slot, boxIdx);
            if (!ready)
            {
                throw Economy.Refuse("box " + boxIdx + " is not open yet");
            }
            return TakeBox(context, boxIdx);
        }

        /// <summary>Opens a box now for gems: RewardBoxSlot.GetCost of the time it still needs.</summary>
        private static JToken RedeemBoxWithCredits(ActionContext context)
        {
            int boxIdx = (int)context.ActData["BoxIdx"];
            string box = BoxAt(context, boxIdx);
            JObject slot = BoxSlot(context);
            int timeLeft;
            if ((int)slot["ActiveBox"] == boxIdx)
            {
                timeLeft = Math.Max(0, (int)slot["OpenTimestamp"] - Server.Now());
            }
            else
            {
                timeLeft = IsOpen(slot, boxIdx) ? 0 : (int)context.Server.Data.Find("GameChest", "ChestID", box)["UnlockTime"];
            }
            int cost = (int)Math.Ceiling(timeLeft / 600.0) * (int)Static(context, "RewardBox")["CreditRate"];
            Economy.Pay(context, "Gems", cost);
            return TakeBox(context, boxIdx);
        }

        /// <summary>Draws the box's chest and empties its slot (UserInventoryData.OpenChest).</summary>
        private static JObject TakeBox(ActionContext context, int boxIdx)
        {
            JObject slot = BoxSlot(context);
            HomeRewards rewards = new HomeRewards(context);
            rewards.AddChest((string)slot["BoxList"][boxIdx]);
            if ((int)slot["ActiveBox"] == boxIdx)
            {
                slot["ActiveBox"] = -1;
                slot["OpenTimestamp"] = 0;
            }
            else
            {
                JToken open = slot["OpenBox"].FirstOrDefault(i => (int)i == boxIdx);
                if (open != null)
                {
                    open.Remove();
                }
            }
            slot["BoxList"][boxIdx] = string.Empty;
            slot["BoxCount"] = (int)slot["BoxCount"] - 1;

            JObject reply = rewards.Reply();
            reply["BoxIdx"] = boxIdx;
            return reply;
        }

        /// <summary>Spends a skip (SelfUserCharData.ConsumeSkipChest: a refresh hour passed gives
        /// SkipChestMax again) to bring the timing box SkipChestAdvance seconds nearer.</summary>
        private static JToken AdvanceChest(ActionContext context)
        {
            JObject general = HomeRewards.General(context);
            JObject skip = (JObject)Economy.CharData(context)["AdditionalData"]["SkipChest"];
            JObject slot = BoxSlot(context);
            int now = Server.Now();
            bool refreshed = now >= (int)skip["NextRefresh"];
            if ((int)slot["ActiveBox"] == -1 || (!refreshed && (int)skip["Amount"] <= 0))
            {
                throw Economy.Refuse("no box to advance or no skip left");
            }
            if (refreshed)
            {
                DateTime date = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime;
                int[] hours = general["SkipChestHours"].Select(h => (int)h).ToArray();
                int nextHour = hours.Where(h => date.Hour < h).DefaultIfEmpty(hours[0]).First();
                int nextRefresh = (int)new DateTimeOffset(date.Date.AddHours(nextHour), TimeSpan.Zero).ToUnixTimeSeconds();
                skip["Amount"] = (int)general["SkipChestMax"] - 1;
                skip["NextRefresh"] = nextHour <= date.Hour ? nextRefresh + Day : nextRefresh;
            }
            else
            {
                skip["Amount"] = (int)skip["Amount"] - 1;
            }
            slot["OpenTimestamp"] = (int)slot["OpenTimestamp"] - (int)general["SkipChestAdvance"];
            return new JObject { { "SkipChest", skip.DeepClone() }, { "BoxSlot", slot.DeepClone() } };
        }

        /// <summary>The first session box, active and filled to its target, gives its chest; a new
        /// box of the same kind goes to the end of the queue, SessionCooldown after the last.</summary>
        private static JToken OpenSessionChest(ActionContext context)
        {
            JArray boxes = (JArray)Economy.Inventory(context)["SessionBox"];
            JObject sessionConf = Static(context, "SessionBox");
            int now = Server.Now();
            JObject first = boxes.Count > 0 ? (JObject)boxes[0] : null;
            if (first == null || now < (int)first["ActiveTimestamp"] || (int)first["BarCount"] < (int)sessionConf["TargetCount"][(int)first["MissionType"]])
            {
                throw Economy.Refuse("the session box is not full");
            }
            HomeRewards rewards = new HomeRewards(context);
            rewards.AddChest((string)first["BoxType"]);
            first.Remove();

            int after = boxes.Count > 0 ? Math.Max(now, (int)boxes.Last["ActiveTimestamp"]) : now;
            JObject newBox = new JObject
            {
                { "ActiveTimestamp", after + (int)sessionConf["SessionCooldown"] },
                { "BarCount", 0 },
                { "BoxType", first["BoxType"] },
                { "MissionType", first["MissionType"] },
            };
            boxes.Add(newBox);
            JObject reply = rewards.Reply();
            reply["NewBox"] = newBox.DeepClone();
            return reply;
        }

        #endregion

        #region Free gold, season, daily rewards, news, ranked chests

        /// <summary>General.FreeGold gems once each 12 hours (the first 12 hours after the account
        /// was made, as the client starts its own clock on the first home visit).</summary>
        private static JToken FreeGold(ActionContext context)
        {
            HomeState state = State(context.User);
            int now = Server.Now();
            int last = state.LastFreeGold < 0 ? context.User.Created : state.LastFreeGold;
            if (now - last < FreeGoldDelay)
            {
                throw Economy.Refuse("free gold claimed " + (now - last) + " s ago");
            }
            state.LastFreeGold = now;
            int freeGold = (int)HomeRewards.General(context)["FreeGold"];
            Economy.Earn(context, "Gems", freeGold);
            return new JObject { { "UserGold", Economy.CharData(context)["Gems"] }, { "FreeGold", freeGold } };
        }

        /// <summary>A user whose season is behind the current one (seasonNo) has its season ended:
        /// the season's reward waits unclaimed for its highest MMR, as SeasonRewardData holds it.</summary>
        public static void EndSeason(User user, int seasonNo)
        {
            JObject charData = (JObject)user.Details["UserCharData"];
            JObject season = (JObject)charData["SeasonReward"];
            if ((int)season["SeasonNo"] < seasonNo)
            {
                season["Claimed"] = false;
                season["MMR"] = charData["MMRData"]["Value"];
                season["HighestValue"] = charData["MMRData"]["HighestValue"];
                season["SeasonNo"] = seasonNo;
            }
        }

        /// <summary>The season's reward by the rank of its highest MMR (DynamicConfig.SeasonReward),
        /// once: its box is opened into the rewards.</summary>
        private static JToken ClaimEndSeason(ActionContext context)
        {
            JObject season = (JObject)Economy.CharData(context)["SeasonReward"];
            if ((bool)season["Claimed"])
            {
                throw Economy.Refuse("season " + season["SeasonNo"] + " already claimed");
            }
            int level = MatchActions.RankLevel(context.Server, (int)season["HighestValue"]);
            JToken conf = context.Server.Data.Content["DynamicConfig"]["SeasonReward"][level - 1];
            HomeRewards rewards = new HomeRewards(context);
            foreach (string type in new[] { "GCash", "Gems", "BCoins" })
            {
                if ((int)conf[type] > 0)
                {
                    rewards.Add(HomeRewards.Reward(type, (int)conf[type]));
                }
            }
            string box = (string)conf["Box"] ?? string.Empty;
            if (box.Length > 0)
            {
                rewards.AddChest(box);
            }
            season["Claimed"] = true;
            JObject reply = rewards.Reply();
            reply["SeasonChestID"] = box;
            return reply;
        }

        /// <summary>The next day of an active daily reward (SelfUserCharData.DailyRewardAvailable):
        /// once a server day, while days remain (a repeatable one starts over).</summary>
        private static JToken ClaimDailyReward(ActionContext context)
        {
            string rewardID = (string)context.ActData["RewardID"];
            JToken conf = context.Server.Data.Content["DynamicConfig"]["ActiveDailyReward"].FirstOrDefault(r => (string)r["RewardID"] == rewardID);
            if (conf == null)
            {
                throw Economy.Refuse("no active daily reward " + rewardID);
            }
            JArray days = (JArray)conf["DailyData"];
            JObject dailyLogin = (JObject)Economy.CharData(context)["DailyLogin"];
            JObject login = (JObject)dailyLogin[rewardID] ?? new JObject { { "LastClaimed", 0 }, { "LoginCount", 0 } };
            int now = Server.Now();
            if ((bool)conf["IsRepeatable"])
            {
                login["LoginCount"] = (int)login["LoginCount"] % days.Count;
            }
            int count = (int)login["LoginCount"];
            if ((int)login["LastClaimed"] / Day == now / Day || count >= days.Count)
            {
                throw Economy.Refuse(rewardID + " already claimed today or finished");
            }

            JToken day = days[count];
            HomeRewards rewards = new HomeRewards(context);
            switch ((string)day["Type"])
            {
                case "RandomCard":
                    rewards.AddCards((int)day["Rarity"], (int)day["Amount"]);
                    break;
                case "Chest":
                    rewards.AddChest((string)day["ChestID"]);
                    break;
                default:
                    rewards.Add(day["Reward"]);
                    break;
            }
            login["LastClaimed"] = now;
            login["LoginCount"] = count + 1;
            dailyLogin[rewardID] = login;

            JObject reply = rewards.Reply();
            reply["RewardID"] = rewardID;
            if (MiscActions.InSection(context.User, TutorialManager.DailyLoginSection))
            {
                GiveStarterChest(context);
            }
            return reply;
        }

        /// <summary>The tutorial's daily login also gives the starter chest, timing in the first
        /// slot, as the client does.</summary>
        private static void GiveStarterChest(ActionContext context)
        {
            JObject slot = (JObject)Economy.Inventory(context)["BoxSlot"];
            slot["BoxList"][0] = ConstTutorial.StarterPackage;
            slot["BoxCount"] = (int)slot["BoxCount"] + 1;
            if ((int)slot["ActiveBox"] > -1)
            {
                ((JArray)slot["OpenBox"]).Add((int)slot["ActiveBox"]);
            }
            slot["ActiveBox"] = 0;
            slot["OpenTimestamp"] = Server.Now() + (int)context.Server.Data.Find("GameChest", "ChestID", ConstTutorial.StarterPackage)["UnlockTime"];
        }

        private static JToken ReadNews(ActionContext context)
        {
            string collID = (string)context.ActData["CollID"];
            JToken news = context.User.Details["UserNews"].FirstOrDefault(n => (string)n["CollID"] == collID);
            if (news != null)
            {
                news.Remove();
            }
            return new JObject { { "CollID", collID } };
        }

        /// <summary>A ranked chest past its cooldown with its bar at the target gives its rewards
        /// (RankedChest.ChestList) and starts again, empty, for Cooldown seconds.</summary>
        private static JToken ClaimRankedChest(ActionContext context)
        {
            int chestIdx = (int)context.ActData["ChestIdx"];
            JArray chests = (JArray)Economy.Inventory(context)["RankedChest"];
            JToken chest = chestIdx >= 0 && chestIdx < chests.Count ? chests[chestIdx] : null;
            JToken conf = chest != null ? Static(context, "RankedChest")["ChestList"][(int)chest["ChestType"]] : null;
            if (conf == null || Server.Now() < (int)chest["ActiveTimestamp"] || (int)chest["BarCount"] < (int)conf["Target"])
            {
                throw Economy.Refuse("ranked chest " + chestIdx + " is not ready");
            }
            HomeRewards rewards = new HomeRewards(context);
            foreach (JToken reward in conf["Reward"])
            {
                rewards.Add(reward);
            }
            JObject newChest = new JObject
            {
                { "ActiveTimestamp", Server.Now() + (int)conf["Cooldown"] },
                { "BarCount", 0 },
                { "ChestType", chest["ChestType"] },
            };
            chests[chestIdx] = newChest;
            JObject reply = rewards.Reply();
            reply["NewRankedChest"] = newChest.DeepClone();
            return reply;
        }

        /// <summary>Sent when the rank rewards screen opens; answers the reward of the current rank.</summary>
        private static JToken CurrentRankReward(ActionContext context)
        {
            int level = MatchActions.RankLevel(context.Server, (int)Economy.CharData(context)["MMRData"]["Value"]);
            return new JObject
            {
                { "RankLevel", level },
                { "SeasonReward", context.Server.Data.Content["DynamicConfig"]["SeasonReward"][level - 1].DeepClone() },
            };
        }

        #endregion

        #region The room

        private static JToken Furniture(ActionContext context, string furnitureID)
        {
            JToken data = context.Server.Data.Find("GameFurnitures", "FurnitureID", furnitureID);
            if (data == null)
            {
                throw Economy.Refuse("unknown furniture " + furnitureID);
            }
            return data;
        }

        /// <summary>The room's diff against what the server holds: new furniture and rooms are
        /// bought (Cost in gems when IsPremium, else GCash), deleted furniture is sold
        /// (FurnitureSellMultiplier × Cost), a changed paint costs the paint's price per room, an
        /// expansion its UpgradeCost per level. Then the pellano points of the placed furniture set
        /// the level; each level above the highest reached gives its GHReward.</summary>
        private static JToken EditPellano(ActionContext context)
        {
            JObject general = HomeRewards.General(context);
            JObject charData = Economy.CharData(context);
            JObject pellano = (JObject)context.User.Details["UserPellano"];
            JObject furnitureList = (JObject)pellano["FurnitureList"];
            JObject roomList = (JObject)pellano["RoomList"];
            JObject data = context.ActData;
            int gcash = 0;
            int gems = 0;
            Action<JToken, int> charge = (item, cost) =>
            {
                if (item["IsPremium"] != null && (bool)item["IsPremium"])
                {
                    gems += cost;
                }
                else
                {
                    gcash += cost;
                }
            };
            Action<string, string> paint = (oldID, newID) =>
            {
                if (!string.IsNullOrEmpty(newID) && newID != oldID)
                {
                    JToken item = Furniture(context, newID);
                    charge(item, (int)item["Cost"]);
                }
            };

            JObject furnitureAfter = (JObject)furnitureList.DeepClone();
            foreach (JToken edited in data["EditedFurniture"] ?? new JArray())
            {
                string gid = (string)edited["FurnitureGID"];
                string furnitureID = (string)edited["FurnitureID"];
                JToken item = Furniture(context, furnitureID);
                if (furnitureList[gid] == null)
                {
                    charge(item, (int)item["Cost"]);
                }
                else if ((string)furnitureList[gid]["FurnitureID"] != furnitureID)
                {
                    throw Economy.Refuse(gid + " is not a " + furnitureID);
                }
                JObject stored = (JObject)edited.DeepClone();
                stored.Remove("FurnitureGID");
                furnitureAfter[gid] = stored;
            }
            foreach (JToken gid in data["DeletedFurniture"] ?? new JArray())
            {
                JToken sold = furnitureAfter[(string)gid];
                if (sold == null)
                {
                    throw Economy.Refuse("no furniture " + gid);
                }
                gcash -= (int)Math.Floor((double)general["FurnitureSellMultiplier"] * (int)Furniture(context, (string)sold["FurnitureID"])["Cost"]);
                furnitureAfter.Remove((string)gid);
            }

            JObject roomsAfter = (JObject)roomList.DeepClone();
            foreach (KeyValuePair<string, JToken> edited in data["EditedRoomList"] as JObject ?? new JObject())
            {
                JToken old = roomList[edited.Key];
                if (old == null)
                {
                    JToken room = context.Server.Data.Find("GamePellanoRoom", "RoomID", (string)edited.Value["RoomID"]);
                    if (room == null)
                    {
                        throw Economy.Refuse("unknown room " + edited.Value["RoomID"]);
                    }
                    charge(room, (int)room["Cost"]);
                }
                else
                {
                    paint((string)old["FloorID"], (string)edited.Value["FloorID"]);
                    paint((string)old["WallID"], (string)edited.Value["WallID"]);
                }
                roomsAfter[edited.Key] = edited.Value.DeepClone();
            }
            foreach (JToken key in data["DeletedRoomList"] ?? new JArray())
            {
                roomsAfter.Remove((string)key);
            }
            paint((string)pellano["BaseRoomFloorID"], (string)data["NewBaseRoomFloorID"]);
            paint((string)pellano["BaseRoomWallID"], (string)data["NewBaseRoomWallID"]);

            JArray expansions = (JArray)Static(context, "Pellano")["ExpansionData"];
            int expansionBefore = (int)pellano["ExpansionLevel"];
            int expansionAfter = data["ExpansionLevel"] != null ? (int)data["ExpansionLevel"] : expansionBefore;
            if (expansionAfter < expansionBefore || expansionAfter > expansions.Count)
            {
                throw Economy.Refuse("expansion level " + expansionAfter);
            }
            for (int i = expansionBefore; i < expansionAfter; i++)
            {
                gcash += (int)expansions[i]["UpgradeCost"];
            }

            if ((int)charData["GCash"] < gcash || (int)charData["Gems"] < gems)
            {
                throw Economy.Refuse("costs " + gcash + " GCash and " + gems + " gems");
            }
            charData["GCash"] = (int)charData["GCash"] - gcash;
            charData["Gems"] = (int)charData["Gems"] - gems;
            pellano["FurnitureList"] = furnitureAfter;
            pellano["RoomList"] = roomsAfter;
            pellano["ExpansionLevel"] = expansionAfter;
            if (!string.IsNullOrEmpty((string)data["NewBaseRoomFloorID"]))
            {
                pellano["BaseRoomFloorID"] = data["NewBaseRoomFloorID"];
            }
            if (!string.IsNullOrEmpty((string)data["NewBaseRoomWallID"]))
            {
                pellano["BaseRoomWallID"] = data["NewBaseRoomWallID"];
            }

            HomeRewards rewards = new HomeRewards(context);
            LevelByPoints(context, rewards);
            return rewards.Reply();
        }

        /// <summary>SelfUserCharData.SetGHPoints with ProfileUserCharData.GetGHNextLevelExp; levels
        /// above MaxLevel give ConfGHReward.GetGHReward and raise MaxMembers (SetGHMember).</summary>
        private static void LevelByPoints(ActionContext context, HomeRewards rewards)
        {
            JObject general = HomeRewards.General(context);
            JObject charData = Economy.CharData(context);
            JObject pellaNo = (JObject)charData["PellaNo"];
            int points = 0;
            foreach (KeyValuePair<string, JToken> furniture in (JObject)context.User.Details["UserPellano"]["FurnitureList"])
            {
                if ((bool)furniture.Value["IsPlaced"])
                {
                    points += (int)Furniture(context, (string)furniture.Value["FurnitureID"])["PellanoPoint"];
                }
            }
            int level = 1;
            while (points >= NextLevelPoints(level))
            {
                level++;
            }
            pellaNo["CurrentPoint"] = points;
            pellaNo["Level"] = level;

            JObject ghReward = Static(context, "GHReward");
            for (int reached = (int)pellaNo["MaxLevel"] + 1; reached <= level; reached++)
            {
                JToken levelReward = ghReward["LevelReward"][reached.ToString()];
                foreach (JToken reward in levelReward != null ? new JArray(levelReward["Reward"]) : (JArray)ghReward["Default"])
                {
                    rewards.Add(reward);
                }
                pellaNo["MaxLevel"] = reached;
            }
            JToken team = charData["TeamData"];
            int maxMembers = Math.Min((int)general["MinGHMember"] + level - 1, (int)general["MaxGHMember"]);
            if (maxMembers > (int)team["MaxMembers"])
            {
                team["MaxMembers"] = maxMembers;
            }
        }

        private static int NextLevelPoints(int level)
        {
            int next = level + 1;
            return 50 * next - 50 + (25 * next * next - 75 * next + 50);
        }

        #endregion
    }
}
