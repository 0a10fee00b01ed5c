/*
 * Mission opponent player stored by PlayerID. The constructor marks it with player type "PMIS" and
 * gives it an empty favorite weapon list.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace TELVILIO {
	public class GameMissionPlayer: BasePlayerData, BaseDataSystem {
		public GameMissionPlayer() {
			PlayerType = "PMIS";
			FavoriteWeapon = new List<int>();
		}


		public string PlayerMessage;

		public string DataID {
			get { return PlayerID; }
		}
	}
}
