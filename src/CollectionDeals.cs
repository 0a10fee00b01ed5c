/*
 * Binds the shared collection base to GameDeals records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionDeals : BaseCollectionSystem<CollectionDeals, GameDeals>
    {
    }
}
