/*
 * Wraps two gacha purchase paths as RequestManager actions whose replies are read as a list of
 * SelfUserPlayerData and passed straight to the caller: a shop purchase keyed by shop code with a
 * free-mode flag, and a ticket use keyed by ticket id.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class GachaRequestHandler
    {
        public class PlayerGachaRequestData : RequestManager.ActionData
        {
            public string ShopCode;
            public bool FreeMode;
        }

        public class PlayerTicketRequestData : RequestManager.ActionData
        {
            public string TicketID;
        }

        public static void SendShopGachaRequest(string shopCode, bool freeMode, Action<List<SelfUserPlayerData>> callback)
        {
            // Logs the tutorial funnel step on every shop gacha request, before the payload is
            // built and whatever the shop code or free mode.
            AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_gachapremium");

            PlayerGachaRequestData data = new PlayerGachaRequestData();
            data.ShopCode = shopCode;
            data.FreeMode = freeMode;

            string action = "gacha.buy_gachashop";

            RequestManager manager = RequestManager.GetInstance();

            manager.ActionRequest<List<SelfUserPlayerData>>(action, data, callback);
        }

        public static void SendTicketGachaRequest(string ticketID, Action<List<SelfUserPlayerData>> callback)
        {
            PlayerTicketRequestData data = new PlayerTicketRequestData();
            data.TicketID = ticketID;

            string action = "gacha.use_gachaticket";

            RequestManager manager = RequestManager.GetInstance();

            manager.ActionRequest<List<SelfUserPlayerData>>(action, data, callback);
        }
    }
}
