/*
 * Fetches another user's character data by id through UserRequestHandler, and passes
 * OnRequestGetData as the completion callback.
 */
namespace TELVILIO
{
    public class CollectionUser : RequestCollectionSystem<CollectionUser, OtherUserCharData>
    {
        protected override void RequestData(string id)
        {
            UserRequestHandler.GetUserOther(id, OnRequestGetData);
        }
    }
}
