/*
 * Tracks a user's mission progress per world and stage, creating and initializing world and stage
 * records the first time they are requested. Each world keeps a frontier stage (LastStageID);
 * stages past it are locked. Clearing the frontier stage for the first time moves the frontier to
 * the next stage in the world's list. SetStageClear also records newly earned completion marks,
 * with per-world tallies, and the best score. World access combines a day-of-week schedule with a
 * level requirement.
 */
using System;
using System.Collections.Generic;
using TELVILIO;

namespace TELVILIO
{
    public class UserMission
    {
        public string UserID;
        public Dictionary<string, WorldData> WorldCompletion;

        public UserMission()
        {
        }

        /// <summary>
        /// A missing world gets an initialized WorldData stored under its ID, so callers never
        /// receive null.
        /// </summary>
        public WorldData GetWorldData(string worldID)
        {
            if (!this.WorldCompletion.ContainsKey(worldID))
            {
                WorldData wData = new WorldData();
                wData.Initialize();
                this.WorldCompletion[worldID] = wData;
            }
            return this.WorldCompletion[worldID];
        }

        public StageData GetStageData(string worldID, string stageID)
        {
            WorldData wData = this.GetWorldData(worldID);
            if (!wData.StageCompletion.ContainsKey(stageID))
            {
                StageData sData = new StageData();
                sData.Initialize();
                wData.StageCompletion[stageID] = sData;
            }
            return wData.StageCompletion[stageID];
        }

        /// <summary>
        /// Locked while the PellaNo MaxLevel is below the world's GHLevel.
        /// </summary>
        public bool IsWorldLocked(GameMissionWorld world)
        {
            int currGHLevel = SelfUserData.GetInstance().UserCharData.PellaNo.MaxLevel;
            int lockLevel = world.GHLevel;
            return (currGHLevel < lockLevel);
        }

        /// <summary>
        /// An empty DayAvailable list means always open, and the level lock is not checked on that
        /// path. During tutorial 11, a world whose only day is -1 is open. Otherwise the current
        /// server weekday must be listed and the level lock must be met.
        /// </summary>
        public bool IsWorldAvailable(GameMissionWorld world)
        {
            if (world.DayAvailable.Count == 0)
            {
                return true;
            }

            bool isInTutorial = TutorialManager.IsInTutorial(11);
            if (isInTutorial == true && world.DayAvailable.Count == 1 && world.DayAvailable[0] == -1)
            {
                return true;
            }

            int currDayOfWeek = UtilTime.GetServerDayOfTheWeek();
            return (world.DayAvailable.Contains(currDayOfWeek) && !this.IsWorldLocked(world));
        }

        public void SetStageClear(string stageID, int teamScore, int oppScore, List<string> clearState)
        {
            GameMissionStage stageData = CollectionMissionStage.GetInstance().GetData(stageID);
            GameMissionWorld world = stageData.World;
            string worldID = stageData.WorldID;

            WorldData worldData = this.GetWorldData(worldID);
            StageData stageDataUser = this.GetStageData(worldID, stageID);

            string lastPlayedStageID = worldData.LastStageID;
            // With no LastStageID the frontier is the first stage, index 0.
            int lastStageClearIdx = 0;
            if (!string.IsNullOrEmpty(lastPlayedStageID))
            {
                lastStageClearIdx = world.StageList.IndexOf(lastPlayedStageID);
            }

            int currStageClearIdx = world.StageList.IndexOf(stageID);
            // The frontier advances only when the cleared stage is the frontier, this is its first
            // "Clear", and a next stage exists. For example, with stages [A, B, C] and frontier B,
            // clearing B for the first time sets the frontier to C. This check must come before
            // the loop below, which would add "Clear" to Completion.
            if (currStageClearIdx == lastStageClearIdx)
            {
                if (!stageDataUser.Completion.Contains("Clear") && currStageClearIdx + 1 < world.StageList.Count)
                {
                    string newLastStageClearID = world.StageList[currStageClearIdx + 1];
                    worldData.LastStageID = newLastStageClearID;
                }
            }

            // Each mark is counted once per stage. CompleteCount only has the keys seeded by
            // Initialize, so any other mark name makes the increment throw.
            foreach (string claerCompletion in clearState)
            {
                if (!stageDataUser.Completion.Contains(claerCompletion))
                {
                    stageDataUser.Completion.Add(claerCompletion);
                    worldData.CompleteCount[claerCompletion]++;
                }
            }

            // The stored record is replaced, both fields together, when the team scored more or
            // the opponent scored less than before.
            if (teamScore > stageDataUser.WinRecord.For ||
                oppScore < stageDataUser.WinRecord.Against)
            {
                stageDataUser.WinRecord.For = teamScore;
                stageDataUser.WinRecord.Against = oppScore;
            }
        }

        public class WorldData
        {
            public Dictionary<string, int> CompleteCount;
            public string LastStageID;
            public Dictionary<string, StageData> StageCompletion;

            public WorldData()
            {

            }

            /// <summary>
            /// Required after the parameterless constructor, which leaves every field null. It
            /// seeds the four mark tallies at 0.
            /// </summary>
            public void Initialize()
            {
                this.CompleteCount = new Dictionary<string, int>();
                this.CompleteCount.Add("Clear", 0);
                this.CompleteCount.Add("Bronze", 0);
                this.CompleteCount.Add("Silver", 0);
                this.CompleteCount.Add("Gold", 0);
                this.StageCompletion = new Dictionary<string, StageData>();
            }

            public StageData GetStageData(string stageID)
            {
                if (!this.StageCompletion.ContainsKey(stageID))
                {
                    StageData sData = new StageData();
                    sData.Initialize();
                    StageCompletion[stageID] = sData;
                }
                return this.StageCompletion[stageID];
            }

            /// <summary>
            /// A stage is locked when its index lies past the frontier's index, both found with
            /// UtilGeneral.GetIndex. With no LastStageID, only index 0 is open.
            /// </summary>
            public bool IsStageLocked(IEnumerable<GameMissionStage> stageList, string stageID)
            {
                int lastStageIdx = 0;
                if (!string.IsNullOrEmpty(this.LastStageID))
                {
                    lastStageIdx = UtilGeneral.GetIndex<GameMissionStage>(stageList,
                        s => s.StageID.Equals(this.LastStageID));
                }

                int currStageIdx = UtilGeneral.GetIndex<GameMissionStage>(stageList,
                    s => s.StageID.Equals(stageID));
                return currStageIdx > lastStageIdx;
            }
        }

        public class StageData
        {
            public List<string> Completion;
            public Record WinRecord;

            public StageData()
            {

            }

            /// <summary>
            /// Required after the parameterless constructor so Completion and WinRecord are not
            /// null.
            /// </summary>
            public void Initialize()
            {
                this.Completion = new List<string>();
                this.WinRecord = new Record();
            }
        }

        public class Record
        {
            public int For;
            public int Against;

            public Record()
            {
            }

            /// <summary>
            /// True for a record still at its initial 0 to 0.
            /// </summary>
            public bool IsNull()
            {
                return (this.For == 0 && this.Against == 0);
            }
        }
    }
}
