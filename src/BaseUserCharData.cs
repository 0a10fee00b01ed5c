/*
 * Holds the base character fields for a user, with nested team and MMR records that the profile,
 * match and other-user types reuse.
 */
namespace TELVILIO
{
    public class BaseUserCharData
    {
        public string UserID;
        public string UserName;
        public string Nationality;
        public MMR MMRData;
        public int Synergy;

        public class BaseUserTeamData
        {
            public string Name;
            public string Logo;
            public string PIN;
            public int Win;
            public int TotalPlay;
        }

        public class MMR
        {
            public int Value;
            public int HighestValue;
            public int Level;
        }
    }
}
