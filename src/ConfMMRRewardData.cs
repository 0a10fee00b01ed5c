/*
 * Describes one MMR reward: GCash, Gems and at most one extra item. The kind of extra item is
 * found by checking the fields of Others in a fixed priority order: weapon, then GH skin, then
 * match skin, then furniture. GetOtherRewardName uses that kind to look the id up in the matching
 * collection singleton and returns its display name, or an empty string when there is no extra
 * item.
 */
namespace TELVILIO
{
    public class ConfMMRRewardData
    {
        public enum AdditionalType {
            NO_REWARD,
            WEAPON_TYPE,
            GHSKIN_TYPE,
            MATCHSKIN_TYPE,
            FURNITURE_TYPE
        }

        public class OtherReward
        {
            public WeaponReward Weapon;
            public string GHSkinID;
            public string MatchSkinID;
            public string FurnitureID;
        }

        public class WeaponReward
        {
            public string WeaponID;
            public int Durability;
        }

        public int GCash;
        public int Gems;
        public OtherReward Others;

        /// <summary>
        /// Only the first filled field counts. For example, when both Weapon and FurnitureID are
        /// set, the result is WEAPON_TYPE and the furniture is ignored. Others must be non-null, or
        /// a NullReferenceException is thrown.
        /// </summary>
        public AdditionalType GetRewardType()
        {
            // Weapon is an object, so only null is checked here; the string ids are treated as
            // absent when null or empty.
            if (Others.Weapon != null)
            {
                return AdditionalType.WEAPON_TYPE;
            }
            if (!string.IsNullOrEmpty(Others.GHSkinID))
            {
                return AdditionalType.GHSKIN_TYPE;
            }
            if (!string.IsNullOrEmpty(Others.MatchSkinID))
            {
                return AdditionalType.MATCHSKIN_TYPE;
            }
            if (!string.IsNullOrEmpty(Others.FurnitureID))
            {
                return AdditionalType.FURNITURE_TYPE;
            }
            return AdditionalType.NO_REWARD;
        }

        public string GetOtherRewardName()
        {
            switch (GetRewardType())
            {
                case AdditionalType.NO_REWARD:
                    return string.Empty;

                case AdditionalType.WEAPON_TYPE:
                    // Each case reads the name straight from the collection's GetData result for
                    // the stored id.
                    GameWeaponBase reward = CollectionWeapons.GetInstance().GetData(Others.Weapon.WeaponID);
                    return reward.Name;

                case AdditionalType.GHSKIN_TYPE:
                    GamePellanoCostumeData ghSkin = CollectionPellanoCostumes.GetInstance().GetData(Others.GHSkinID);
                    return ghSkin.Name;

                case AdditionalType.FURNITURE_TYPE:
                    GameFurnitureData furniture = CollectionFurnitures.GetInstance().GetData(Others.FurnitureID);
                    return furniture.Name;

                case AdditionalType.MATCHSKIN_TYPE:
                    GameMatchCostumeData matchSkin = CollectionMatchCostumes.GetInstance().GetData(Others.MatchSkinID);
                    return matchSkin.Name;
            }
            // The compiler needs this return because a switch over an enum does not count as
            // covering every path.
            return string.Empty;
        }
    }
}
