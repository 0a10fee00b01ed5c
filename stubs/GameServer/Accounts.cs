// Stands in for the game's server: the account actions. register_login makes a user (fresh
// UserID, the password it sent, a new user's data from the game data file), login_standard checks
// UserID + password ("#2004" when either is unknown, which the client answers with its
// recreate-account popup), and initialdata.get sends the config and the user's details (with
// today's deals).
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Accounts
    {
        public static void Register(Server server)
        {
            server.LoginActions["register_login"] = RegisterLogin;
            server.LoginActions["login_standard"] = LoginStandard;
            server.Actions["initialdata.get"] = InitialData;
        }

        private static JToken RegisterLogin(ActionContext context)
        {
            string password = (string)context.ActData["GeneratedPasswd"];
            if (string.IsNullOrEmpty(password))
            {
                throw Economy.Refuse("no password");
            }

            int now = Server.Now();
            User user = new User();
            do
            {
                user.UserID = "ess" + Guid.NewGuid().ToString("N").Substring(0, 21);
            }
            while (context.Server.Users.ContainsKey(user.UserID));
            user.Password = password;
            user.Created = now;
            user.Details = context.Server.Data.NewUserDetails(user.UserID, now);
            context.Server.Users[user.UserID] = user;

            JObject reply = Login(user, now);
            reply["HasPrevUserAccount"] = false;
            return reply;
        }

        private static JToken LoginStandard(ActionContext context)
        {
            User user;
            string userID = (string)context.ActData["UserID"];
            if (userID == null || !context.Server.Users.TryGetValue(userID, out user) || user.Password != (string)context.ActData["GeneratedPasswd"])
            {
                throw new ServerError(Server.ErrorExpected, new JObject());
            }
            if (user.Banned)
            {
                throw new ServerError(Server.ErrorBanned);
            }
            return Login(user, Server.Now());
        }

        /// <summary>A new session (ForceLogin: a session held elsewhere is dropped).</summary>
        private static JObject Login(User user, int now)
        {
            user.SessKey = Guid.NewGuid().ToString("N");
            user.LastLogin = now;
            return new JObject
            {
                { "UserAccount", user.Account() },
                { "SessKey", user.SessKey },
                { "RandSeed", new Random().Next() },
                { "RandCount", 0 },
                { "ServerTime", now },
                { "BaseServerTime", now },
                { "ServerTimezone", 0 },
            };
        }

        private static JToken InitialData(ActionContext context)
        {
            int now = Server.Now();
            GameData data = context.Server.Data;
            ShopActions.RenewDeals(context);
            return new JObject
            {
                { "ConfigData", data.ConfigData(now) },
                { "DynamicConfig", data.DynamicConfig() },
                { "UserDetails", context.User.Details },
            };
        }
    }
}
