/*
 * Holds character and player data for match use: the character form carries a team with a name and
 * logo, and the player form reads its avatar from PellaNo.
 */
using System;

namespace TELVILIO
{
    public class MatchUserCharData : BaseUserCharData
    {
        public BaseUserTeamData TeamData;

        public MatchUserCharData()
        {
        }

        /// <summary>
        /// Sets only the team name, logo, nationality and user ID. The other team and character
        /// fields keep their defaults.
        /// </summary>
        public MatchUserCharData(string userID, string TeamName, string logo, string nationality)
        {
            TeamData = new BaseUserTeamData();
            TeamData.Name = TeamName;
            TeamData.Logo = logo;
            Nationality = nationality;
            UserID = userID;
        }
    }

    [Serializable]
    public class MatchUserPlayerData : OtherUserPlayerData
    {
        public BasePlayerData.GHMeshData Avatar
        {
            // Throws if PellaNo is null.
            get { return (PellaNo.Avatar); }
        }
    }
}
