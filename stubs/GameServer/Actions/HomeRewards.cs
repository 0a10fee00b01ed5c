// Stands in for the game's server: a claim of rewards (the home actions, achievements, mission
// clears), each given to the user in memory by Economy.Give. A claim gathers the reply fields the
// client reads (ItemReward, NewWeapon, NewFurniture: BaseRewardClaim / RewardReturnData); a chest
// from the game data (GameChest) is drawn here.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public class HomeRewards
    {
        private readonly ActionContext _context;
        /// <summary>Economy.Give's ClaimReturn: NewWeapon and NewFurniture.</summary>
        private readonly JObject _claim = Economy.NewClaim();

        public HomeRewards(ActionContext context)
        {
            _context = context;
            ItemReward = new JArray();
        }

        public JArray ItemReward { get; private set; }
        public JObject NewWeapon { get { return (JObject)_claim["NewWeapon"]; } }
        public JObject NewFurniture { get { return (JObject)_claim["NewFurniture"]; } }

        private JObject CharData { get { return Economy.CharData(_context); } }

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
            Economy.Give(_context, reward, _claim);
            ItemReward.Add(reward.DeepClone());
        }

        /// <summary>Draws a chest of GameChest: its coins, exp, and each card, skin and weapon
        /// line by its chance in percent.</summary>
        public void AddChest(string chestID)
        {
            JToken chest = _context.Server.Data.Find("GameChest", "ChestID", chestID);
            if (chest == null)
            {
                throw Economy.Refuse("unknown chest " + chestID);
            }
            int bcoins = (int)chest["BCoins"]["Min"] + Economy.Random((int)chest["BCoins"]["Max"] - (int)chest["BCoins"]["Min"] + 1);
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

        private string Pick(string collection, string keyField, Func<JToken, bool> where)
        {
            List<JToken> pool = _context.Server.Data.Content["DataContent"][collection].Where(where).ToList();
            return pool.Count == 0 ? null : (string)pool[Economy.Random(pool.Count)][keyField];
        }

        private static bool Roll(int chance)
        {
            return Economy.Random(100) < chance;
        }

        public static JObject General(ActionContext context)
        {
            return (JObject)context.Server.Data.Content["StaticConfig"]["General"];
        }
    }
}
