/*
 * Binds the shared collection base to GameCardsData records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionCards : BaseCollectionSystem<CollectionCards, GameCardsData>
    {
    }
}
