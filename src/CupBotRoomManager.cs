/*
 * Runs a cup match against a bot. StartMatch asks the match request handler to create a bot match
 * for the current cup and passes the reply to StartRoom. Finalizing uses the bot-specific finalize
 * request, whose reply goes to the shared OnFinalizeMatch.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class CupBotRoomManager : CupRoomManager
    {
        public CupBotRoomManager(Action onCreate, Action onSuccess, Action onFailed)
        {
            _matchType = MatchType.Cup;
            _onCreate = onCreate;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
        }

        public override void StartMatch()
        {
            _state = ManagerState.CreateRoom;

            MatchRequestHandler.CreateCupBotMatchRequest(CupID, StartRoom);
        }

        public override void ResumeMatch()
        {
        }

        private void DebugMatchResult()
        {
            _state = ManagerState.Running;
            UtilGeneral.ExecuteCallback(ref _onSuccess);

            UtilScreen.ChangeScreen(ConstScreen.ScreenResult);
        }

        protected override void FinalizeRequest(MatchRoomManager.MatchFinalizeData finalizeData, Action onResult)
        {
            // The callback is stored before the request is sent, so OnFinalizeMatch can invoke it
            // when the finalize reply arrives.
            _onResult = onResult;
            MatchRequestHandler.FinalizeCupBotMatchRequest(finalizeData, OnFinalizeMatch);
        }
    }
}
