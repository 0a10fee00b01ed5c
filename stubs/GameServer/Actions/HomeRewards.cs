// Stands in for the game's server: the rewards of the home actions, worked out and given to the
// user in memory. A claim gathers the reply fields the client reads (ItemReward, NewWeapon,
// NewFurniture: BaseRewardClaim / RewardReturnData); a chest from the game data (GameChest) is
// drawn here; pending exp turns into levels by the game's own rule (SelfUserPlayerData's
// ValidateLevelUp and AddLevel, with the same UtilRandom draws), so the client sees the same levels.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public class HomeRewards
    {
        private static readonly Random _random = new Random();

        private readonly ActionContext _context;

        public HomeRewards(ActionContext context)
        {
            _context = context;
            ItemReward = new JArray();
            NewWeapon = new JObject();
            NewFurniture = new JObject();
        }

        public JArray ItemReward { get; private set; }
        public JObject NewWeapon { get; private set; }
        public JObject NewFurniture { get; private set; }

        private JObject Details { get { return _context.User.Details; } }
        private JObject CharData { get { return (JObject)Details["UserCharData"]; } }
        private JObject Inventory { get { return (JObject)Details["UserInventory"]; } }

        /// <summary>The claim's reply: the rewards, the new items and the new balances.</summary>
        public JObject Reply()
        {
            return new JObject
            {
                { "ItemReward", ItemReward },
                { "NewWeapon", NewWeapon },
                { "NewFurniture", NewFurniture },
                { "GCash", CharData["GCash"] },
                { "Gems", CharData["Gems"] },
                { "BCoins", CharData["BCoins"] },
            };
        }

        public static JObject Reward(string type, int value, string itemID = "")
        {
            return new JObject
            {
                { "RewardType", type },
                { "Value", value },
                { "ExtraData", new JObject { { "ItemID", itemID }, { "Rarity", 0 } } },
            };
        }

        /// <summary>Gives one BaseReward, as SelfUserData.ClaimReward takes it on the client.</summary>
        public void Add(JToken reward)
        {
            string type = (string)reward["RewardType"];
            int value = (int)reward["Value"];
            string itemID = reward["ExtraData"] != null ? (string)reward["ExtraData"]["ItemID"] : null;
            JObject inventory = Inventory;
            switch (type)
            {
                case "GCash":
                case "Gems":
                case "BCoins":
                    CharData[type] = (int)CharData[type] + value;
                    break;
                case "Exp":
                    AddPendingExp(CharData["TeamData"]["Members"].Select(id => (string)id), value);
                    break;
                case "TeamExp":
                    AddPendingExp(CharData["TeamData"]["SeatLineup"].Select(seat => (string)seat["PlayerID"]), value);
                    break;
                case "TacticCard":
                    JObject cards = (JObject)inventory["CardList"];
                    if (cards[itemID] == null)
                    {
                        cards[itemID] = new JObject { { "Level", 1 }, { "Amount", 0 }, { "CardID", itemID } };
                    }
                    cards[itemID]["Amount"] = (int)cards[itemID]["Amount"] + Math.Max(1, value);
                    break;
                case "GHCostume":
                case "MatchSkin":
                    JObject skins = (JObject)inventory[type == "MatchSkin" ? "MatchSkinList" : "PellanoCostumeList"];
                    if (skins[itemID] == null)
                    {
                        skins[itemID] = new JObject { { "Amount", 0 }, { "PlayerList", new JArray() } };
                    }
                    skins[itemID]["Amount"] = (int)skins[itemID]["Amount"] + Math.Max(1, value);
                    break;
                case "Ticket":
                    JObject tickets = (JObject)inventory["TicketList"];
                    tickets[itemID] = (tickets[itemID] != null ? (int)tickets[itemID] : 0) + Math.Max(1, value);
                    break;
                case "Weapon":
                    for (int i = 0; i < Math.Max(1, value); i++)
                    {
                        JObject weapon = new JObject { { "WeaponID", itemID }, { "Durability", (int)General(_context)["MaxDurability"] } };
                        string gid = NewGID((JObject)inventory["WeaponList"], "wpn");
                        inventory["WeaponList"][gid] = weapon;
                        NewWeapon[gid] = weapon.DeepClone();
                    }
                    break;
                case "Furniture":
                    for (int i = 0; i < Math.Max(1, value); i++)
                    {
                        JObject furniture = (JObject)Details["UserPellano"]["FurnitureList"];
                        string gid = NewGID(furniture, "fur");
                        furniture[gid] = HomeActions.StoredFurniture(itemID);
                        NewFurniture[gid] = itemID;
                    }
                    break;
            }
            ItemReward.Add(reward.DeepClone());
        }

        /// <summary>Draws a chest of GameChest: its coins, exp, and each card, skin and weapon
        /// line by its chance in percent.</summary>
        public void AddChest(string chestID)
        {
            JToken chest = _context.Server.Data.Find("GameChest", "ChestID", chestID);
            if (chest == null)
            {
                throw HomeActions.Refuse(_context, "unknown chest " + chestID);
            }
            int bcoins = _random.Next((int)chest["BCoins"]["Min"], (int)chest["BCoins"]["Max"] + 1);
            if (bcoins > 0)
            {
                Add(Reward("BCoins", bcoins));
            }
            if ((int)chest["ExpTeam"] > 0)
            {
                Add(Reward("TeamExp", (int)chest["ExpTeam"]));
            }
            if ((int)chest["ExpAll"] > 0)
            {
                Add(Reward("Exp", (int)chest["ExpAll"]));
            }
            foreach (JToken card in chest["Card"] ?? new JArray())
            {
                if (Roll((int)card["Chance"]))
                {
                    AddCards((int)card["Rarity"], (int)card["Count"]);
                }
            }
            foreach (JToken skin in chest["Skin"] ?? new JArray())
            {
                string type = (string)skin["SkinType"];
                string collection = type == "MatchSkin" ? "GameMatchCostumes" : "GamePellanoCostumes";
                string id = Pick(collection, "CostumeID", entry => !UtilCostume.IsDefaultCostume((string)entry["CostumeID"]));
                if (Roll((int)skin["Chance"]) && id != null)
                {
                    Add(Reward(type, 1, id));
                }
            }
            foreach (JToken weapon in chest["Weapon"] ?? new JArray())
            {
                int rarity = (int)weapon["Rarity"];
                string id = Pick("GameWeapons", "WeaponID", entry => (int)entry["Rarity"] == rarity && !UtilWeapon.IsDefaultWeapon((string)entry["WeaponID"]));
                if (Roll((int)weapon["Chance"]) && id != null)
                {
                    Add(Reward("Weapon", 1, id));
                }
            }
        }

        /// <summary>count tactic cards of the rarity, each drawn from GameCards; one reward per card.</summary>
        public void AddCards(int rarity, int count)
        {
            Dictionary<string, int> drawn = new Dictionary<string, int>();
            for (int i = 0; i < count; i++)
            {
                string id = Pick("GameCards", "CardID", entry => (int)entry["Rarity"] == rarity);
                if (id != null)
                {
                    drawn[id] = (drawn.ContainsKey(id) ? drawn[id] : 0) + 1;
                }
            }
            foreach (KeyValuePair<string, int> card in drawn)
            {
                Add(Reward("TacticCard", card.Value, card.Key));
            }
        }

        private void AddPendingExp(IEnumerable<string> playerIDs, int amount)
        {
            HashSet<string> ids = new HashSet<string>(playerIDs.Where(id => !string.IsNullOrEmpty(id)));
            foreach (JToken player in Details["UserPlayerList"])
            {
                if (ids.Contains((string)player["PlayerID"]))
                {
                    player["PendingExp"] = (int)player["PendingExp"] + amount;
                }
            }
        }

        private string Pick(string collection, string keyField, Func<JToken, bool> where)
        {
            List<JToken> pool = _context.Server.Data.Content["DataContent"][collection].Where(where).ToList();
            return pool.Count == 0 ? null : (string)pool[_random.Next(pool.Count)][keyField];
        }

        private static bool Roll(int chance)
        {
            return _random.Next(100) < chance;
        }

        /// <summary>prefix + the next number that no key of list uses (wpn0013, fur0006 ...).</summary>
        public static string NewGID(JObject list, string prefix)
        {
            int no = list.Count + 1;
            while (list[prefix + no.ToString("0000")] != null)
            {
                no++;
            }
            return prefix + no.ToString("0000");
        }

        public static JObject General(ActionContext context)
        {
            return (JObject)context.Server.Data.Content["StaticConfig"]["General"];
        }

        /// <summary>SelfUserPlayerData.ValidateLevelUp: Exp + PendingExp buys as many levels as it
        /// can (BaseExp + IncrementExp × level each); only a level gained clears PendingExp.</summary>
        public static void LevelUp(JObject player, JObject general)
        {
            int baseExp = (int)general["BaseExp"];
            int incrementExp = (int)general["IncrementExp"];
            int level = (int)player["Level"];
            int currentExp = (int)player["Exp"] + (int)player["PendingExp"];
            int levelUp = 0;
            while (currentExp > 0)
            {
                int expRequired = baseExp + incrementExp * (level + levelUp);
                if (currentExp < expRequired)
                {
                    break;
                }
                currentExp -= expRequired;
                levelUp++;
            }
            if (levelUp == 0)
            {
                return;
            }

            AddLevel(player, levelUp, general);
            player["PendingExp"] = 0;
            JToken potential = player["Potential"];
            bool spent = (int)potential["PA"] - (int)potential["CP"] <= 0;
            player["Exp"] = spent ? (int)player["Level"] * incrementExp + baseExp : currentExp;
        }

        /// <summary>SelfUserPlayerData.AddLevel: each level spends potential on attributes drawn
        /// from the player's seed, continuing at RandCount.</summary>
        private static void AddLevel(JObject player, int numLevel, JObject general)
        {
            JObject potential = (JObject)player["Potential"];
            int remaining = (int)potential["PA"] - (int)potential["CP"];
            if (remaining <= 0)
            {
                return;
            }
            string rarity = (string)general["PlayerRarityClass"][(string)player["PlayerType"]];
            int statInc = (int)general["LevelupAttrInc"][rarity];
            int limit = (int)general["MaxAttr"];
            List<string> focus = potential["FocusStats"].Select(s => (string)s).ToList();
            JObject attr = (JObject)player["CurrentAttr"];
            for (int level = 0; level < numLevel; level++)
            {
                UtilRandom random = new UtilRandom((int)potential["RandSeeds"], (int)potential["RandCount"]);
                int draws = 0;
                List<string> pickable = ConstAttribute.AttributeTypeList.Where(key => (int)attr[key] < limit).ToList();
                List<string> selected = new List<string>();
                List<int> weights = Weights(pickable, focus);
                for (int i = 0; i < 3 && pickable.Count > 0; i++)
                {
                    int idx = PickIndex(weights, random);
                    draws++;
                    selected.Add(pickable[idx]);
                    pickable.RemoveAt(idx);
                    weights.RemoveAt(idx);
                }

                int points = Math.Min(statInc, remaining);
                int total = 0;
                Dictionary<string, int> inc = selected.ToDictionary(key => key, key => 0);
                weights = Weights(selected, focus);
                for (int i = 0; i < points && selected.Count > 0; i++)
                {
                    int idx = PickIndex(weights, random);
                    draws++;
                    string key = selected[idx];
                    inc[key]++;
                    total++;
                    if (inc[key] + (int)attr[key] >= limit)
                    {
                        selected.RemoveAt(idx);
                        weights.RemoveAt(idx);
                    }
                }

                potential["RandCount"] = (int)potential["RandCount"] + draws;
                potential["CP"] = (int)potential["CP"] + total;
                player["Level"] = (int)player["Level"] + 1;
                foreach (KeyValuePair<string, int> pair in inc)
                {
                    attr[pair.Key] = (int)attr[pair.Key] + pair.Value;
                }
                remaining -= total;
                if (remaining <= 0)
                {
                    break;
                }
            }
        }

        private static List<int> Weights(List<string> keys, List<string> focus)
        {
            return keys.Select(key => focus.Contains(key) ? 5 : 1).ToList();
        }

        private static int PickIndex(List<int> weights, UtilRandom random)
        {
            int draw = random.Next(0, weights.Sum() - 1);
            int sum = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                sum += weights[i];
                if (sum > draw)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
