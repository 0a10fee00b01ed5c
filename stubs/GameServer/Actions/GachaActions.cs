// Stands in for the game's server: the scout actions. gacha.buy_gachashop draws one player per
// entry of the shop's Pull list (ShopGacha in the dynamic config) for its price, or free once per
// FreeCooldown; gacha.use_gachaticket takes one ticket and draws PullCount players from the
// ticket's machine. Each machine is a pool in the game data file ("GachaPools": machine ID ->
// [{ Weight, Player }]); a drawn player is a copy of the pool's player under a new PlayerID with a
// seed of its own, and joins the members.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public static class GachaActions
    {
        public static void Register(Server server)
        {
            server.Actions["gacha.buy_gachashop"] = MiscActions.EndsSection(TutorialManager.RecruitSection, Economy.Atomic(BuyGachaShop));
            server.Actions["gacha.use_gachaticket"] = Economy.Atomic(UseGachaTicket);
        }

        private static JToken BuyGachaShop(ActionContext context)
        {
            string shopCode = Economy.Field(context, "ShopCode");
            JToken shop = context.Server.Data.Content["DynamicConfig"]["ShopGacha"][shopCode];
            if (shop == null)
            {
                throw Economy.Refuse("no shop " + shopCode);
            }
            List<string> pull = shop["Pull"].Values<string>().ToList();
            Check(context, pull);
            if ((bool?)context.ActData["FreeMode"] == true)
            {
                JObject free = (JObject)Economy.CharData(context)["AdditionalData"]["FreeShopGacha"];
                int now = Server.Now();
                int cooldown = (int)shop["FreeCooldown"];
                if (cooldown <= 0 || (free[shopCode] != null && (int)free[shopCode] > now))
                {
                    throw Economy.Refuse("no free draw of " + shopCode);
                }
                free[shopCode] = now + cooldown;
            }
            else
            {
                Economy.Pay(context, shop["Price"]);
            }
            return Draw(context, pull);
        }

        private static JToken UseGachaTicket(ActionContext context)
        {
            string ticketID = Economy.Field(context, "TicketID");
            JToken ticket = context.Server.Data.Content["DynamicConfig"]["TicketGacha"].FirstOrDefault(t => (string)t["TicketID"] == ticketID);
            JObject tickets = (JObject)Economy.Inventory(context)["TicketList"];
            if (ticket == null || tickets[ticketID] == null || (int)tickets[ticketID] < 1)
            {
                throw Economy.Refuse("no ticket " + ticketID);
            }
            List<string> pull = Enumerable.Repeat((string)ticket["MachineID"], (int)ticket["PullCount"]).ToList();
            Check(context, pull);
            tickets[ticketID] = (int)tickets[ticketID] - 1;
            return Draw(context, pull);
        }

        /// <summary>Each machine has a pool, and the draw fits the team (MaxMembers), as the scout
        /// screens check.</summary>
        private static void Check(ActionContext context, List<string> machines)
        {
            foreach (string machine in machines)
            {
                JArray pool = context.Server.Data.Content["GachaPools"][machine] as JArray;
                if (pool == null || pool.Count == 0)
                {
                    throw Economy.Refuse("no pool " + machine);
                }
            }
            JObject team = Economy.Team(context);
            if (((JArray)team["Members"]).Count + machines.Count > (int)team["MaxMembers"])
            {
                throw Economy.Refuse("team full");
            }
        }

        /// <summary>One player from each machine's pool, by weight: the bare array the client reads.</summary>
        private static JArray Draw(ActionContext context, List<string> machines)
        {
            JArray drawn = new JArray();
            JArray players = Economy.Players(context);
            JArray members = (JArray)Economy.Team(context)["Members"];
            foreach (string machine in machines)
            {
                JArray pool = (JArray)context.Server.Data.Content["GachaPools"][machine];
                JToken entry = Economy.PickByWeight(pool, e => (int)e["Weight"]);
                JObject player = (JObject)entry["Player"].DeepClone();
                player["PlayerID"] = Economy.NewKey("ply", id => players.Any(p => (string)p["PlayerID"] == id));
                player["Potential"]["RandSeeds"] = Economy.Random(int.MaxValue);
                player["Potential"]["RandCount"] = 0;
                players.Add(player);
                members.Add(player["PlayerID"]);
                drawn.Add(player.DeepClone());
            }
            return drawn;
        }
    }
}
