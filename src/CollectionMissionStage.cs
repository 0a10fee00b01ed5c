/*
 * Binds the shared collection base to GameMissionStage records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionMissionStage : BaseCollectionSystem<CollectionMissionStage, GameMissionStage>
    {
    }
}
