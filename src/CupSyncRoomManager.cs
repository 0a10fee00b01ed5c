/*
 * Runs a cup match against a live opponent through a sync room handler, falling back to a bot
 * match when the live path fails. StartMatch starts matchmaking with four callbacks: StartRoom on
 * success, a failure handler, a room-created notice and a bot path. On failure or on the bot path,
 * MatchRoomManager.Instance is replaced by a CupBotRoomManager that reuses the same callbacks and
 * start data. CancelSync is registered as the cancel action; it stops the handler, clears the
 * global instance and reports failure. Finalizing ends the match on the handler first, then
 * completes it by match ID, with the reply going to OnFinalizeMatch.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class CupSyncRoomManager : CupRoomManager
    {
        /// <summary>
        /// Set by StartMatch or ResumeMatch and cleared by CancelSync; FinalizeRequest and
        /// CancelSync both need it to be non-null.
        /// </summary>
        private SyncRoomHandler _syncRoomHandler;
        
        public CupSyncRoomManager(Action onCreate, Action onSuccess, Action onFailed)
        {
            _matchType = MatchType.Cup;
            
            _onCreate = onCreate;
            _onSuccess = onSuccess;
            _onFailed = onFailed;
        }
        
        public override void StartMatch()
        {
            _state = ManagerState.Matchmaking;
            
            _cancelAction = CancelSync;
            
            SyncRoomMatchmakingHandler syncRoomHandler = new SyncRoomMatchmakingCupHandler();
            syncRoomHandler.CreateMatch(_matchStartData, StartRoom, 
                (string reason) =>
                {
                    Debug.Log(string.Format("[CupSyncRoomManager] Failed to start room: {0}", reason));

                    // The replacement bot manager gets the same callbacks and start data, so the
                    // caller's flow continues unchanged after the switch.
                    MatchRoomManager.Instance = new CupBotRoomManager(_onCreate, _onSuccess, _onFailed);
                    MatchRoomManager.Instance.SetStartData(_matchStartData);

                    // The reason text is compared exactly: the two listed reasons run
                    // FakeMatchmaking or FakeCreateRoom before the bot's StartMatch, and any other
                    // reason starts the bot match directly.
                    switch (reason)
                    {
                        case "Can't connect to Matchmaking Server":
                            MatchRoomManager.Instance.FakeMatchmaking(MatchRoomManager.Instance.StartMatch);
                            break;
                        
                        case "Can't connect to Match Server":
                            MatchRoomManager.Instance.FakeCreateRoom(MatchRoomManager.Instance.StartMatch);
                            break;

                        default:
                            MatchRoomManager.Instance.StartMatch();
                            break;
                    }
                }, 
                () =>
                {
                    // Runs when the live room has been created; this moves the state on from
                    // matchmaking and notifies the caller.
                    _state = ManagerState.CreateRoom;
                    UtilGeneral.ExecuteCallback(ref _onCreate);
                },
                () =>
                {
                    // This callback also switches to a bot match, but always goes through
                    // FakeCreateRoom first.
                    MatchRoomManager.Instance = new CupBotRoomManager(_onCreate, _onSuccess, _onFailed);
                    MatchRoomManager.Instance.SetStartData(_matchStartData);

                    MatchRoomManager.Instance.FakeCreateRoom(MatchRoomManager.Instance.StartMatch);
                });

            // Kept so CancelSync and FinalizeRequest can reach the same handler later.
            _syncRoomHandler = syncRoomHandler;
        }

        private void CancelSync()
        {
            _syncRoomHandler.StopMatch();
            _syncRoomHandler = null;

            MatchRoomManager.Instance = null;
            
            UtilGeneral.ExecuteCallback(ref _onFailed);
        }
        
        private void CupBot()
        {
            MatchRoomManager.Instance = new CupBotRoomManager(_onCreate, _onSuccess, _onFailed);
            MatchRoomManager.Instance.SetStartData(_matchStartData);
            MatchRoomManager.Instance.FakeCreateRoom(MatchRoomManager.Instance.StartMatch);
        }
        
        public override void ResumeMatch()
        {
            _state = ManagerState.CreateRoom;
            
            _syncRoomHandler = new SyncRoomResumeHandler();
            // When a resume fails, CancelSync runs, which also invokes the failure callback.
            _syncRoomHandler.CreateMatch(_matchStartData, StartRoom, 
                (string reason) =>
                {
                    Debug.Log(string.Format("[CupSyncRoomManager] Failed to resume room: {0}", reason));
                    CancelSync();
                });
        }
        
        protected override void FinalizeRequest(MatchFinalizeData finalizeData, Action onResult)
        {
            _onResult = onResult;
            
            // The completion request is sent only after the handler reports that the match has
            // ended, and it is identified by the match data's MatchID.
            _syncRoomHandler.EndMatch(finalizeData, () =>
            {
                MatchRequestHandler.CompleteCupSyncMatchRequest(_matchData.MatchID, OnFinalizeMatch);
            });
        }
    }
}
