/*
 * Binds the shared collection base to GameMissionPlayer records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionMissionPlayer : BaseCollectionSystem<CollectionMissionPlayer, GameMissionPlayer>
    {
    }
}
