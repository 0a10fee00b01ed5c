/*
 * Paint definition for a room floor or wall, keyed by PaintID; PaintTypes names 0 as floor and 1
 * as wall.
 */
using UnityEngine;

namespace TELVILIO {
	public class GamePellanoRoomPaintData: BaseDataSystem {
		public enum PaintTypes {
			Floor = 0,
			Wall = 1
		}

		public string Name;
		public string PaintID;
		public int PaintType;
		public int Cost;
		public bool IsPremium;
		public int LevelUnlock;

		public string DataID {
			get { return PaintID; }
		}
	}
}
