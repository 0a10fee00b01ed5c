/*
 * Mission world definition keyed by WorldID. On first read, Stages turns the StageList ids into
 * stage records through the mission stage collection and caches them in list order.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class GameMissionWorld: BaseDataSystem {
		public string WorldID;
		public string WorldName;
		public int WorldNo;
		public int GHLevel;
		public string RulesID;
		public List<string> StageList;
		private List<GameMissionStage> _stages = null;
		public List<GameMissionStage> Stages {
			get {
				if(_stages == null) {
					var stageCol = BaseCollectionSystem<CollectionMissionStage, GameMissionStage>.GetInstance();
					_stages = new List<GameMissionStage>();

					foreach(string stageID in StageList) {
						_stages.Add(stageCol.GetData(stageID));
					}
				}
				return _stages;
			}
		}

		/// <summary>
		/// A non-empty list makes this world's stages display as "SP" instead of WorldNo.
		/// </summary>
		public List<int> DayAvailable;
		public bool IsEventSpecific;

		public string DataID {
			get { return WorldID; }
		}
	}
}
