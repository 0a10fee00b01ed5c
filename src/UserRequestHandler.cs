
/*
 * Fetches another user's data by ID. The reply is added to the user and player collections, and
 * only then is the stored callback run.
 */
namespace TELVILIO
{
	public class UserRequestHandler
	{
		/// <summary>
		/// Shared by all calls, so a new GetUserOther made before the previous reply arrives
		/// overwrites the pending callback.
		/// </summary>
		private static EventDelegate.Callback OnComplete = null;

		// Get other user data.
		public class GetUserData : RequestManager.ActionData
		{
			public string UserID = null;
		}

		// Return other user data.
		public class UserOtherReturnData : RequestManager.BaseReturnData
		{
			public OtherUserCharData OppCharData;
			public OtherUserPlayerData[] OppPlayerList;
		}

		public static void GetUserOther(
			string userID, EventDelegate.Callback callback
		)
		{
			UserRequestHandler.OnComplete = callback;

			UserRequestHandler.GetUserData reqData = new UserRequestHandler.GetUserData();
			reqData.UserID = userID;

			RequestManager.GetInstance().ActionRequest<UserOtherReturnData>
				("user.getuserother", reqData, OnGetUserOther);
		}

		private static void OnGetUserOther(UserOtherReturnData returnData)
		{
			// Refresh the collection with new data.
			BaseCollectionSystem<CollectionUser, OtherUserCharData>.GetInstance().AddData(returnData.OppCharData);
			BaseCollectionSystem<CollectionPlayer, OtherUserPlayerData>.GetInstance().AddData(returnData.OppPlayerList);
			UtilGeneral.ExecuteCallback(ref OnComplete);
		}
	}

}
