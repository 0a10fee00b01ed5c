/*
 * Sends the train-player action with the trained player's ID and the IDs of the players sacrificed
 * for it, and hands the ClaimReturn reply to the caller's callback.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
	public class TrainingRequestHandler
	{
		private class TrainPlayerRequest : RequestManager.ActionData
		{
			public string PlayerID = null;
			public List<string> SacrificedPlayerIDs = null;
		}

		#region Train Player
		public static void TrainPlayer(string playerID, List<string> sacrificedPlayerIDs, Action<ClaimReturn> onComplete)
		{
			var reqData = new TrainPlayerRequest();
			reqData.PlayerID = playerID;
			reqData.SacrificedPlayerIDs = sacrificedPlayerIDs;

			RequestManager.GetInstance().ActionRequest<ClaimReturn>
				("train.trainplayer", reqData, onComplete);
		}
		#endregion
	}
}
