/*
 * General game tunables deserialized as plain fields and nested types. BasePlayerData reads
 * PlayerRarityClass, and SystemStatic.GetRankLevel reads MaxRankLevel.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConfGeneral
    {
        public int MaxAttrGroup;
        public int MaxSynergy;
        public int MaxSynergyLevel;
        public int BonusCapacity;
        public int BaseExp;
        public int IncrementExp;
        public int MaxStamina;
        public int StaminaTime;
        public int MinStaminaTime;
        public int MaxAttr;
        public string DefaultKnife;
        public float PlayerSellMultiplier;
        public float ItemSellMultiplier;
        public string ScoutDefaultSoft;
        public string ScoutDefaultHard;
        public float FavWeaponMultiplier;
        /// <summary>
        /// Keys are player types and values are rarity class names, which
        /// BasePlayerData.GetDefaultCostumeID maps to costume ids. A type missing from this map
        /// throws in GetRarityClass.
        /// </summary>
        public Dictionary<string, string> PlayerRarityClass;
        public int FreeGold;
        public Dictionary<string, int> LevelupAttrInc;
        public float NormalGHSkinMultiplier;
        public float PremiumGHSkinMultiplier;
        public float PremiumMatchSkinMultiplier;
        public float BCoinsSellMultiplier;
        public float FurnitureSellMultiplier;
        public int MaxGHMember;
        public int MinGHMember;
        public int MaxDurability;
        public ConfRevealPotential RevealPotential;
        public int SkipChestMax;
        public int[] SkipChestHours;
        public int SkipChestAdvance;
        public string DefaultBaseFloorID;
        public string DefaultBaseWallID;
        public string SocketHostUrl;
        /// <summary>
        /// Returned by SystemStatic.GetRankLevel when no non-special rank's MMR range contains the
        /// given MMR.
        /// </summary>
        public int MaxRankLevel;

        /// <summary>
        /// Costs to unlock potential, keyed by string and given in BCoins and Gems, plus an unlock
        /// cooldown.
        /// </summary>
        public class ConfRevealPotential
        {
            public Dictionary<string, CurrencyData> UnlockPotential;
            public int UnlockCooldown;

            public class CurrencyData
            {
                public int BCoins;
                public int Gems;
            }
        }
    }
}
