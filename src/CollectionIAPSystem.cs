namespace TELVILIO
{
    using UnityEngine;

    /// <summary>
    /// Catalogue of in-app purchase items, held in the shared collection base.
    /// </summary>
    public class CollectionIAPSystem : BaseCollectionSystem<CollectionIAPSystem, GameIAPData>
    {
    }
}
