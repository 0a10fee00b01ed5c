namespace TELVILIO
{
    using UnityEngine;

    /// <summary>
    /// Catalogue of chests, held in the shared collection base.
    /// </summary>
    public class CollectionGameChest : BaseCollectionSystem<CollectionGameChest, GameChestData>
    {

    }
}
