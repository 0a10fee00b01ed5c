/*
 * Binds the shared collection base to GameMatchCostumeData records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionMatchCostumes : BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>
    {
    }
}
