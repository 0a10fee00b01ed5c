/*
 * Queries shop items held by the base collection, by level and by class type. A level cap comes
 * either from the caller or from the player's PellaNo MaxLevel read from SelfUserData. The typed
 * level query builds on the level-only one, so both apply the same cap. The two ID queries collect
 * ItemIDs into lists keyed by ClassType.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CollectionItemShop : BaseCollectionSystem<CollectionItemShop, GameItemShopData>
    {
        public List<GameItemShopData> GetItemByLevelRestriction(int addedLevel = 0)
        {
            // The cap is the live MaxLevel plus the offset. For example, MaxLevel 5 with
            // addedLevel 2 admits items with GHLevel up to 7, and a negative offset lowers the
            // cap.
            int maxLevel = SelfUserData.GetInstance().UserCharData.PellaNo.MaxLevel + addedLevel;

            List<GameItemShopData> ret = new List<GameItemShopData>();
            foreach (GameItemShopData data in DataList)
            {
                if (data.GHLevel <= maxLevel)
                {
                    ret.Add(data);
                }
            }

            return ret;
        }

        public List<GameItemShopData> GetItemByTypeWithLevelRestriction(int classType, int addedLevel = 0)
        {
            List<GameItemShopData> ret = new List<GameItemShopData>();
            // This filters the level-capped list a second time by class, so the cap and offset
            // behave exactly as in GetItemByLevelRestriction.
            List<GameItemShopData> mainData = GetItemByLevelRestriction(addedLevel);

            foreach (GameItemShopData data in mainData)
            {
                if (data.ClassType == classType)
                {
                    ret.Add(data);
                }
            }

            return ret;
        }

        /// <summary>
        /// There is no level cap here. Every item of the class is returned in DataList order, or an
        /// empty list if none match.
        /// </summary>
        public List<GameItemShopData> GetItemByType(int classType)
        {
            List<GameItemShopData> ret = new List<GameItemShopData>();
            foreach (GameItemShopData data in DataList)
            {
                if (data.ClassType == classType)
                {
                    ret.Add(data);
                }
            }

            return ret;
        }

        public Dictionary<int, List<string>> GetShopItemIDByLevel(int level)
        {
            Dictionary<int, List<string>> ret = new Dictionary<int, List<string>>();

            foreach (GameItemShopData data in DataList)
            {
                // Only items at exactly this level are collected, grouped by ClassType, and each
                // group keeps DataList order.
                if (data.GHLevel == level)
                {
                    if (ret.ContainsKey(data.ClassType))
                    {
                        ret[data.ClassType].Add(data.ItemID);
                    }
                    else
                    {
                        // The first matching item of a class creates that class's list, so a
                        // ClassType with no matches gets no key at all.
                        ret.Add(data.ClassType, new List<string>());
                        ret[data.ClassType].Add(data.ItemID);
                    }
                }
            }

            return ret;
        }

        public Dictionary<int, List<string>> GetShopItemIDUntilLevel(int level)
        {
            Dictionary<int, List<string>> ret = new Dictionary<int, List<string>>();

            foreach (GameItemShopData data in DataList)
            {
                // The cap is inclusive: for level 3, items at GHLevel 1, 2 and 3 all land in the
                // same class groups.
                if (data.GHLevel <= level)
                {
                    if (ret.ContainsKey(data.ClassType))
                    {
                        ret[data.ClassType].Add(data.ItemID);
                    }
                    else
                    {
                        ret.Add(data.ClassType, new List<string>());
                        ret[data.ClassType].Add(data.ItemID);
                    }
                }
            }

            return ret;
        }
    }
}
