/*
 * Mission bot team keyed by UserID, holding seats and a card set for each of the CT and TR sides.
 * On first read, Players looks up each seat's PlayerID in the mission player collection, in seat
 * order, and caches the list. An unknown PlayerID makes GetData throw.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public class GameMissionTeam: BaseDataSystem {
		public class BotTeamData {
			public string Name;
			public string Logo;
			public List<ProfileTeamData.TeamSeat> BotSeat;
			public BotCardSet BotCard;
		}

		public class BotCardSet {
			public List<BaseUserCards> CT;
			public List<BaseUserCards> TR;
		}

		public string UserID;
		public BotTeamData TeamData;
		public string FirstSide;
		public string LastSide;
		private List<GameMissionPlayer> _players = null;
		public List<GameMissionPlayer> Players {
			get {
				if(_players == null) {
					var playerCol = BaseCollectionSystem<CollectionMissionPlayer, GameMissionPlayer>.GetInstance();
					_players = new List<GameMissionPlayer>();

					foreach(ProfileTeamData.TeamSeat ts in TeamData.BotSeat) {
						_players.Add(playerCol.GetData(ts.PlayerID));
					}
				}
				return this._players;
			}
		}

		public string DataID {
			get { return UserID; }
		}
	}
}
