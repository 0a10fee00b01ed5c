/*
 * Binds the shared collection base to GameExchange records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionExchange : BaseCollectionSystem<CollectionExchange, GameExchange>
    {
    }
}
