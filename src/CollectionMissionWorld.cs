/*
 * Finds a mission world by its number with a linear scan of DataList, returning the first match or
 * null when none matches.
 */
namespace TELVILIO
{
    public class CollectionMissionWorld : BaseCollectionSystem<CollectionMissionWorld, GameMissionWorld>
    {
        public GameMissionWorld GetWorldFromNo(int worldNo)
        {
            foreach (GameMissionWorld world in DataList)
            {
                if (world.WorldNo == worldNo)
                {
                    return world;
                }
            }

            return null;
        }
    }
}
