// Stands in for the game's server: one user as the server keeps it (in memory): account,
// password, session and the user details that initialdata.get sends (UserDetails' seven keys).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class User
    {
        public User()
        {
            DoneActIds = new HashSet<string>();
        }

        public string UserID;
        public string Password;
        public string SessKey;
        public int Created;
        public int LastLogin;
        public bool Banned;
        /// <summary>The server day (Unix days) the user's daily deals were drawn on.</summary>
        public int DealsDay;

        /// <summary>UserCharData, UserPlayerList, UserInventory, UserMission, UserNews, UserPellano, UserCup.</summary>
        public JObject Details;

        /// <summary>ActIds already run, so a re-sent batch does not run its actions twice.</summary>
        public HashSet<string> DoneActIds { get; private set; }

        /// <summary>The account part of the login replies (BaseUserAccountData).</summary>
        public JObject Account()
        {
            return new JObject
            {
                { "UserID", UserID },
                { "BannedStatus", new JObject { { "Status", Banned }, { "Reason", string.Empty } } },
                { "IsGuest", false },
                { "CustomServer", 0 },
                { "UserName", (string)Details["UserCharData"]["UserName"] },
                { "Created", Created },
                { "LastLogin", LastLogin },
            };
        }
    }
}
