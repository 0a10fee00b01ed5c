/*
 * Mission stage definition keyed by StageID, with fixed rewards per key and weighted chest
 * rewards. World, StageIndex and Opponent resolve lazily from the mission world and team
 * collections on first read, then cache the result. Those collections must therefore be loaded
 * before first access.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO {
	public class GameMissionStage: BaseDataSystem {
		public class WeightReward {
			public int Weight;
			public string ChestID;
		}


		public string StageID;
		public string WorldID;
		public string OpponentID;
		public int RoundCount;
		public string Map;

		public Dictionary<string, List<BaseReward>> FixedReward;	// List<BaseReward> since some stage will have exp too
		public List<WeightReward> RandomReward;

		private GameMissionWorld _world = null;
		public GameMissionWorld World {
			get {
				if(_world == null) {
					_world = BaseCollectionSystem<CollectionMissionWorld, GameMissionWorld>.GetInstance().GetData(this.WorldID);
				}

				return _world;
			}
		}

		private int _stageIndex = -1;
		public int StageIndex {
			get {
				if(_stageIndex == -1) {
					// IndexOf returns -1 when the stage is not in its world's list, which leaves
					// the cache unset, so the lookup repeats on every read.
					_stageIndex = World.StageList.IndexOf(this.StageID);
				}
				return _stageIndex;
			}
		}

		public string WorldDisplay {
			get {
				// Worlds with any available days show "SP" instead of their number.
				if(World.DayAvailable.Count > 0) {
					return "SP";
				}
				return World.WorldNo.ToString();
			}
		}

		private GameMissionTeam _opponent = null;
		public GameMissionTeam Opponent {
			get {
				if( _opponent == null ) {
					_opponent = BaseCollectionSystem<CollectionMissionTeam, GameMissionTeam>.GetInstance().GetData(this.OpponentID);
				}

				return this._opponent;
			}
		}

		public string DataID {
			get { return StageID; }
		}
	}
}
