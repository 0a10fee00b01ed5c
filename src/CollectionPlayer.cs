/*
 * Request-based collection of other users' player data; its RequestData override is empty.
 */
namespace TELVILIO
{
    public class CollectionPlayer : RequestCollectionSystem<CollectionPlayer, OtherUserPlayerData>
    {
        protected override void RequestData(string id)
        {
        }
    }
}
