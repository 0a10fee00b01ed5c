// Stands in for the game's server: the tactic actions. tactic.data (the lineup and cards, with
// synergy lost for each lineup player taken out, as TacticData counts it), tactic.refillweapon
// (missing durability x RefillPrice BCoins), tactic.cardlevelup (UpgradeAmount cards and
// UpgradeBCoins of the card's rarity and level) and popup.buyweapon (the shop price per
// durability, with its discount).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class TacticActions
    {
        public static void Register(Server server)
        {
            server.Actions["tactic.data"] = MiscActions.EndsSection(TutorialManager.TacticChangeSection, Economy.Atomic(TacticData));
            server.Actions["tactic.refillweapon"] = Economy.Atomic(RefillWeapon);
            server.Actions["tactic.cardlevelup"] = Economy.Atomic(CardLevelUp);
            server.Actions["popup.buyweapon"] = Economy.Atomic(BuyWeapon);
        }

        /// <summary>Seats hold members (or no one) and owned weapons (or the default knife); cards
        /// are owned ones.</summary>
        private static JToken TacticData(ActionContext context)
        {
            JArray seats = context.ActData["SeatLineup"] as JArray;
            JObject cardLineup = context.ActData["CardLineup"] as JObject;
            if (seats == null || cardLineup == null)
            {
                throw Economy.Refuse("no lineup");
            }
            JObject team = Economy.Team(context);
            JObject weapons = (JObject)Economy.Inventory(context)["WeaponList"];
            JObject cards = (JObject)Economy.Inventory(context)["CardList"];
            List<string> seated = new List<string>();
            foreach (JToken seat in seats)
            {
                string playerID = (string)seat["PlayerID"];
                if (!string.IsNullOrEmpty(playerID))
                {
                    if (seated.Contains(playerID) || !team["Members"].Any(m => (string)m == playerID))
                    {
                        throw Economy.Refuse("not a member " + playerID);
                    }
                    seated.Add(playerID);
                }
                foreach (JToken weapon in seat["Weapon"] ?? new JArray())
                {
                    string gid = (string)weapon;
                    if (!string.IsNullOrEmpty(gid) && weapons[gid] == null && !UtilWeapon.IsDefaultWeapon(gid))
                    {
                        throw Economy.Refuse("no weapon " + gid);
                    }
                }
            }
            foreach (JToken side in cardLineup.Properties().SelectMany(p => p.Value.Children<JProperty>()).Select(p => p.Value))
            {
                foreach (JToken card in side)
                {
                    if (cards[(string)card] == null)
                    {
                        throw Economy.Refuse("no card " + card);
                    }
                }
            }

            int removed = 0;
            foreach (JToken seat in team["SeatLineup"])
            {
                string playerID = (string)seat["PlayerID"];
                if (!string.IsNullOrEmpty(playerID) && !seated.Contains(playerID))
                {
                    removed++;
                }
            }
            JObject charData = Economy.CharData(context);
            int synergy = (int)charData["Synergy"];
            charData["Synergy"] = (int)Math.Ceiling(synergy - removed * synergy / 5f);
            team["SeatLineup"] = seats.DeepClone();
            team["CardLineup"] = cardLineup.DeepClone();
            return new JObject();
        }

        /// <summary>Each weapon back to MaxDurability; those with no RefillPrice are left.</summary>
        private static JToken RefillWeapon(ActionContext context)
        {
            JObject weapons = (JObject)Economy.Inventory(context)["WeaponList"];
            int maxDurability = (int)context.Server.Data.Content["StaticConfig"]["General"]["MaxDurability"];
            List<JObject> refilled = new List<JObject>();
            int price = 0;
            foreach (JToken gid in context.ActData["WeaponGIDs"] ?? new JArray())
            {
                JObject weapon = weapons[(string)gid] as JObject;
                if (weapon == null)
                {
                    throw Economy.Refuse("no weapon " + gid);
                }
                int refillPrice = (int)context.Server.Data.Find("GameWeapons", "WeaponID", (string)weapon["WeaponID"])["RefillPrice"];
                int lost = maxDurability - (int)weapon["Durability"];
                if (refillPrice > 0 && lost > 0)
                {
                    price += lost * refillPrice;
                    refilled.Add(weapon);
                }
            }
            Economy.Pay(context, "BCoins", price);
            foreach (JObject weapon in refilled)
            {
                weapon["Durability"] = maxDurability;
            }
            return new JObject();
        }

        private static JToken CardLevelUp(ActionContext context)
        {
            string cardID = Economy.Field(context, "CardID");
            JObject card = Economy.Inventory(context)["CardList"][cardID] as JObject;
            JToken data = context.Server.Data.Find("GameCards", "CardID", cardID);
            if (card == null || data == null)
            {
                throw Economy.Refuse("no card " + cardID);
            }
            JToken conf = context.Server.Data.Content["StaticConfig"]["Cards"];
            int rarity = (int)data["Rarity"];
            int level = (int)card["Level"];
            if (level >= (int)conf["LevelLimit"][rarity])
            {
                throw Economy.Refuse("card at its top level");
            }
            int amount = (int)conf["UpgradeAmount"][rarity][level - 1];
            if ((int)card["Amount"] < amount)
            {
                throw Economy.Refuse("not enough cards");
            }
            Economy.Pay(context, "BCoins", (int)conf["UpgradeBCoins"][rarity][level - 1]);
            card["Amount"] = (int)card["Amount"] - amount;
            card["Level"] = level + 1;
            return new JObject
            {
                { "Amount", card["Amount"] },
                { "Level", card["Level"] },
                { "BCoins", Economy.CharData(context)["BCoins"] },
            };
        }

        /// <summary>BuyMethod 2 pays Gems, any other BCoins (PopupBuyWeapon): the shop price of
        /// the currency, discounted, times the durability bought.</summary>
        private static JToken BuyWeapon(ActionContext context)
        {
            string weaponID = Economy.Field(context, "WeaponID");
            int durability = (int)context.ActData["Durability"];
            JToken item = context.Server.Data.Find("GameItemShop", "ItemID", weaponID);
            if (item == null || (int)item["ClassType"] != 1 || durability <= 0)
            {
                throw Economy.Refuse("not for sale " + weaponID);
            }
            string currency = (int)context.ActData["BuyMethod"] == 2 ? "Gems" : "BCoins";
            int unit = ShopPrice(context, item, currency);
            if (unit <= 0)
            {
                throw Economy.Refuse("no " + currency + " price");
            }
            Economy.Pay(context, currency, unit * durability);
            string gid = Economy.AddWeapon(context, weaponID, durability);
            JObject charData = Economy.CharData(context);
            return new JObject
            {
                { "NewWeaponGID", gid },
                { "NewWeaponInvData", Economy.Inventory(context)["WeaponList"][gid].DeepClone() },
                { "BCoins", charData["BCoins"] },
                { "Gems", charData["Gems"] },
            };
        }

        /// <summary>An item's unit price in one currency, less the ShopDiscount percentage set for
        /// that currency, rounded up (GameItemShopData.CalculatePrice).</summary>
        public static int ShopPrice(ActionContext context, JToken item, string currency)
        {
            int price = (int)item["Price"][currency];
            JToken discount = context.Server.Data.Content["DynamicConfig"]["ShopDiscount"][(string)item["ItemID"]];
            int percent = discount != null ? (int)discount[currency] : 0;
            return percent > 0 ? (int)Math.Ceiling((100 - percent) / 100f * price) : price;
        }
    }
}
