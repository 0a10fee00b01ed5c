// Stands in for the game's server: what the action handlers share, worked on the user's details as
// the server keeps them (JSON): the one refusal, balances and prices, rewards given into the
// inventory, new keys for weapons, furniture and players, draws by weight, and the game's own
// player rules (levels, potential), which read SystemStatic.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class Economy
    {
        /// <summary>An action the user may not do (not enough currency, a real-money price, an
        /// item that is not there). The client shows it as a system error ("Error Type: #3003")
        /// and restarts, which reloads the user's data from the server.</summary>
        public const string Refused = "#3003";

        private static readonly Random _random = new Random();

        /// <summary>The handler with all or nothing: a refusal part way leaves the user's details
        /// as they were.</summary>
        public static Func<ActionContext, JToken> Atomic(Func<ActionContext, JToken> handler)
        {
            return context =>
            {
                JObject before = (JObject)context.User.Details.DeepClone();
                try
                {
                    return handler(context);
                }
                catch (Exception)
                {
                    context.User.Details = before;
                    throw;
                }
            };
        }

        public static ServerError Refuse(string why)
        {
            return new ServerError(Refused, new JObject { { "Reason", why } });
        }

        public static JObject CharData(ActionContext context)
        {
            return (JObject)context.User.Details["UserCharData"];
        }

        public static JObject Inventory(ActionContext context)
        {
            return (JObject)context.User.Details["UserInventory"];
        }

        public static JArray Players(ActionContext context)
        {
            return (JArray)context.User.Details["UserPlayerList"];
        }

        public static JObject Team(ActionContext context)
        {
            return (JObject)CharData(context)["TeamData"];
        }

        /// <summary>Also drawn on the match socket server's threads, hence the lock.</summary>
        public static int Random(int maxExclusive)
        {
            lock (_random)
            {
                return _random.Next(maxExclusive);
            }
        }

        /// <summary>One entry drawn by its weight (the first when all weigh nothing).</summary>
        public static JToken PickByWeight(IEnumerable<JToken> entries, Func<JToken, int> weight)
        {
            List<JToken> list = entries.ToList();
            int roll = Random(list.Sum(weight));
            foreach (JToken entry in list)
            {
                roll -= weight(entry);
                if (roll < 0)
                {
                    return entry;
                }
            }
            return list.FirstOrDefault();
        }

        /// <summary>The request field as a string; refused when it is missing or empty.</summary>
        public static string Field(ActionContext context, string name)
        {
            string value = (string)context.ActData[name];
            if (string.IsNullOrEmpty(value))
            {
                throw Refuse(name + " missing");
            }
            return value;
        }

        /// <summary>The user's player with this ID; refused when there is none.</summary>
        public static JObject Player(ActionContext context, string playerID)
        {
            JObject player = FindPlayer(context.User, playerID);
            if (player == null)
            {
                throw Refuse("no player " + playerID);
            }
            return player;
        }

        /// <summary>The user's player (UserPlayerList entry) with this ID, or null.</summary>
        public static JObject FindPlayer(User user, string playerID)
        {
            foreach (JToken player in user.Details["UserPlayerList"])
            {
                if ((string)player["PlayerID"] == playerID)
                {
                    return (JObject)player;
                }
            }
            return null;
        }

        public static bool InLineup(ActionContext context, string playerID)
        {
            foreach (JToken seat in Team(context)["SeatLineup"])
            {
                if ((string)seat["PlayerID"] == playerID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Takes a price { Type, Value } of Gems, GCash, BCoins or Free. A "Real" price
        /// is refused (the stand-in takes no payment) and so is a balance below the price.</summary>
        public static void Pay(ActionContext context, JToken price)
        {
            Pay(context, (string)price["Type"], (int)price["Value"]);
        }

        public static void Pay(ActionContext context, string currency, int value)
        {
            if (currency == "Free")
            {
                return;
            }
            if (currency != "Gems" && currency != "GCash" && currency != "BCoins")
            {
                throw Refuse("price type " + currency + " is not taken");
            }
            JObject charData = CharData(context);
            int balance = (int)charData[currency];
            if (value < 0 || balance < value)
            {
                throw Refuse("not enough " + currency);
            }
            charData[currency] = balance - value;
        }

        public static void Earn(ActionContext context, string currency, int value)
        {
            JObject charData = CharData(context);
            charData[currency] = (int)charData[currency] + value;
        }

        /// <summary>A key that the object does not hold yet: prefix and a four-digit number.</summary>
        public static string NewKey(string prefix, Func<string, bool> taken)
        {
            for (int i = 1; ; i++)
            {
                string key = prefix + i.ToString("0000");
                if (!taken(key))
                {
                    return key;
                }
            }
        }

        /// <summary>A weapon put in the inventory under a new GID.</summary>
        public static string AddWeapon(ActionContext context, string weaponID, int durability)
        {
            if (context.Server.Data.Find("GameWeapons", "WeaponID", weaponID) == null)
            {
                throw Refuse("no weapon " + weaponID);
            }
            JObject weapons = (JObject)Inventory(context)["WeaponList"];
            string gid = NewKey("wpn", key => weapons[key] != null);
            weapons[gid] = new JObject { { "WeaponID", weaponID }, { "Durability", durability } };
            return gid;
        }

        /// <summary>Adds amount to an entry { Amount, PlayerList } of a costume list.</summary>
        public static void AddCostume(JObject list, string costumeID, int amount)
        {
            JObject entry = (JObject)list[costumeID];
            if (entry == null)
            {
                list[costumeID] = new JObject { { "Amount", amount }, { "PlayerList", new JArray() } };
            }
            else
            {
                entry["Amount"] = (int)entry["Amount"] + amount;
            }
        }

        public static void AddCard(ActionContext context, string cardID, int amount)
        {
            JObject cards = (JObject)Inventory(context)["CardList"];
            JObject card = (JObject)cards[cardID];
            if (card == null)
            {
                cards[cardID] = new JObject { { "Level", 1 }, { "Amount", amount }, { "CardID", cardID } };
            }
            else
            {
                card["Amount"] = (int)card["Amount"] + amount;
            }
        }

        /// <summary>A ClaimReturn: { NewWeapon: {gid: {WeaponID, Durability}}, NewFurniture: {gid: furnitureID} }.</summary>
        public static JObject NewClaim()
        {
            return new JObject { { "NewWeapon", new JObject() }, { "NewFurniture", new JObject() } };
        }

        /// <summary>Gives one BaseReward as SelfUserData's ClaimSingleReward takes it (at least one
        /// of an item), and weapons and furniture under new GIDs named in claim, which the client
        /// adds from there.</summary>
        public static void Give(ActionContext context, JToken reward, JObject claim)
        {
            string type = (string)reward["RewardType"];
            int value = (int)reward["Value"];
            string itemID = reward["ExtraData"] != null ? (string)reward["ExtraData"]["ItemID"] : null;
            JObject inventory = Inventory(context);
            switch (type)
            {
                case "GCash":
                case "Gems":
                case "BCoins":
                    Earn(context, type, value);
                    break;
                case "Exp":
                case "TeamExp":
                    // Exp goes to every member, TeamExp to the lineup.
                    foreach (JObject player in Players(context))
                    {
                        string playerID = (string)player["PlayerID"];
                        if (type == "Exp" ? Team(context)["Members"].Any(m => (string)m == playerID) : InLineup(context, playerID))
                        {
                            player["PendingExp"] = (int)player["PendingExp"] + value;
                        }
                    }
                    break;
                case "TacticCard":
                    AddCard(context, itemID, Math.Max(1, value));
                    break;
                case "GHCostume":
                    AddCostume((JObject)inventory["PellanoCostumeList"], itemID, Math.Max(1, value));
                    break;
                case "MatchSkin":
                    AddCostume((JObject)inventory["MatchSkinList"], itemID, Math.Max(1, value));
                    break;
                case "Ticket":
                    JObject tickets = (JObject)inventory["TicketList"];
                    tickets[itemID] = (tickets[itemID] != null ? (int)tickets[itemID] : 0) + Math.Max(1, value);
                    break;
                case "Weapon":
                    int durability = (int)context.Server.Data.Content["StaticConfig"]["General"]["MaxDurability"];
                    for (int i = 0; i < Math.Max(1, value); i++)
                    {
                        string gid = AddWeapon(context, itemID, durability);
                        claim["NewWeapon"][gid] = Inventory(context)["WeaponList"][gid].DeepClone();
                    }
                    break;
                case "Furniture":
                    JObject furniture = (JObject)context.User.Details["UserPellano"]["FurnitureList"];
                    for (int i = 0; i < Math.Max(1, value); i++)
                    {
                        string gid = NewKey("fur", key => furniture[key] != null);
                        furniture[gid] = StoredFurniture(itemID);
                        claim["NewFurniture"][gid] = itemID;
                    }
                    break;
                default:
                    throw Refuse("reward type " + type);
            }
        }

        /// <summary>A furniture as NewUserPellano.AddNewFurniture stores it: in storage, at the origin.</summary>
        public static JObject StoredFurniture(string furnitureID)
        {
            return new JObject
            {
                { "FurnitureID", furnitureID },
                { "IsPlaced", false },
                { "Position", new JObject { { "X", 0f }, { "Y", 0f } } },
                { "RotationIdx", 0 },
                { "ColorIdx", 0 },
                { "AttachedTo", new JObject { { "FurnitureGID", string.Empty }, { "PosIdx", 0 } } },
            };
        }

        /// <summary>Exp added to the player by the game's own rule (SelfUserPlayerData.ModifyExp):
        /// Exp + PendingExp buys as many levels as it can, each spending potential on attributes
        /// drawn from the player's seed, so the client sees the same levels; none once the
        /// potential is spent. 0 turns pending exp into levels.</summary>
        public static void AddExp(ActionContext context, JObject player, int exp)
        {
            SelfUserPlayerData game = GamePlayer(context, player);
            game.ModifyExp(exp);
            Store(game, player);
        }

        /// <summary>The player as the game's own class, for its rules (levels, potential). They
        /// read SystemStatic: synced from the game data here when nothing has synced it yet (the
        /// client in the same process syncs the same data).</summary>
        public static SelfUserPlayerData GamePlayer(ActionContext context, JObject player)
        {
            if (!StaticConfig.Loaded)
            {
                SystemStatic.SyncDataWithJson(context.Server.Data.Content["StaticConfig"]);
            }
            return player.ToObject<SelfUserPlayerData>();
        }

        /// <summary>Writes back what the game's level and potential rules change.</summary>
        public static void Store(SelfUserPlayerData from, JObject player)
        {
            player["Level"] = from.Level;
            player["Exp"] = from.Exp;
            player["PendingExp"] = from.PendingExp;
            player["CurrentAttr"] = JObject.FromObject(from.CurrentAttr);
            JObject potential = (JObject)player["Potential"];
            potential["CP"] = from.Potential.CP;
            potential["RandCount"] = from.Potential.RandCount;
            potential["Revealed"] = new JArray(from.Potential.Revealed);
            potential["RevealedTime"] = from.Potential.RevealedTime;
        }

        private class StaticConfig : BaseSystem
        {
            public static bool Loaded
            {
                get { return Instances != null && Instances.ContainsKey(typeof(SystemStatic)); }
            }
        }
    }
}
