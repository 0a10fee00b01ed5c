/*
 * Binds the shared collection base to GamePellanoRoomData records, adding no members of its own.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class CollectionPellanoRooms : BaseCollectionSystem<CollectionPellanoRooms, GamePellanoRoomData>
    {
    }
}
