/*
 * Classifies costume IDs as built-in defaults, maps numeric slot codes and team strings to
 * EnumCostume, and turns empty or default IDs into concrete IDs. The four Pellano slot costumes
 * resolve their defaults through player data, taken from either SelfUserData or CollectionPlayer.
 * Match costumes (CT and Tero) resolve their defaults from a rarity class to fixed ID pairs. The
 * folder helpers turn slot and body-part enums into resource folder names and return an empty
 * string for anything unmapped. Most unrecognised inputs are logged through Debug.LogError and get
 * a fallback value instead of an exception.
 */
using UnityEngine;

namespace TELVILIO
{
    public class UtilCostume
    {
        /// <summary>
        /// Returns true when the ID is in either default set. costumeID must be non-null, because
        /// both checks call Equals on it.
        /// </summary>
        public static bool IsDefaultCostume(string costumeID)
        {
            return IsDefaultMatchCostume(costumeID) || IsDefaultGHCostume(costumeID);
        }

        /// <summary>
        /// Matches rarity-named IDs exactly and case-sensitively. GetProcessedGHCostumeID replaces
        /// any of these names with the player's own default costume ID.
        /// </summary>
        public static bool IsDefaultGHCostume(string costumeID)
        {
            return costumeID.Equals("Ordinary") ||
                costumeID.Equals("Bronze") ||
                costumeID.Equals("Gold") ||
                costumeID.Equals("Silver") ||
                costumeID.Equals("Platinum") ||
                costumeID.Equals("Platinum");
        }

        /// <summary>
        /// These three CT/T pairs are exactly the IDs GetProcessedMatchCostumeID returns for an
        /// empty costume ID, so its default outputs always pass this check.
        /// </summary>
        public static bool IsDefaultMatchCostume(string costumeID)
        {
            return costumeID.Equals("CMC0001") ||
                    costumeID.Equals("CMT0001") ||
                    costumeID.Equals("CMC0024") ||
                    costumeID.Equals("CMT0024") ||
                    costumeID.Equals("CMC0025") ||
                    costumeID.Equals("CMT0025");
        }

        /// <summary>
        /// Maps slot codes 1 to 4 onto the four Pellano values in that order. Any other code,
        /// including 0, logs an error and returns MatchCT.
        /// </summary>
        public static EnumCostume TypePellanoToEnum(int type)
        {
            switch (type)
            {
                case 1:
                    return EnumCostume.PellanoHead;
                case 2:
                    return EnumCostume.PellanoTorso;
                case 3:
                    return EnumCostume.PellanoBottom;
                case 4:
                    return EnumCostume.PellanoFootwear;
            }

            Debug.LogError("type not recognize.");

            return EnumCostume.MatchCT;
        }

        /// <summary>
        /// The comparison is case-sensitive, so "ct" is not recognised. An unknown team logs an
        /// error and returns PellanoHead.
        /// </summary>
        public static EnumCostume TypeMatchToEnum(string team)
        {
            if (team == "CT")
                return EnumCostume.MatchCT;

            if (team == "T")
                return EnumCostume.MatchTero;

            Debug.LogError("team not recognize.");

            return EnumCostume.PellanoHead;
        }

        /// <summary>
        /// Returns a non-default ID unchanged. An empty ID or a rarity placeholder becomes the
        /// player's default costume ID, and isSelf chooses where the player is looked up. Every
        /// Pellano slot gets that same default, so type only decides whether the slot is accepted.
        /// </summary>
        public static string GetProcessedGHCostumeID(string costumeID, EnumCostume type, string playerID, bool isSelf = true)
        {
            // Null and empty are handled first, so IsDefaultGHCostume is never called with null.
            if (!string.IsNullOrEmpty(costumeID))
            {
                if (IsDefaultGHCostume(costumeID))
                {
                    OtherUserPlayerData data;
                    if (isSelf)
                    {
                        data = SelfUserData.GetInstance().GetPlayer(playerID);
                    } else {
                        data = CollectionPlayer.GetInstance().GetData(playerID);
                    }

                    // A missing player gives an empty string, the same result callers get for an
                    // unrecognised type.
                    if (data == null)
                    {
                        Debug.LogError("playerID not found.");
                        return string.Empty;
                    }

                    // Match types and any other non-Pellano values log an error here and return an
                    // empty string.
                    switch (type)
                    {
                        case EnumCostume.PellanoHead:
                        case EnumCostume.PellanoTorso:
                        case EnumCostume.PellanoBottom:
                        case EnumCostume.PellanoFootwear:
                            return data.GetDefaultCostumeID();
                        default:
                            Debug.LogError("type not recognize.");
                            return string.Empty;
                    }
                    
                } 
                else
                {
                    return costumeID;
                }
            }
            else
            {
                // Mirrors the placeholder branch above, so an empty ID resolves to the same player
                // default.
                OtherUserPlayerData data;
                if (isSelf)
                {
                    data = SelfUserData.GetInstance().GetPlayer(playerID);
                } else {
                    data = CollectionPlayer.GetInstance().GetData(playerID);
                }

                if (data == null)
                {
                    Debug.LogError("playerID not found.");
                    return string.Empty;
                }

                switch (type)
                {
                    case EnumCostume.PellanoHead:
                    case EnumCostume.PellanoTorso:
                    case EnumCostume.PellanoBottom:
                    case EnumCostume.PellanoFootwear:
                        return data.GetDefaultCostumeID();
                    default:
                        Debug.LogError("type not recognize.");
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// An empty ID becomes a fixed default chosen by rarity and team. For example, "Platinum"
        /// with MatchCT gives "CMC0025", and with MatchTero gives "CMT0025". A non-empty ID is
        /// returned untouched.
        /// </summary>
        public static string GetProcessedMatchCostumeID(string rarityClass, string costumeID, EnumCostume type)
        {
            if (string.IsNullOrEmpty(costumeID)) //this is default costume
            {
                switch (rarityClass)
                {
                    case "Gold":
                        if (type == EnumCostume.MatchCT)
                            return "CMC0024";
                        else
                            return "CMT0024";
                    case "Platinum":
                        if (type == EnumCostume.MatchCT)
                            return "CMC0025";
                        else
                            return "CMT0025";
                    // Any other rarity, including null, gets the base pair. Every type other than
                    // MatchCT gets the T variant, not only MatchTero.
                    default:
                        if (type == EnumCostume.MatchCT)
                            return "CMC0001";
                        else
                            return "CMT0001";
                }
            }
            else
            {
                return costumeID;
            }
        }

        /// <summary>
        /// Maps a Pellano slot to its folder name. Other types log an error and return empty, so
        /// callers should check the result before building a path.
        /// </summary>
        public static string GetFolderCostume(EnumCostume type)
        {
            switch (type)
            {
                case EnumCostume.PellanoHead:
                    return "Head";
                case EnumCostume.PellanoTorso:
                    return "Shirt";
                case EnumCostume.PellanoBottom:
                    return "Short";
                case EnumCostume.PellanoFootwear:
                    return "Shoes";
            }

            Debug.LogError("type not recognize.");

            return string.Empty;
        }

        /// <summary>
        /// Unlike GetFolderCostume, an unmapped body part returns empty without logging anything.
        /// </summary>
        public static string GetFolderBodyPart(EnumBodyPart bodyPart)
        {
            switch (bodyPart)
            {
                case EnumBodyPart.Face:
                    return "Face";
                case EnumBodyPart.Hair:
                    return "Hair";
            }

            return string.Empty;
        }

        /// <summary>
        /// Pellano types log an error and are treated as not Tero.
        /// </summary>
        public static bool IsTero(EnumCostume type)
        {
            switch (type)
            {
                case EnumCostume.MatchCT:
                    return false;
                case EnumCostume.MatchTero:
                    return true;
            }

            Debug.LogError("type not recognize.");

            return false;
        }

        public static bool IsMatchType(EnumCostume type)
        {
           if (type == EnumCostume.MatchCT ||
               type == EnumCostume.MatchTero)
               return true;
           else
               return false;
        }

        public static string GenderString(bool isMale)
        {
            return isMale ? "M" : "F";
        }
    }
}
