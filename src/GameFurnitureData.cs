/*
 * Furniture definition keyed by FurnitureID, with resource amounts reachable as named fields or
 * through two indexers. Integer indexes 0 to 4 and the names Stamina, Synergy, Exp, Cash and Coin
 * map to the same five fields in that order. Any other key reads 0, and writes to it are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
	[System.Serializable]
	public class GameFurnitureData: BaseDataSystem {
		[System.Serializable]
		public class FurnitureResource {
			public int Stamina;
			public int Synergy;
			public int Exp;
			public int Cash;
			public int Coin;

			/// <summary>
			/// Zeroes all five amounts; zero or negative amounts count as absent in
			/// GetValidResourcesType.
			/// </summary>
			public FurnitureResource() {
				this.Stamina = 0;
				this.Synergy = 0;
				this.Exp = 0;
				this.Cash = 0;
				this.Coin = 0;
			}

			public int this[int resourceType] {
				get {
					switch(resourceType) {
						case 0:
							return Stamina;
						case 1:
							return Synergy;
						case 2:
							return Exp;
						case 3:
							return Cash;
						case 4:
							return Coin;
						default:
							return 0;
					}
				}

				set {
					switch(resourceType) {
						case 0:
							this.Stamina = value;
							break;
						case 1:
							this.Synergy = value;
							break;
						case 2:
							this.Exp = value;
							break;
						case 3:
							this.Cash = value;
							break;
						case 4:
							this.Coin = value;
							break;
					}
				}
			}

			public int this[string resourceType] {
				get {
					switch(resourceType) {
						case "Stamina":
							return Stamina;
						case "Synergy":
							return Synergy;
						case "Exp":
							return Exp;
						case "Cash":
							return Cash;
						case "Coin":
							return Coin;
						default:
							return 0;
					}
				}

				set {
					switch(resourceType) {
						case "Stamina":
							this.Stamina = value;
							break;
						case "Synergy":
							this.Synergy = value;
							break;
						case "Exp":
							this.Exp = value;
							break;
						case "Cash":
							this.Cash = value;
							break;
						case "Coin":
							this.Coin = value;
							break;
					}
				}
			}

			/// <summary>
			/// Scans indexes 0..4 and, for each positive amount, takes the name at the same
			/// position in ConstFurniture.ListResourceType. For example, Stamina 3 and Coin 1 give
			/// the entries at 0 and 4. The order of that list therefore has to follow the integer
			/// indexer's order.
			/// </summary>
			public List<string> GetValidResourcesType() {
				List<string> result = new List<string>();
				for(int i = 0; i < 5; i++) {
					int ResourceValue = this[i];
					if(ResourceValue > 0) {
						result.Add(ConstFurniture.ListResourceType[i]);
					}
				}

				return result;
			}
		}

		public string FurnitureID;
		public string Name;
		public int Type;
		public FurnitureResource Resources;
		public int AnimationIdleTime;
		public int AnimationFinishTime;
		public int PellanoPoint;
		public int LevelUnlock;
		public int Cost;
		public bool IsPremium;
		public bool IsPurchasable;
		public PlayerAttribute BonusAttr;

		public string DataID {
			get { return FurnitureID; }
		}
	}
}
