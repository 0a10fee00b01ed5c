/*
 * Binds the shared collection base to GamePellanoCostumeData records, adding no members of its
 * own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionPellanoCostumes : BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>
    {
    }
}
