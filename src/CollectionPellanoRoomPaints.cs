/*
 * Holds room paint records through the shared collection base and adds a query that returns, in
 * DataList order, every record the caller's predicate accepts.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;
    using System;

    public class CollectionPellanoRoomPaints : BaseCollectionSystem<CollectionPellanoRoomPaints, GamePellanoRoomPaintData>
    {
        public List<GamePellanoRoomPaintData> GetPellaNoPaintDataWhere(Predicate<GamePellanoRoomPaintData> predicate)
        {
            List<GamePellanoRoomPaintData> ret = new List<GamePellanoRoomPaintData>();

            foreach (var data in DataList)
            {
                // An empty DataList, or a predicate that accepts nothing, yields an empty list
                // rather than null.
                if (predicate(data))
                {
                    ret.Add(data);
                }
            }

            return ret;
        }
    }
}
