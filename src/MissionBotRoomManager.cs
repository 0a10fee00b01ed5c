/*
 * Mission match manager: it starts the match with one server request carrying the mission ID. On
 * finalize it reports clear tags worked out from the score and mission goals. The server result
 * then drives mission info, tutorial progress, achievements and funnel analytics, and resuming
 * does nothing.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class MissionBotRoomManager : MatchRoomManager
    {
        public MissionBotRoomManager()
        {
            _matchType = MatchType.Mission;
        }

        #region Match Start Override
        /// <summary>
        /// Needs MissionStartData set first, which StartMissionMatch does. Without it the method
        /// only logs an error and sends no request.
        /// </summary>
        public override void StartMatch()
        {
            _state = ManagerState.CreateRoom;
            MissionStartData startData = _matchStartData as MissionStartData;
            if (startData != null)
            {
                MissionRequestHandler.CreateMissionMatchRequest(startData.MissionID, StartRoom);
            }
            else
            {
                UnityEngine.Debug.LogError("[MissionRoomManager] Mission match with no start data is requested.");
            }
        }

        public override void ResumeMatch()
        {
        }

        /// <summary>
        /// Carries the mission ID from StartMissionMatch to StartMatch.
        /// </summary>
        public class MissionStartData : MatchStartData
        {
            public string MissionID { get; private set; }

            public MissionStartData(string missionID)
            {
                MissionID = missionID;
            }
        }
        #endregion

        /// <summary>
        /// Keeps onResult for OnFinalizeMatch, which fires it after the mission info is updated.
        /// </summary>
        protected override void FinalizeRequest(MatchFinalizeData finalizeData, Action onResult)
        {
            _onResult = onResult;
            MissionRequestHandler.FinalizeMissionMatchRequest(finalizeData, OnFinalizeMatch);
        }

        /// <summary>
        /// Runs the base handling first, then tutorial progress step 2 and the mission info update.
        /// Achievements and analytics follow only when the result contains Clear.
        /// </summary>
        protected override void OnFinalizeMatch(MatchFinalizeResult baseResult)
        {
            base.OnFinalizeMatch(baseResult);

            TutorialManager.SetTutorialProgress(2);

            var result = baseResult as MissionRequestHandler.MissionResult;
            MissionAdditionalInfo.GetInstance().ProcessMatchResult(result, _expiredPlayerWeapon);
            UtilGeneral.ExecuteCallback(ref _onResult);

            // UA
            if (result.ClearState.Contains("Clear"))
            {
                UtilAchievement.ClearMission();
                var stage = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance().GetData(result.StageID);
                // Only worlds 1 to 10 are logged, with the stage index made one-based. For
                // example, world 3 with stage index 0 passes 3 and 1.
                if (stage.World.WorldNo > 0 && stage.World.WorldNo <= 10)
                    AnalyticManager.LogFunnelProgressSplit("funnel_mission_{0}", stage.World.WorldNo, stage.StageIndex + 1);

                // Worlds 1 to 10 are the named ones.
                switch (stage.World.WorldNo)
                {
                    case 1: UtilAchievement.ClearHomeVisit(); break;
                    case 2: UtilAchievement.ClearGarageBattle(); break;
                    case 3: UtilAchievement.ClearNeighbourhoodSkills(); break;
                    case 4: UtilAchievement.ClearCampusPlayground(); break;
                    case 5: UtilAchievement.ClearPreyground(); break;
                    case 6: UtilAchievement.ClearLocalTourney(); break;
                    case 7: UtilAchievement.ClearGirlsRoundUp(); break;
                    case 8: UtilAchievement.ClearBurstUp(); break;
                    case 9: UtilAchievement.ClearSubMachinery(); break;
                    case 10: UtilAchievement.ClearNoRifleTown(); break;
                }
            }
        }

        /// <summary>
        /// A home score above the away score counts as Clear, and each mission goal met then adds
        /// Bronze, Silver or Gold. A draw or loss sends an empty list; for example, a score of [3,
        /// 1] with AntiTerrorism and PerfectRound gives Clear, Bronze, Gold.
        /// </summary>
        public override MatchFinalizeData GetFinalizeData()
        {
            MatchMissionFinalizeData matchFinalizeData = new MatchMissionFinalizeData()
            {
                ClearState = new List<string>()
            };
            if (_matchStat.Score[0] > _matchStat.Score[1])
            {
                matchFinalizeData.ClearState.Add("Clear");
                if (_matchStat.Mission.AntiTerrorism)
                    matchFinalizeData.ClearState.Add("Bronze");
                if (_matchStat.Mission.PerfectWin)
                    matchFinalizeData.ClearState.Add("Silver");
                if (_matchStat.Mission.PerfectRound)
                    matchFinalizeData.ClearState.Add("Gold");
            }

            return matchFinalizeData;
        }
    }
}
