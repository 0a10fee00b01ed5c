/*
 * Turns a team's cards into tactic tuning for match behaviour. The constructor aggregates the
 * cards through ProcessCardData, keeps four tactic sliders and the route value, records total
 * attribute, armor and two chip flags, then calls Init. Init maps each slider from -2 to 2 onto
 * speed, hotspot, camping, tagging, knife, shooting and splitting values, and builds weighted
 * formation tables that GetFormation samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELVILIO
{
	[Serializable]
	public class MatchTacticValue
	{
		private int _cautionRush;
		private int _groupRogue;
		private int _passiveAgro;
		private int _campPatrol;
		private int _routeAB;

		/// <summary>
		/// These derived values are excluded from serialization; Init recomputes them from the
		/// stored sliders.
		/// </summary>
		[NonSerialized]
		public float ModSpeedMin;
		[NonSerialized]
		public float ModSpeedMax;
		[NonSerialized]
		public float ChanceIgnoreHotspot;
		[NonSerialized]
		public float ChanceCampSplit;
		[NonSerialized]
		public float ValueCampDurationMin;
		[NonSerialized]
		public float ValueCampDurationMax;
		[NonSerialized]
		public float ValueTagDuration;
		[NonSerialized]
		public float ModKnifeTrigger;
		[NonSerialized]
		public float ChanceBombA;
		[NonSerialized]
		public float ChanceGroupSplit;
		[NonSerialized]
		public float ModShootDistance;

		private Dictionary<int, WeightItem<int[]>[]> _groupFormation;

		public MatchTacticValue(IEnumerable<BaseUserCards> teamCards)
		{
			GameCardsData.CardTacticValue tacticValue;
			PlayerAttribute totalAttribute;
			int totalArmor;
			HashSet<string> chipData;

			UtilGeneral.ProcessCardData(teamCards,
				out totalAttribute,
				out tacticValue,
				out _routeAB,
				out totalArmor,
				out chipData);

			_cautionRush = tacticValue.CautionRush;
			_groupRogue = tacticValue.GroupRogue;
			_passiveAgro = tacticValue.PassiveAgro;
			_campPatrol = tacticValue.CampPatrol;

			TotalAttribute = totalAttribute;
			TotalArmor = totalArmor;

			// Each chip flag is only ever set to true here, so a team without the chip keeps the
			// default false.
			if (chipData.Contains("Ammo"))
			{
				InfiniteAmmo = true;
			}

			if (chipData.Contains("Bomb"))
			{
				DefusalKit = true;
			}

			Init();
		}

		public PlayerAttribute TotalAttribute
		{
			get;
			private set;
		}

		public int TotalArmor
		{
			get;
			private set;
		}

		public bool DefusalKit
		{
			get;
			private set;
		}

		public bool InfiniteAmmo
		{
			get;
			private set;
		}

		public void Init()
		{
			// A slider outside -2 to 2 matches no case and leaves its fields unchanged, which is 0
			// on a new object.
			switch (_cautionRush)
			{
				case -2:
					ModSpeedMin = 0.5f;
					ModSpeedMax = 0.6f;
					ChanceIgnoreHotspot = 0f;
					break;
				case -1:
					ModSpeedMin = 0.6f;
					ModSpeedMax = 0.75f;
					ChanceIgnoreHotspot = 0.25f;
					break;
				case 0:
					ModSpeedMin = 0.75f;
					ModSpeedMax = 0.95f;
					ChanceIgnoreHotspot = 0.5f;
					break;
				case 1:
					ModSpeedMin = 0.95f;
					ModSpeedMax = 1.1f;
					ChanceIgnoreHotspot = 0.75f;
					break;
				case 2:
					ModSpeedMin = 1.1f;
					ModSpeedMax = 1.2f;
					ChanceIgnoreHotspot = 1f;
					break;
			}

			switch (_campPatrol)
			{
				case -2:
					ChanceCampSplit = 0f;
					ValueCampDurationMin = 4f;
					ValueCampDurationMax = 5f;
					break;
				case -1:
					ChanceCampSplit = 0.1f;
					ValueCampDurationMin = 3f;
					ValueCampDurationMax = 5f;
					break;
				case 0:
					ChanceCampSplit = 0.2f;
					ValueCampDurationMin = 1f;
					ValueCampDurationMax = 5f;
					break;
				case 1:
					ChanceCampSplit = 0.5f;
					ValueCampDurationMin = 1f;
					ValueCampDurationMax = 3f;
					break;
				case 2:
					ChanceCampSplit = 0.9f;
					ValueCampDurationMin = 1f;
					ValueCampDurationMax = 2f;
					break;
			}

			switch (_passiveAgro)
			{
				case -2:
					ValueTagDuration = 0.5f;
					ModKnifeTrigger = 0.5f;
					ModShootDistance = 1.5f;
					break;
				case -1:
					ValueTagDuration = 1f;
					ModKnifeTrigger = 0.75f;
					ModShootDistance = 1f;
					break;
				case 0:
					ValueTagDuration = 2f;
					ModKnifeTrigger = 1f;
					ModShootDistance = 0f;
					break;
				case 1:
					ValueTagDuration = 4f;
					ModKnifeTrigger = 1.25f;
					ModShootDistance = -0.5f;
					break;
				case 2:
					ValueTagDuration = 6f;
					ModKnifeTrigger = 1.5f;
					ModShootDistance = -1f;
					break;
			}

			switch (_groupRogue)
			{
				case -2:
					ChanceGroupSplit = 0.025f;
					break;
				case -1:
					ChanceGroupSplit = 0.055f;
					break;
				case 0:
					ChanceGroupSplit = 0.165f;
					break;
				case 1:
					ChanceGroupSplit = 0.29f;
					break;
				case 2:
					ChanceGroupSplit = 0.54f;
					break;
			}

			// Linear in the route value: 20 gives 0.3, 50 gives 0, 0 gives 0.5.
			ChanceBombA = (50f - _routeAB) / 100f;

			InitGroupFormation();
		}

		/// <summary>
		/// Weights each formation by position. Entries before the middle gain weight when modValue
		/// is positive, and entries after it lose weight. With 5 members and modValue 6, the
		/// weights are 32, 26, 20, 14, 8.
		/// </summary>
		private void InitGroupFormation()
		{
			const int BasePoint = 20;

			int modValue = 0;

			// A positive slider gives a negative modValue, shifting weight toward later
			// formations; a negative slider favours earlier ones.
			switch (_groupRogue)
			{
				case -2:
					modValue = 6;
					break;
				case -1:
					modValue = 3;
					break;
				case 0:
					modValue = 0;
					break;
				case 1:
					modValue = -3;
					break;
				case 2:
					modValue = -6;
					break;
			}

			_groupFormation = new Dictionary<int, WeightItem<int[]>[]>();

			foreach (var item in ConstMatch.GroupFormation)
			{
				var memberCount = item.Key;
				var formations = item.Value;

				int frontThreshold, backThreshold;
				int origin = -1;

				// An odd count has a middle index between the thresholds that keeps BasePoint; an
				// even count splits into two halves with no neutral entry.
				if (memberCount % 2 == 1)
				{
					origin = (memberCount - 1) / 2;
					frontThreshold = origin - 1;
					backThreshold = origin + 1;
				}
				else
				{
					frontThreshold = memberCount / 2 - 1;
					backThreshold = frontThreshold + 1;
				}

				// Each formation list must hold at least memberCount entries, since every index up
				// to memberCount - 1 is read.
				var weightedItems = new WeightItem<int[]>[memberCount];

				for (int i = 0; i < memberCount; i++)
				{
					int weight = BasePoint;

					// For 4 members and modValue 3 the thresholds are 1 and 2, giving weights 26,
					// 23, 17, 14.
					if (i <= frontThreshold)
					{
						int distance = frontThreshold - i;
						weight += (distance + 1) * modValue;
					}
					else if (i >= backThreshold)
					{
						int distance = i - backThreshold;
						// The first index past the middle gets a distance of 0, which gives -1
						// times modValue. Each farther index moves one more step to the opposite
						// side of the base weight, mirroring the front side.
						weight -= (distance + 1) * modValue;
					}

					weightedItems[i] = new WeightItem<int[]>(weight, formations[i]);
				}

				_groupFormation[memberCount] = weightedItems;
			}
		}

		/// <summary>
		/// One member always gets {1} without a lookup; any other count must be a key of
		/// ConstMatch.GroupFormation or the dictionary indexer throws. The result is a weighted
		/// random pick over that count's formations, drawing numbers with UtilRandom.Range.
		/// </summary>
		public int[] GetFormation(int memberCount)
		{
			if (memberCount == 1)
			{
				return new int[] { 1 };
			}

			var items = _groupFormation[memberCount];

			WeightItem<int[]> choose = items.GetRandomWeightItem((min, max) => UtilRandom.Range(min, max));

			return choose.Item;
		}
	}
}
