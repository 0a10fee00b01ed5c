/*
 * Binds the shared collection base to GameMissionTeam records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionMissionTeam : BaseCollectionSystem<CollectionMissionTeam, GameMissionTeam>
    {
    }
}
