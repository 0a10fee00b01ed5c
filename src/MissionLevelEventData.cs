/*
 * Summarises one mission result for a stage. It looks up the stage in CollectionMissionStage and
 * derives win, lose and reward flags. The same seven counters are written to one analytics entry
 * keyed per world and stage, and to two sets of GaDict keys. The play counter is always 1 and
 * exactly one of win and lose is 1, so sums of these keys give plays, wins and losses per stage.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class MissionLevelEventData : EventData
    {
        private const string SubEventPlayed = "PlayCount";
        private const string SubEventWin = "WinCount";
        private const string SubEventLose = "LoseCount";
        private const string SubEventClear = "ClearCount";
        private const string SubEventBronze = "BronzeCount";
        private const string SubEventSilver = "SilverCount";
        private const string SubEventGold = "GoldCount";

        public MissionLevelEventData(MissionRequestHandler.MissionResult result) : base(string.Empty)
        {
            this.EventKey = "mission_level";

            GameMissionStage stageData = CollectionMissionStage.GetInstance().GetData(result.StageID);

            // A strict comparison, so a tied score counts as a loss.
            bool isWin = result.ScoreTeam > result.ScoreOpp;
            int win = isWin ? 1 : 0;
            int lose = isWin ? 0 : 1;

            int isClear = 0;
            int isBronze = 0;
            int isSilver = 0;
            int isGold = 0;

            // The clear and medal flags stay 0 on a loss; on a win each is 1 only when ClearReward
            // holds that exact key, so several medals can be 1 at once.
            if (isWin)
            {
                isClear = result.ClearReward.ContainsKey("Clear") ? 1 : 0;
                isBronze = result.ClearReward.ContainsKey("Bronze") ? 1 : 0;
                isSilver = result.ClearReward.ContainsKey("Silver") ? 1 : 0;
                isGold = result.ClearReward.ContainsKey("Gold") ? 1 : 0;
            }

            // World 2, stage 5 gives the analytics event name mission_level_2_5, so each stage is
            // a separate event with the sub-event counters as its parameters.
            string eventKeyId = string.Format("{0}_{1}_{2}", EventKey, stageData.WorldID, stageData.StageID);

            analyticsDict.Add(new KeyValuePair<string, Dictionary<string, object>>(eventKeyId, new Dictionary<string, object>
            {
                { SubEventPlayed, 1 },
                { SubEventWin, win },
                { SubEventLose, lose },
                { SubEventClear, isClear },
                { SubEventBronze, isBronze },
                { SubEventSilver, isSilver },
                { SubEventGold, isGold }
            }));

            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventPlayed), 1);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventWin), win);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventLose), lose);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventClear), isClear);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventBronze), isBronze);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventSilver), isSilver);
            GaDict.Add(UtilTextFormat.Join(":", this.EventKey, stageData.WorldID, stageData.StageID, SubEventGold), isGold);

            string extraKey = string.Empty;
            // Here world and stage are joined by an underscore into one key part, such as 2_5,
            // while the keys above pass them as two separate parts.
            string subKey = string.Format("{0}_{1}", stageData.WorldID, stageData.StageID);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventPlayed), 1);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventWin), win);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventLose), lose);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventClear), isClear);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventBronze), isBronze);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventSilver), isSilver);
            GaDict.Add(UtilTextFormat.Join(":", "days_since_register", extraKey, EventKey, subKey, SubEventGold), isGold);
        }
    }
}
