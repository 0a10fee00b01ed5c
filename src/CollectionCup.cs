/*
 * Holds GameCup records through the shared collection base and adds a cup count plus a filter that
 * returns, in DataList order, the cups whose Type equals a given string.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;

    public class CollectionCup : BaseCollectionSystem<CollectionCup, GameCup>
    {
        public int TotalCupCount
        {
            get
            {
                // A null DataList counts as zero cups rather than throwing.
                return DataList != null ? DataList.Count : 0;
            }
        }

        public List<GameCup> GetCupsByType(string type)
        {
            List<GameCup> cupFiltered = new List<GameCup>();
            for (int i = 0; i < DataList.Count; i++)
            {
                var cup = DataList[i];
                // string.Equals here is ordinal and case-sensitive, so types differing only in
                // letter case do not match.
                if (cup.Type.Equals(type))
                {
                    cupFiltered.Add(cup);
                }
            }

            return cupFiltered;
        }
    }
}
