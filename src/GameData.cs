/*
 * Defines plain data shapes for shop offers, prices, leaderboards and match setup. Most are bare
 * field holders. ItemPrice adds indexers that derive a gems-only copy, a scaled copy, or a single
 * amount chosen by currency or by premium flag. MatchUserPlayer turns incoming weapon ids into
 * weapon records through CollectionWeapons at the moment its Weapon list is assigned.
 */
namespace TELVILIO
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    #region Gold Shop
    public class GoldShopData
    {
        public string IapID;
        public int BaseCredits;
        public int BonusCredits;
        public string Name;
    }
    #endregion

    public class ItemPrice
    {
        public int BCoins;
        public int GCash;
        public int Gems;

        public enum Key { Gem }

        /// <summary>
        /// A new price holding only the keyed currency of this one.
        /// </summary>
        public ItemPrice this[Key key]
        {
            get
            {
                ItemPrice part = new ItemPrice();
                // Key has only the Gem member, so the copy takes Gems and leaves BCoins and GCash
                // at zero.
                part.Gems = Gems;
                return part;
            }
        }

        public ItemPrice this[int multiplier]
        {
            get
            {
                // Each currency is scaled into a new object, leaving this one unchanged. For
                // example, 10 BCoins and 2 Gems times 3 gives 30 BCoins and 6 Gems. In the default
                // unchecked context, very large products wrap around.
                ItemPrice price = new ItemPrice();
                price.BCoins = BCoins * multiplier;
                price.Gems = Gems * multiplier;
                price.GCash = GCash * multiplier;
                return price;
            }
        }

        /// <summary>
        /// Premium always prices in Gems. Otherwise GCash wins if positive, then BCoins, and an
        /// all-zero price falls back to Gems. For example, GCash 0 with BCoins 50 gives BCoins.
        /// </summary>
        public EnumCurrency GetPriceType(bool IsPremium)
        {
            if (IsPremium) return EnumCurrency.Gems;
            if (GCash > 0) return EnumCurrency.GCash;
            if (BCoins > 0) return EnumCurrency.BCoins;
            return EnumCurrency.Gems;
        }

        public int this[EnumCurrency currency]
        {
            get
            {
                // Any currency other than GCash or BCoins reads Gems, including enum values this
                // switch does not name.
                switch (currency)
                {
                    case EnumCurrency.GCash: return GCash;
                    case EnumCurrency.BCoins: return BCoins;
                    default: return Gems;
                }
            }
        }

        public int this[bool isPremium]
        {
            get
            {
                if (isPremium) return Gems;
                // When not premium, BCoins is returned if positive, otherwise GCash is returned
                // even if it is zero. GetPriceType tests these in the opposite order, GCash first.
                return BCoins > 0 ? BCoins : GCash;
            }
        }
    }

    /// <summary>
    /// Holds the fields shared by a leaderboard row. The char and player variants each add a name,
    /// a nationality and their own id.
    /// </summary>
    public class BaseLeaderboardRank
    {
        public string Logo;
        public int Score;
    }
    public class LeaderboardCharRank : BaseLeaderboardRank
    {
        public string Name;
        public string Nationality;
        public string UserID;
    }
    public class LeaderboardPlayerRank : BaseLeaderboardRank
    {
        public string Name;
        public string Nationality;
        public BasePlayerData.GHMeshData Avatar;

        public string PlayerID;
    }

    /// <summary>
    /// Describes a match, with a home and away pair of user setups nested under UserData. Each
    /// setup carries character data, chosen players with their weapons, CT and TR card lists, and a
    /// furniture id list.
    /// </summary>
    public class MatchData
    {
        public string MatchID;
        public string Map;
        public int[] RandomSeeds;

        public int FirstSide;
        public int LastSide;

        public int RoundCount;
        public int CreatedTimestamp;

        public string UpdateKey;
        public string Type;

        public MatchSideData UserData;

        public class MatchSideData
        {
            public MatchUserData Home;
            public MatchUserData Away;
        }

        public class MatchUserData
        {
            public MatchUserCharData CharData;

            public List<MatchUserPlayer> SetPlayer;
            public MatchUserCard SetCard;

            public List<string> FurnitureList;
        }

        public class MatchUserPlayer
        {
            public OtherUserPlayerData Player;

            /// <summary>
            /// Excluded from JSON. Only the Weapon setter below builds it, replacing the whole list
            /// on each assignment.
            /// </summary>
            [JsonIgnore]
            public List<GameWeaponBase> WeaponSet;

            /// <summary>
            /// Write-only. When a list of weapon ids is assigned, each id is resolved through
            /// CollectionWeapons into WeaponSet, keeping the same positions.
            /// </summary>
            public List<string> Weapon
            {
                set
                {
                    WeaponSet = new List<GameWeaponBase>();
                    foreach (var wpnID in value)
                    {
                        // A null or empty id keeps its slot as a null entry, so WeaponSet index i
                        // always matches Weapon index i. For example, three ids with an empty one
                        // in the middle give three entries with null in the middle.
                        if (string.IsNullOrEmpty(wpnID))
                        {
                            WeaponSet.Add(null);
                        }
                        else
                        {
                            WeaponSet.Add(CollectionWeapons.GetInstance().GetData(wpnID));
                        }
                    }
                }
            }
        }

        public class MatchUserCard
        {
            public List<BaseUserCards> CT;
            public List<BaseUserCards> TR;
        }
    }
}
