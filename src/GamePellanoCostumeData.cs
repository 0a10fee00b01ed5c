using System;

using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Pellano costume keyed by CostumeID.
	/// </summary>
	public class GamePellanoCostumeData: BaseDataSystem {
		public string CostumeID;
		public string Name;
		public int Type;
		public string AttrType;
		public int AttrValue;

		public string DataID {
			get { return CostumeID; }
		}
	}
}
