/*
 * Match costume definition keyed by CostumeID, with a team, a gender flag, and an attribute bonus
 * type and value.
 */
using UnityEngine;

namespace TELVILIO {
	public class GameMatchCostumeData: BaseDataSystem {
		public string CostumeID;
		public string Name;
		public string Team;
		public bool Gender;
		public string AttrType;
		public int AttrValue;

		public string DataID {
			get { return CostumeID; }
		}
	}
}
