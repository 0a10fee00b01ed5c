/*
 * Holds the profile of another user whose team arrives as JSON. Setting TeamData parses it into
 * the extended team type, marks bot users and records the member count. DataID exposes UserID for
 * BaseDataSystem.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace TELVILIO
{
    public class OtherUserCharData : ProfileUserCharData, BaseDataSystem
    {
        public bool IsBotUser { get; private set; }

        public string DataID
        {
            get { return (UserID); }
        }

        public class OtherUserTeamData : ProfileTeamData
        {
            public int MemberCount;
        }

        public override JToken TeamData
        {
            set
            {
                Team = value.ToObject<OtherUserTeamData>();
                // A "BotSeat" key marks the user as a bot: the card lineup is replaced by an empty
                // TeamCard and the seats come from BotSeat. The member count is then read from
                // "Members".
                if (value["BotSeat"] != null)
                {
                    IsBotUser = true;
                    Team.CardLineup = new ProfileTeamData.TeamCard();
                    Team.SeatLineup = value["BotSeat"].ToObject<List<ProfileTeamData.TeamSeat>>();
                }
                else
                {
                    IsBotUser = false;
                }

                (Team as OtherUserTeamData).MemberCount = value["Members"].ToObject<List<string>>().Count;
            }
        }

        public override int GetMemberCount()
        {
            // Team must have been set through TeamData so that the cast yields the extended type.
            return (Team as OtherUserTeamData).MemberCount;
        }
    }
}
