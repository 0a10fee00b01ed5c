/*
 * Binds the shared collection base to GameBundle records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionBundle : BaseCollectionSystem<CollectionBundle, GameBundle>
    {
    }
}
