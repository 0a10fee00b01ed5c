/*
 * A chest definition: its unlock time, a BCoin range, exp for the team and for all, and lists of
 * skin, card and weapon rewards, each with a Chance value. DataID returns ChestID, so the chest is
 * keyed by that id.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class GameChestData : BaseDataSystem
    {
        public class BCoinReward
        {
            public int Min;
            public int Max;
        }

        public class SkinReward
        {
            public string SkinType;
            public int Chance;
        }

        public class CardReward
        {
            public int Rarity;
            public int Count;
            public int Chance;
        }

        public class WeaponReward
        {
            public int Rarity;
            public int Chance;
        }
        public string ChestID;
        public string Name;
        public int UnlockTime;
        /// <summary>
        /// Min and Max bound the BCoins this chest gives.
        /// </summary>
        public BCoinReward BCoins;
        public int ExpTeam;
        public int ExpAll;
        public List<SkinReward> Skin;
        /// <summary>
        /// Each card entry gives a rarity, a count of cards and a Chance value.
        /// </summary>
        public List<CardReward> Card;
        public List<WeaponReward> Weapon;

        #region DataContent
        public string DataID
        {
            get { return this.ChestID; }
        }
		#endregion
	}
}
