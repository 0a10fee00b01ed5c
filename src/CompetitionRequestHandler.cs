/*
 * Sends cup join and rejoin actions through the RequestManager singleton. Both put the cup id in
 * the same JoinCupData payload, differ only in the action name, and pass onComplete through
 * unchanged.
 */
using System;

namespace TELVILIO
{
    public class CompetitionRequestHandler
    {
        public class JoinCupData : RequestManager.ActionData
        {
            public string CupID;
        }

        public static void JoinCupRequest(string cupID, Action onComplete)
		{
            JoinCupData requestData = new JoinCupData();
			requestData.CupID = cupID;
			RequestManager.GetInstance().ActionRequest("competition.joincup", requestData, onComplete);
		}
		
        public static void RejoinCupRequest(string cupID, Action onComplete)
		{
            JoinCupData requestData = new JoinCupData();
			requestData.CupID = cupID;
			RequestManager.GetInstance().ActionRequest("competition.rejoincup", requestData, onComplete);
		}
    }
}
