/*
 * Holds furniture records through the shared collection base and adds a query that returns, in
 * DataList order, every record the caller's predicate accepts.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;
    using System;

    public class CollectionFurnitures : BaseCollectionSystem<CollectionFurnitures, GameFurnitureData>
    {
        public List<GameFurnitureData> GetFurnitureDataWhere(Predicate<GameFurnitureData> predicate)
        {
            List<GameFurnitureData> ret = new List<GameFurnitureData>();

            foreach (var data in DataList)
            {
                // An empty DataList, or a predicate that rejects everything, yields an empty list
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
