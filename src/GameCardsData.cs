/*
 * Tactic card definition, stored in a collection by CardID. Its tactic values sit on four signed
 * axes, and each axis pairs two opposite tactics. Adding two values sums each axis and clamps it
 * to -2..2. The indexer splits each axis into two non-negative slots, in TacticKey order.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace TELVILIO {
	public class GameCardsData: BaseDataSystem {
		public class CardTacticValue {
			public int CautionRush;
			public int GroupRogue;
			public int PassiveAgro;
			public int CampPatrol;

			private const string Caution = "Caution";
			private const string Rush = "Rush";
			private const string Group = "Group";
			private const string Rogue = "Rogue";
			private const string Passive = "Passive";
			private const string Agro = "Agro";
			private const string Camp = "Camp";
			private const string Patrol = "Patrol";

			public static readonly string[] TacticKey = {
				Caution, Rush, Group, Rogue, Passive, Agro, Camp, Patrol
			};

			public static CardTacticValue operator +(CardTacticValue attr1, CardTacticValue attr2) {
				CardTacticValue result = new CardTacticValue();
				// For example, 2 + 1 clamps to 2, and -1 + -3 clamps to -2.
				result.CautionRush = Mathf.Clamp(attr1.CautionRush + attr2.CautionRush, -2, 2);
				result.GroupRogue = Mathf.Clamp(attr1.GroupRogue + attr2.GroupRogue, -2, 2);
				result.PassiveAgro = Mathf.Clamp(attr1.PassiveAgro + attr2.PassiveAgro, -2, 2);
				result.CampPatrol = Mathf.Clamp(attr1.CampPatrol + attr2.CampPatrol, -2, 2);

				return result;
			}

			/// <summary>
			/// An even index reads the negative side as a positive number, an odd index reads the
			/// positive side, and the other side reads 0. For example, CautionRush -2 gives [0]=2
			/// and [1]=0, while CautionRush 1 gives [0]=0 and [1]=1. Indexes outside 0..7 return 0.
			/// </summary>
			public int this[int index] {
				get {
					switch(index) {
						case 0:
							if(CautionRush < 0) {
								return -CautionRush;
							}
							break;
						case 1:
							if(CautionRush > 0) {
								return CautionRush;
							}
							break;
						case 2:
							if(GroupRogue < 0) {
								return -GroupRogue;
							}
							break;
						case 3:
							if(GroupRogue > 0) {
								return GroupRogue;
							}
							break;
						case 4:
							if(PassiveAgro < 0) {
								return -PassiveAgro;
							}
							break;
						case 5:
							if(PassiveAgro > 0) {
								return PassiveAgro;
							}
							break;
						case 6:
							if(CampPatrol < 0) {
								return -CampPatrol;
							}
							break;
						case 7:
							if(CampPatrol > 0) {
								return CampPatrol;
							}
							break;
					}

					return 0;
				}
			}
		}

		public class CardsEffectBonus {
			public string Type;
			public string Attr;
			public int Value;

			public CardsEffectBonus() {
			
			}

			/// <summary>
			/// Copies all three fields from another bonus effect.
			/// </summary>
			public CardsEffectBonus(CardsEffectBonus b) {
				this.Attr = b.Attr;
				this.Type = b.Type;
				this.Value = b.Value;
			}
		}


		public string CardID;
		public string Name;
		public int Rarity;
		public int Cost;
		public string Team;
		public string Description;
		public CardTacticValue TacticValue;
		public int RouteAB;
		public List<CardsEffectBonus> BonusEffects;

		/// <summary>
		/// Nested members start non-null, so JSON that omits them still leaves usable objects.
		/// </summary>
		public GameCardsData() {
			TacticValue = new CardTacticValue();
			BonusEffects = new List<CardsEffectBonus>();
		}

		public string DataID {
			get { return CardID; }
		}

		public bool IsTerrorist {
			// Compares Team with "TR"; a null Team throws.
			get { return this.Team.Equals("TR"); }
		}
	}
}
