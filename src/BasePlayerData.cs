/*
 * Holds a player's identity, appearance, costume and weapon loadout, and derives a rarity class
 * and default costume from the player type. The rarity class is looked up in SystemStatic's
 * general config on every read, except that type "PMIS" is always "Ordinary". PlayerWeapon keeps
 * five slots that can be read and written by field name or by index 0 to 4.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class BasePlayerData
    {
        public class GHPlayerSpriteData
        {
            public GHMeshData Avatar;
            public GHCostumeData Costume;
        }

        public class GHMeshData
        {
            public int FaceType;
            public int SkinColor;
            public int HairType;
            public int HairColor;
        }
        public class GHCostumeData
        {
            public string Shirt;
            public string Short;
            public string Shoes;
            public string Head;
        }

        public class MatchPlayerSpriteData
        {
            public MatchPlayerSide Costume;
        }

        public class MatchPlayerSide
        {
            public string CT;
            public string Tero;
        }

        /// <summary>
        /// Recomputed on each read, so it needs SystemStatic's General config loaded and a non-null
        /// PlayerType.
        /// </summary>
        public string RarityClass
        {
            get { return GetRarityClass(); }
        }

        /// <summary>
        /// Maps the rarity class to a costume id: for example, a type mapped to "God" gives
        /// "Platinum". An unrecognized class logs an error and returns null, so callers must handle
        /// null.
        /// </summary>
        public string GetDefaultCostumeID()
        {
            // Checked before RarityClass, so a "PMIS" player never reaches the config lookup.
            if (PlayerType.Equals("PMIS"))
            {
                return "Ordinary";
            }

            switch (RarityClass)
            {
                case "Ordinary":
                    return "Ordinary";
                case "Bronze":
                    return "Bronze";
                case "Silver":
                    return "Silver";
                case "Gold":
                    return "Gold";
                case "God":
                case "Platinum":
                    return "Platinum";
                default:
                    Debug.LogError("Rarity Class not recognized.");
                    return null;
            }
        }

        public class PlayerWeapon
        {
            /// <summary>
            /// Matches the five slots that the indexer accepts at indexes 0 through 4.
            /// </summary>
            public const int AttributeWeaponCount = 0x5;

            public string Main;

            public string Secondary;

            public string Knife;

            public string Explosive1;

            public string Explosive2;

            public PlayerWeapon()
            {
            }

            /// <summary>
            /// Copies the five slot ids one by one; a null argument throws.
            /// </summary>
            public PlayerWeapon(PlayerWeapon weapon)
            {
                Main = weapon.Main;
                Secondary = weapon.Secondary;
                Knife = weapon.Knife;
                Explosive1 = weapon.Explosive1;
                Explosive2 = weapon.Explosive2;
            }

            /// <summary>
            /// Skips null or empty slots, so the list holds 0 to 5 ids in slot order. For example,
            /// Main "a" and Knife "b" give ["a","b"], and list positions then no longer match the
            /// indexer's indexes.
            /// </summary>
            public List<string> GetData()
            {
                List<string> weaponGroup = new List<string>();
                if (!string.IsNullOrEmpty(Main))
                    weaponGroup.Add(Main);
                if (!string.IsNullOrEmpty(Secondary))
                    weaponGroup.Add(Secondary);
                if (!string.IsNullOrEmpty(Knife))
                    weaponGroup.Add(Knife);
                if (!string.IsNullOrEmpty(Explosive1))
                    weaponGroup.Add(Explosive1);
                if (!string.IsNullOrEmpty(Explosive2))
                    weaponGroup.Add(Explosive2);

                return weaponGroup;
            }

            /// <summary>
            /// Index order is Main, Secondary, Knife, Explosive1, Explosive2. An out-of-range index
            /// does not throw: the getter logs and returns an empty string, and the setter logs and
            /// leaves all slots unchanged.
            /// </summary>
            public string this[int weaponIndex]
            {
                get
                {
                    switch (weaponIndex)
                    {
                        case 0:
                            return Main;
                        case 1:
                            return Secondary;
                        case 2:
                            return Knife;
                        case 3:
                            return Explosive1;
                        case 4:
                            return Explosive2;
                        default:
                            Debug.LogError(string.Format("WeaponIndex: {0} not recognize.", weaponIndex));
                            return string.Empty;
                    }
                }
                set
                {
                    switch (weaponIndex)
                    {
                        case 0:
                            Main = value;
                            break;
                        case 1:
                            Secondary = value;
                            break;
                        case 2:
                            Knife = value;
                            break;
                        case 3:
                            Explosive1 = value;
                            break;
                        case 4:
                            Explosive2 = value;
                            break;
                        default:
                            Debug.LogError(string.Format("Weapontype: {0} not recognize.", weaponIndex));
                            return;
                    }
                }
            }
        }

        public string PlayerID;
        public string Name;
        public string Nationality;
        /// <summary>
        /// GenderInString renders true as "M" and false as "F".
        /// </summary>
        public bool Gender;
        public PlayerAttribute CurrentAttr;
        public MatchPlayerSpriteData MatchData;
        public GHPlayerSpriteData PellaNo;
        public string PlayerType;
        public string PlayerRole;
        public List<int> FavoriteWeapon;

        #region Property For Gender And RarityClass
        public string GenderInString()
        {
            return Gender ? "M" : "F";
        }

        private string GetRarityClass()
        {
            if (PlayerType.Equals("PMIS"))
            {
                return "Ordinary";
            }

            // The dictionary indexer throws KeyNotFoundException when PlayerType has no entry in
            // PlayerRarityClass.
            return SystemStatic.GetInstance().General.PlayerRarityClass[PlayerType];
        }
        #endregion
    }
}
