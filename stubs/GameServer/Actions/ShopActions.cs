// Stands in for the game's server: the shop and warehouse actions. shop.buybundle (refused when
// the price is "Real": the stand-in takes no payment), shop.buydeals (today's deals, once each;
// RenewDeals draws them anew each day when the user's data is sent),
// shop.buyexchange, shop.buycardpack (one card per ItemProbability slot: a rarity by its chance,
// a card of that rarity, its count), popup.buyskin (the shop price per copy, with its discount),
// and the sales popup.sellweapon (price x BCoinsSellMultiplier x durability) and popup.sellskin
// (GameItemShopData.GetSkinSellPrice), each taking its price and giving what it sells.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class ShopActions
    {
        private const int Day = 86400;

        public static void Register(Server server)
        {
            server.Actions["shop.buybundle"] = Economy.Atomic(BuyBundle);
            server.Actions["shop.buydeals"] = MiscActions.EndsSection(TutorialManager.RotationShopSection, Economy.Atomic(BuyDeals));
            server.Actions["shop.buyexchange"] = Economy.Atomic(BuyExchange);
            server.Actions["shop.buycardpack"] = Economy.Atomic(BuyCardPack);
            server.Actions["popup.buyskin"] = Economy.Atomic(BuySkin);
            server.Actions["popup.sellweapon"] = Economy.Atomic(SellWeapon);
            server.Actions["popup.sellskin"] = Economy.Atomic(SellSkin);
        }

        /// <summary>A bundle on sale (ShopBundle), a one-time one not bought before.</summary>
        private static JToken BuyBundle(ActionContext context)
        {
            string bundleID = Economy.Field(context, "BundleID");
            JToken bundle = context.Server.Data.Find("GameBundle", "BundleID", bundleID);
            JArray bought = (JArray)Economy.CharData(context)["AdditionalData"]["BoughtBundles"];
            if (bundle == null || !context.Server.Data.Content["DynamicConfig"]["ShopBundle"].Any(b => (string)b == bundleID))
            {
                throw Economy.Refuse("no bundle " + bundleID);
            }
            if ((bool)bundle["OneTime"] && bought.Any(b => (string)b == bundleID))
            {
                throw Economy.Refuse("bundle bought before");
            }
            Economy.Pay(context, bundle["Price"]);
            if ((bool)bundle["OneTime"])
            {
                bought.Add(bundleID);
            }
            JObject claim = Economy.NewClaim();
            foreach (JToken reward in bundle["BundleContent"])
            {
                Economy.Give(context, reward, claim);
            }
            return claim;
        }

        /// <summary>The user's deals, drawn anew (none bought) once the server day (UTC) they were
        /// drawn on is over: a deal per SlotNo by Weight (GameDeals), and for a "RandomCard" deal a
        /// card of its rarity, which the client reads from ExtraData. While the tutorial's shop
        /// step is ahead, the tutorial's deal (which the tutorial buys) holds its slot.</summary>
        public static void RenewDeals(ActionContext context)
        {
            int today = Server.Now() / Day;
            if (context.User.DealsDay == today)
            {
                return;
            }
            context.User.DealsDay = today;
            JObject charData = Economy.CharData(context);
            bool tutorial = (int)charData["Tutorial"]["Progress"] < TutorialManager.RotationShopSection;
            JArray list = new JArray();
            JObject extra = new JObject();
            foreach (IGrouping<int, JToken> slot in context.Server.Data.Content["DataContent"]["GameDeals"].GroupBy(d => (int)d["SlotNo"]).OrderBy(g => g.Key))
            {
                JToken deal = slot.FirstOrDefault(d => tutorial && (string)d["DealID"] == ConstTutorial.DealTutorial)
                    ?? Economy.PickByWeight(slot, d => (int)d["Weight"]);
                list.Add(deal["DealID"]);
                if ((string)deal["Content"]["RewardType"] == "RandomCard")
                {
                    extra[(string)deal["DealID"]] = CardOfRarity(context, (string)deal["Content"]["ExtraData"]["Rarity"])["CardID"];
                }
            }
            charData["DailyDeals"] = new JObject { { "ListDeals", list }, { "ExtraData", extra }, { "BoughtDeals", new JArray() } };
        }

        /// <summary>One of the user's deals of the day, once; a "RandomCard" is the card the day's
        /// deals name for it (GameDeals.GetContent).</summary>
        private static JToken BuyDeals(ActionContext context)
        {
            string dealID = Economy.Field(context, "DealID");
            JObject deals = (JObject)Economy.CharData(context)["DailyDeals"];
            JToken deal = context.Server.Data.Find("GameDeals", "DealID", dealID);
            if (deal == null || !deals["ListDeals"].Any(d => (string)d == dealID))
            {
                throw Economy.Refuse("no deal " + dealID);
            }
            if (deals["BoughtDeals"].Any(d => (string)d == dealID))
            {
                throw Economy.Refuse("deal bought before");
            }
            Economy.Pay(context, deal["Price"]);
            ((JArray)deals["BoughtDeals"]).Add(dealID);
            JToken content = deal["Content"];
            if ((string)content["RewardType"] == "RandomCard")
            {
                content = new JObject
                {
                    { "RewardType", "TacticCard" },
                    { "Value", content["Value"] },
                    { "ExtraData", new JObject { { "ItemID", deals["ExtraData"][dealID] }, { "Rarity", content["ExtraData"]["Rarity"] } } },
                };
            }
            JObject claim = Economy.NewClaim();
            Economy.Give(context, content, claim);
            return claim;
        }

        private static JToken BuyExchange(ActionContext context)
        {
            string exchangeID = Economy.Field(context, "ExchangeID");
            JToken exchange = context.Server.Data.Find("GameExchange", "ExchangeID", exchangeID);
            if (exchange == null)
            {
                throw Economy.Refuse("no exchange " + exchangeID);
            }
            Economy.Pay(context, exchange["Price"]);
            Economy.Give(context, exchange["Content"], Economy.NewClaim());
            return new JObject();
        }

        private static JToken BuyCardPack(ActionContext context)
        {
            string packCode = Economy.Field(context, "PackCode");
            JToken pack = context.Server.Data.Content["DynamicConfig"]["CardGacha"][packCode];
            if (pack == null)
            {
                throw Economy.Refuse("no pack " + packCode);
            }
            Economy.Pay(context, "Gems", (int)pack["Gems"]);
            JArray rewards = new JArray();
            foreach (JObject slot in pack["ItemProbability"])
            {
                JProperty picked = (JProperty)Economy.PickByWeight(slot.Properties(), p => (int)((JProperty)p).Value[0]);
                JToken card = CardOfRarity(context, picked.Name);
                JObject reward = new JObject
                {
                    { "RewardType", "TacticCard" },
                    { "Value", picked.Value[1] },
                    { "ExtraData", new JObject { { "ItemID", card["CardID"] }, { "Rarity", card["Rarity"] } } },
                };
                Economy.Give(context, reward, null);
                rewards.Add(reward);
            }
            return rewards;
        }

        /// <summary>A card of the game data of that rarity, drawn at random.</summary>
        private static JToken CardOfRarity(ActionContext context, string rarity)
        {
            List<JToken> cards = context.Server.Data.Content["DataContent"]["GameCards"].Where(c => (string)c["Rarity"] == rarity).ToList();
            if (cards.Count == 0)
            {
                throw Economy.Refuse("no card of rarity " + rarity);
            }
            return cards[Economy.Random(cards.Count)];
        }

        /// <summary>Amount copies of a skin (match skin or pellano costume) at the unit price of
        /// the BuyMethod's currency (1 BCoins, 2 Gems, 4 GCash).</summary>
        private static JToken BuySkin(ActionContext context)
        {
            string costumeID = Economy.Field(context, "CostumeID");
            int amount = (int)context.ActData["Amount"];
            JToken item = context.Server.Data.Find("GameItemShop", "ItemID", costumeID);
            int classType = item != null ? (int)item["ClassType"] : 0;
            if ((classType != 2 && classType != 3) || amount <= 0)
            {
                throw Economy.Refuse("not for sale " + costumeID);
            }
            int method = (int)context.ActData["BuyMethod"];
            string currency = method == 1 ? "BCoins" : method == 2 ? "Gems" : method == 4 ? "GCash" : null;
            int unit = currency != null ? TacticActions.ShopPrice(context, item, currency) : 0;
            if (unit <= 0)
            {
                throw Economy.Refuse("no price for method " + method);
            }
            Economy.Pay(context, currency, unit * amount);
            bool isMatch = classType == 2;
            Economy.AddCostume((JObject)Economy.Inventory(context)[isMatch ? "MatchSkinList" : "PellanoCostumeList"], costumeID, amount);
            JObject charData = Economy.CharData(context);
            return new JObject
            {
                { "MatchSkinID", isMatch ? costumeID : string.Empty },
                { "GHSkinID", isMatch ? string.Empty : costumeID },
                { "Amount", amount },
                { "BCoins", charData["BCoins"] },
                { "Gems", charData["Gems"] },
                { "GCash", charData["GCash"] },
            };
        }

        private static JToken SellWeapon(ActionContext context)
        {
            string gid = Economy.Field(context, "WeaponGID");
            JObject weapons = (JObject)Economy.Inventory(context)["WeaponList"];
            JObject weapon = weapons[gid] as JObject;
            if (weapon == null)
            {
                throw Economy.Refuse("no weapon " + gid);
            }
            JToken item = context.Server.Data.Find("GameItemShop", "ItemID", (string)weapon["WeaponID"]);
            if (item == null)
            {
                throw Economy.Refuse("not sold " + weapon["WeaponID"]);
            }
            float multiplier = (float)context.Server.Data.Content["StaticConfig"]["General"]["BCoinsSellMultiplier"];
            int price = (int)Math.Ceiling((int)item["Price"]["BCoins"] * multiplier * (int)weapon["Durability"]);
            weapons.Remove(gid);
            foreach (JToken seat in Economy.Team(context)["SeatLineup"])
            {
                foreach (JValue slot in seat["Weapon"])
                {
                    if ((string)slot == gid)
                    {
                        slot.Value = string.Empty;
                    }
                }
            }
            Economy.Earn(context, "BCoins", price);
            return new JObject { { "WeaponGID", gid }, { "BCoins", Economy.CharData(context)["BCoins"] }, { "Price", price } };
        }

        /// <summary>Only copies nobody wears can be sold.</summary>
        private static JToken SellSkin(ActionContext context)
        {
            string costumeID = Economy.Field(context, "CostumeID");
            int amount = (int)context.ActData["Amount"];
            JToken item = context.Server.Data.Find("GameItemShop", "ItemID", costumeID);
            int classType = item != null ? (int)item["ClassType"] : 0;
            bool isMatch = classType == 2;
            JObject entry = classType == 2 || classType == 3 ? Economy.Inventory(context)[isMatch ? "MatchSkinList" : "PellanoCostumeList"][costumeID] as JObject : null;
            if (entry == null || amount <= 0 || (int)entry["Amount"] - ((JArray)entry["PlayerList"]).Count < amount)
            {
                throw Economy.Refuse("cannot sell " + amount + " " + costumeID);
            }
            JToken general = context.Server.Data.Content["StaticConfig"]["General"];
            JToken price = item["Price"];
            string currency;
            int value;
            if ((int)price["BCoins"] > 0)
            {
                currency = "BCoins";
                value = (int)Math.Ceiling(amount * (int)price["BCoins"] * (float)general["BCoinsSellMultiplier"]);
            }
            else if ((int)price["GCash"] > 0)
            {
                currency = "GCash";
                value = (int)Math.Ceiling(amount * (int)price["GCash"] * (float)general["NormalGHSkinMultiplier"]);
            }
            else
            {
                currency = isMatch ? "BCoins" : "GCash";
                value = (int)Math.Ceiling(amount * (int)price["Gems"] * (float)general[isMatch ? "PremiumMatchSkinMultiplier" : "PremiumGHSkinMultiplier"]);
            }
            entry["Amount"] = (int)entry["Amount"] - amount;
            if ((int)entry["Amount"] == 0)
            {
                entry.Parent.Remove();
            }
            Economy.Earn(context, currency, value);
            JObject charData = Economy.CharData(context);
            return new JObject
            {
                { "CostumeID", costumeID },
                { "CostumeAmount", amount },
                { "BCoins", charData["BCoins"] },
                { "GCash", charData["GCash"] },
                { "Price", value },
            };
        }
    }
}
