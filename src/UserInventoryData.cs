/*
 * Keeps one user's owned items: weapons by unique GID, costume and match-skin stock with the
 * players wearing each, cards, tickets, the timed reward-box slots, and the session and ranked
 * chest progress bars. Weapons live in two maps keyed by the same GID: WeaponList holds ID and
 * durability, and DictWeponGID holds the shared catalogue entry from CollectionWeapons. Assigning
 * WeaponList rebuilds DictWeponGID, and the add and remove methods update both maps together. A
 * costume or skin is free while its owned Amount exceeds the length of its PlayerList, and equip
 * and unequip only edit that list. Removing a weapon or skin also drops it from the persisted
 * revealed-item sets and saves them.
 */
using System;
using System.Collections.Generic;

using TELVILIO;
using UnityEngine;

namespace TELVILIO
{
	public class UserInventoryData
	{
		/// <summary>
		/// Inventory entry for one weapon instance. The copy constructor copies both fields, so
		/// durability changes on the copy leave the source alone.
		/// </summary>
		public class InventoryWeapon
		{
			public string WeaponID;
			public int Durability;

			public InventoryWeapon()
			{

			}

			public InventoryWeapon(string weaponID)
			{
				this.WeaponID = weaponID;
				this.Durability = 0;
			}

			public InventoryWeapon(InventoryWeapon invWeapon)
			{
				this.WeaponID = invWeapon.WeaponID;
				this.Durability = invWeapon.Durability;
			}
		}

		/// <summary>
		/// Stock of one costume or skin. Amount is how many copies are owned and PlayerList holds
		/// the IDs of players wearing one, so Amount minus PlayerList.Count is the number still
		/// free.
		/// </summary>
		public class EquipAmountData
		{
			public int Amount;
			public List<string> PlayerList;
		}

		/// <summary>
		/// Reward-box slots. An empty string in BoxList marks an empty slot, ActiveBox is the index
		/// whose timer is running (-1 when none), OpenBox lists indices already moved out of the
		/// active role, and OpenTimestamp is when the active box unlocks.
		/// </summary>
		public class RewardBoxSlot
		{
			public List<string> BoxList;
			public int BoxCount;
			public List<int> OpenBox;
			public int ActiveBox;
			public int OpenTimestamp;

			/// <summary>
			/// Cost is charged per started block of 600 time units and never goes below zero. For
			/// example, 1201 remaining gives ceil(2.0017) = 3 units, times CreditRate; 0 or a
			/// negative time costs 0.
			/// </summary>
			public static int GetCost(int timeRemaining)
			{
				int unit = Math.Max(0, (int)Math.Ceiling((double)timeRemaining / 600));
				int cost = unit * SystemStatic.GetInstance().RewardBox.CreditRate;
				return cost;
			}

			/// <summary>
			/// Writes the box and counts it without checking whether the slot was already filled,
			/// so callers should pass an empty slot index.
			/// </summary>
			public void SetBoxSlot(int idx, string boxType)
			{
				this.BoxList[idx] = boxType;
				this.BoxCount += 1;
			}

			/// <summary>
			/// Full means four or more boxes are counted.
			/// </summary>
			public bool IsBoxFull()
			{
				return (this.BoxCount >= 4);
			}
		}

		// Common Chest
		// Session Box chest type
		public const int SessionChestPlayType = 0;
		public const int SessionChestKillType = 1;

		/// <summary>
		/// Shared chest progress: BarCount only grows once the current time has reached
		/// ActiveTimestamp.
		/// </summary>
		public class UserChest
		{
			public int ActiveTimestamp;
			public int BarCount;
		}

		public class SessionRewardData : UserChest
		{
			public string BoxType;
			public int MissionType;
		}

		public class UserRankedChest : UserChest
		{
			public int ChestType;
		}

		public string UserID;
		public RewardBoxSlot BoxSlot;
		public List<SessionRewardData> SessionBox;
		public List<UserRankedChest> RankedChest;

		// contain pellano costume, user amount and player list
		public Dictionary<string, EquipAmountData> PellanoCostumeList;

		// contain match skins, user amount and player list
		public Dictionary<string, EquipAmountData> MatchSkinList;

		// contain card, user amount and player list
		public Dictionary<string, BaseUserCards> CardList;
		public Dictionary<string, int> TicketList;

		// weaponGID to weaponID and durability
		private Dictionary<string, InventoryWeapon> _weaponList;

		// weaponGID to weapon data (shared reference)
		public Dictionary<string, GameWeaponBase> DictWeponGID; 

		public UserInventoryData()
		{

		}

		/// <summary>
		/// Setting this rebuilds DictWeponGID from scratch, looking up each entry's WeaponID in the
		/// catalogue, so the two GID-keyed maps start in step. AddWeapon and RemoveWeapon keep them
		/// in step afterwards. The getter must have a value assigned before those methods run.
		/// </summary>
		public Dictionary<string, InventoryWeapon> WeaponList
		{
			get { return this._weaponList; }
			set 
			{ 
				this._weaponList = value;
				this.DictWeponGID = new Dictionary<string, GameWeaponBase>();
				foreach (KeyValuePair<string, InventoryWeapon> kv in value)
				{
					// get the weapon with the given WeaponID. Weapon already written here is
					// 	a shared data reference to the collection.
					GameWeaponBase weapon = CollectionWeapons.GetInstance().GetData(kv.Value.WeaponID);
					this.DictWeponGID[kv.Key] = weapon;
				}
			}
		}

        /// <summary>
        /// Returns IDs with at least one unworn copy, e.g. Amount 2 with one player listed leaves
        /// 1, so the ID is included.
        /// </summary>
        public List<string> AvailablePellanoCostume()
        {
			List<string> costumeList = new List<string>();
            foreach (KeyValuePair<string, TELVILIO.UserInventoryData.EquipAmountData> kv in this.PellanoCostumeList)
            {
				int remainder = kv.Value.Amount - kv.Value.PlayerList.Count;
				if (remainder > 0)
                {
					costumeList.Add(kv.Key);
                }
            }
			return costumeList;
        }

		public List<string> AvailableMatchSkin()
		{
			List<string> costumeList = new List<string>();
			foreach (KeyValuePair<string, TELVILIO.UserInventoryData.EquipAmountData> kv in this.MatchSkinList)
			{
				int remainder = kv.Value.Amount - kv.Value.PlayerList.Count;
				if (remainder > 0)
				{
					costumeList.Add(kv.Key);
				}
			}
			return costumeList;
		}

		/// <summary>
		/// Filters the free costumes by catalogue Type: head 1, torso 2, bottom 3, footwear 4. Any
		/// other enum value gives an empty list rather than null.
		/// </summary>
		public List<string> AvailablePellanoCostume(EnumCostume type)
        {
			List<string> costumeList = this.AvailablePellanoCostume();
			switch (type)
            {
				case EnumCostume.PellanoHead: 
					return this.CheckPellanoCostumeType(costumeList, 1);

				case EnumCostume.PellanoTorso:
					return this.CheckPellanoCostumeType(costumeList, 2);

				case EnumCostume.PellanoBottom:
					return this.CheckPellanoCostumeType(costumeList, 3);

				case EnumCostume.PellanoFootwear:
					return this.CheckPellanoCostumeType(costumeList, 4);
			}
			return new List<string>();
        }

		/// <summary>
		/// Maps the match costume kinds to team codes "CT" and "T". Any other value logs an error
		/// and returns null, unlike the costume overload, which returns an empty list.
		/// </summary>
		public List<string> AvailableMatchSkin(EnumCostume type)
		{
			switch (type)
			{
				case EnumCostume.MatchCT:
					return this.AvailableMatchSkin("CT");
				case EnumCostume.MatchTero:
					return this.AvailableMatchSkin("T");
			}
			Debug.LogError("Match skin type not identified.");
			return null;
		}

		/// <summary>
		/// The free list is built before the team code is checked, and any team other than "CT" or
		/// "T" returns null.
		/// </summary>
		public List<string> AvailableMatchSkin(string team)
		{
			List<string> matchSkinList = this.AvailableMatchSkin();
			if (team != "CT" && team != "T")
			{
				Debug.LogError("Team not identified.");
				return null;
			}
			return this.CheckMatchSkinType(matchSkinList, team);
		}

        /// <summary>
        /// Each ID is looked up in the costume catalogue and kept only when its Type equals the
        /// requested slot number.
        /// </summary>
        private List<string> CheckPellanoCostumeType(List<string> costumeList, int type)
        {
			List<string> newCostumeList = new List<string> ();
			foreach (string costumeID in costumeList)
            {
				GamePellanoCostumeData pellaNoCostumeData = CollectionPellanoCostumes.GetInstance()
					.GetData(costumeID);

				if (pellaNoCostumeData.Type == type)
                {
					newCostumeList.Add(costumeID);
				}
            }
			return newCostumeList;
        }

		private List<string> CheckMatchSkinType(List<string> skinList, string team)
		{
			List<string> newSkinList = new List<string>();
			foreach (string skinID in skinList)
			{
				GameMatchCostumeData pellaNoCostumeData = CollectionMatchCostumes.GetInstance()
					.GetData(skinID);

				if (pellaNoCostumeData.Team == team)
				{
					newSkinList.Add(skinID);
				}
			}
			return newSkinList;
		}

		/// <summary>
		/// The new entry is written to WeaponList through the property getter, so the setter does
		/// not run. DictWeponGID is updated by hand to keep both maps on the same GID. An existing
		/// GID is overwritten in both maps.
		/// </summary>
		public void AddWeapon(string weaponGID, string weaponID, int durability)
		{
			InventoryWeapon newWeapon = new InventoryWeapon();
			newWeapon.WeaponID = weaponID;
			newWeapon.Durability = durability;

			// link to the same reference from the collection
			GameWeaponBase gWeapon = CollectionWeapons.GetInstance().GetData(newWeapon.WeaponID);

			this.WeaponList[weaponGID] = newWeapon;
			this.DictWeponGID[weaponGID] = gWeapon; // link to the same reference from collection
		}

		public void AddWeapon(string weaponGID, InventoryWeapon inventoryData)
        {
			this.WeaponList[weaponGID] = inventoryData;

			// link to the same reference from the collection
			GameWeaponBase gWeapon = CollectionWeapons.GetInstance().GetData(inventoryData.WeaponID);
			this.DictWeponGID[weaponGID] = gWeapon; // link to the same reference from collection
		}

		/// <summary>
		/// The indexer needs skinID to be a key; the null check only skips an entry stored as null.
		/// </summary>
		public void UnEquipMatchSkin(string skinID, string playerID)
        {
			if (this.MatchSkinList[skinID] != null)
            {
				this.MatchSkinList[skinID].PlayerList.Remove(playerID);
            }
        }

		public void UnEquipPellaNoCostume(string costumeID, string playerID)
        {
			if (this.PellanoCostumeList[costumeID] != null)
			{
				this.PellanoCostumeList[costumeID].PlayerList.Remove(playerID);
			}
		}

		/// <summary>
		/// An empty ID does nothing. An ID missing from the chosen map logs an error and leaves the
		/// inventory unchanged.
		/// </summary>
		public void EquipCostume(string playerID, string costumeID, bool isMatchCostume)
        {
			if (!string.IsNullOrEmpty(costumeID))
			{
				if (isMatchCostume)
				{
					if (!this.MatchSkinList.ContainsKey(costumeID))
					{
						Debug.LogError(string.Format("CostumeID: {0} not found in MatchSkinList.", costumeID));
						return;
					}
					EquipAmountData eqAmountData = this.MatchSkinList[costumeID];
					eqAmountData.PlayerList.Add(playerID);
				}
				else
				{
					if (!this.PellanoCostumeList.ContainsKey(costumeID))
					{
						Debug.LogError(string.Format("CostumeID: {0} not found in PellanoCostumeList.", costumeID));
						return;
					}
					EquipAmountData eqAmountData = this.PellanoCostumeList[costumeID];
					eqAmountData.PlayerList.Add(playerID);
				}
			}
		}

		/// <summary>
		/// A card seen for the first time starts at level 1 with the given amount; later calls only
		/// add to Amount.
		/// </summary>
		public void AddCard(string cardID, int amount)
        {
			if (!this.CardList.ContainsKey(cardID))
            {
				this.CardList[cardID] = new BaseUserCards();
				this.CardList[cardID].Amount = amount;
				this.CardList[cardID].CardID = cardID;
				this.CardList[cardID].Level = 1;
            }
			else
            {
				this.CardList[cardID].Amount += amount;
            }
		}

		/// <summary>
		/// Returns how many players wear the item, not how many are owned; the ID must already be a
		/// key in the chosen map.
		/// </summary>
		public int GetCostumeCount(string costumeID, bool isMatchCostume)
        {
			int count;
			if (isMatchCostume)
			{
				count = this.MatchSkinList[costumeID].PlayerList.Count;
			}
			else
			{
				count = this.PellanoCostumeList[costumeID].PlayerList.Count;
			}
			return count;
		}

		public int GetCostumeAmount(string costumeID, bool isMatchCostume)
		{
			int amount;
			if (isMatchCostume)
			{
				amount = this.MatchSkinList[costumeID].Amount;
			}
			else
			{
				amount = this.PellanoCostumeList[costumeID].Amount;
			}
			return amount;
		}

		/// <summary>
		/// Empty IDs and default costumes are skipped, since default costumes are not tracked in
		/// these maps. An unknown ID only logs a warning, because unequipping something already
		/// gone leaves nothing to undo.
		/// </summary>
		public void UnEquipCostume(string playerID, string costumeID, bool isMatchCostume)
		{
			if (!string.IsNullOrEmpty(costumeID) && !UtilCostume.IsDefaultCostume(costumeID))
			{
				if (isMatchCostume)
				{
					if (!this.MatchSkinList.ContainsKey(costumeID))
					{
						Debug.LogWarning(string.Format("Current CostumeID: {0} not found in MatchSkinList.", costumeID));
						return;
					}
					EquipAmountData eqAmountData = this.MatchSkinList[costumeID];
					eqAmountData.PlayerList.Remove(playerID);
				}
				else
				{
					if (!this.PellanoCostumeList.ContainsKey(costumeID))
					{
						Debug.LogWarning (string.Format ("Current CostumeID: {0} not found in PellanoCostumeList.", costumeID));
						return;
					}
					EquipAmountData eqAmountData = this.PellanoCostumeList[costumeID];
					eqAmountData.PlayerList.Remove(playerID);
				}
			}
		}

		/// <summary>
		/// The helpers only edit each entry's PlayerList, never the dictionaries, so removing while
		/// enumerating the maps does not change the collections being enumerated.
		/// </summary>
		public void UnEquipCostumes(string playerID)
		{
			foreach (KeyValuePair<string, EquipAmountData>kv in this.PellanoCostumeList)
            {
				if (kv.Value.PlayerList.Contains(playerID))
                {
					this.UnEquipPellaNoCostume(kv.Key, playerID);
                }
            }
			foreach (KeyValuePair<string, EquipAmountData> kv in this.MatchSkinList)
			{
				if (kv.Value.PlayerList.Contains(playerID))
				{
					this.UnEquipMatchSkin(kv.Key, playerID);
				}
			}
		}

		/// <summary>
		/// Adding to a known ID just raises Amount. A new ID must exist in the costume catalogue
		/// and starts with an empty PlayerList.
		/// </summary>
		public void AddPellanoCostume(string costumeID, int amount)
        {
			if (this.PellanoCostumeList.ContainsKey(costumeID))
			{
				this.PellanoCostumeList[costumeID].Amount += amount;
			}
			else
			{
				if (!CollectionPellanoCostumes.GetInstance().HaveData(costumeID))
                {
					Debug.LogError (string.Format ("Pellano costume ID: {0} not valid.", costumeID));
					return;
                }
				this.PellanoCostumeList[costumeID] = new EquipAmountData();
				this.PellanoCostumeList[costumeID].Amount = amount;
				this.PellanoCostumeList[costumeID].PlayerList = new List<string>();
			}
		}

		public void AddMatchCostume(string costumeID, int amount)
		{
			if (this.MatchSkinList.ContainsKey(costumeID))
			{
				this.MatchSkinList[costumeID].Amount += amount;
			}
			else
			{
				if (!CollectionMatchCostumes.GetInstance().HaveData(costumeID))
				{
					Debug.LogError (string.Format ("Match costume ID: {0} not valid.", costumeID));
					return;
				}
				this.MatchSkinList[costumeID] = new EquipAmountData();
				this.MatchSkinList[costumeID].Amount = amount;
				this.MatchSkinList[costumeID].PlayerList = new List<string>();
			}
		}

		/// <summary>
		/// Default weapons are not in the GID maps, so their ID is resolved straight from the
		/// catalogue. Any other value is treated as a GID, and an empty or unknown GID returns
		/// null.
		/// </summary>
		public GameWeaponBase GetWeaponByGID(string customID)
		{
			if (UtilWeapon.IsDefaultWeapon(customID))
			{
				return CollectionWeapons.GetInstance().GetData(customID);
			}
			else
			{
				if (!string.IsNullOrEmpty(customID) && this.DictWeponGID.ContainsKey(customID))
				{
					return this.DictWeponGID[customID];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Returns an empty string for an empty or unknown GID instead of throwing.
		/// </summary>
		public string GetWeaponIDFromWeaponGID (string gid)
		{
			if (gid == string.Empty || this.WeaponList.ContainsKey (gid) == false) {
				return string.Empty;
			}

			return this.WeaponList [gid].WeaponID;
		}
		
		/// <summary>
		/// Checks DictWeponGID, which holds the same GIDs as WeaponList while the two are kept in
		/// step.
		/// </summary>
		public bool IsWeaponGIDExist(string weaponGID)
        {
			return this.DictWeponGID.ContainsKey(weaponGID);
        }

		/// <summary>
		/// Only known GIDs are changed. A weapon whose durability becomes exactly 0 is removed and
		/// returned in the result. For example, durability 3 reduced by 3 reaches 0, so it is
		/// removed; a GID whose value stays above zero is kept and left out of the result.
		/// </summary>
		public Dictionary<string, InventoryWeapon> ReduceDurability(List<string> listWeaponGID, int amount)
        {
			Dictionary<string, InventoryWeapon> resultDict = new Dictionary<string, InventoryWeapon>();

			if (listWeaponGID.Count > 0)
            {
                foreach (string weaponGID in listWeaponGID)
                {
					if (!this.WeaponList.ContainsKey(weaponGID))
                    {
						continue;
                    }
					this.WeaponList[weaponGID].Durability -= amount;
					if (this.WeaponList[weaponGID].Durability == 0)
                    {
						InventoryWeapon invWeapon = this.RemoveWeapon(weaponGID);
						resultDict.Add(weaponGID, invWeapon);
					}
				}
            }
			
			return resultDict;
        }

		/// <summary>
		/// Removes the GID from both weapon maps and from the saved "UserRevealedWeapon" set, then
		/// returns the removed entry. An empty GID returns null; a GID not in WeaponList makes the
		/// indexer throw, so callers check first.
		/// </summary>
		public InventoryWeapon RemoveWeapon(string weaponGid)
		{
			if (string.IsNullOrEmpty(weaponGid))
			{
				return null;
			}
			InventoryWeapon invWeapon = WeaponList[weaponGid];

			DictWeponGID.Remove(weaponGid);
			WeaponList.Remove(weaponGid);

			SystemPersistence persistence = SystemPersistence.GetInstance();
			persistence.User.RevealedItem.RemoveSet("UserRevealedWeapon", weaponGid);
			persistence.User.RevealedItem.SaveData();

			return invWeapon;
		}

		/// <summary>
		/// Only unworn copies can be taken away. For example, Amount 3 with one wearer leaves 2
		/// free: reducing by 2 leaves Amount 1, while reducing by 3 is refused. Because of this
		/// check, Amount can reach 0 only when nobody wears the item, and then the entry is
		/// deleted.
		/// </summary>
		public void ReduceSkinAmount(string costumeID, int amount)
        {
			GameItemShopData itemShopData = CollectionItemShop.GetInstance().GetData(costumeID);
			if (itemShopData == null)
			{
				Debug.LogError(string.Format("CostumeID: {0} not found.", costumeID));
				return;
			}

			// ClassType 2 is a match skin and 3 is a pellano costume. Any other value is
			// rejected.
			int classType = itemShopData.ClassType;
			if (classType != 2 && classType != 3) {
				Debug.LogError(string.Format("Class Type for {0} not valid.", costumeID));
				return;
			}

			EquipAmountData eqAmountData;
			int remainder;
			bool isMatch;
			if (classType == 2)
			{
				eqAmountData = this.MatchSkinList[costumeID];
				remainder = eqAmountData.Amount - eqAmountData.PlayerList.Count;
				isMatch = true;
			}
			else
			{
				eqAmountData = this.PellanoCostumeList[costumeID];
				remainder = eqAmountData.Amount - eqAmountData.PlayerList.Count;
				isMatch = false;
			}

			if (remainder < amount)
			{
				Debug.LogError(string.Format("Cannot reduce skin for that amount. ID: {0} RemainderSkin: {1} ReduceAmount: {2}",
					costumeID, remainder, amount));
				return;
			}

			eqAmountData.Amount -= amount;

			if (eqAmountData.Amount == 0)
            {
				this.RemoveSkin(costumeID, isMatch);
            }
		}

		/// <summary>
		/// Deletes the entry from the chosen map and from the saved "UserRevealedSkin" set, then
		/// saves.
		/// </summary>
		private void RemoveSkin(string costumeID, bool isMatch)
        {
			if (string.IsNullOrEmpty(costumeID))
			{
				return;
			}

			if (isMatch)
			{
				MatchSkinList.Remove(costumeID);
			}
			else
			{
				PellanoCostumeList.Remove(costumeID);
			}

			SystemPersistence persistence = SystemPersistence.GetInstance();
			persistence.User.RevealedItem.RemoveSet("UserRevealedSkin", costumeID);
			persistence.User.RevealedItem.SaveData();
		}

		/// <summary>
		/// Updates every ranked chest whose ActiveTimestamp has been reached, using the target for
		/// its ChestType. Win adds 1 on a win and Play adds 1 per match, both only while below
		/// target. WinRow adds 1 on a win with no cap and resets to 0 on a loss. WinRound and Kill
		/// add the match's count, then clamp to the target: target 10, bar 8 and 5 rounds gives 13,
		/// which clamps to 10.
		/// </summary>
		public void AddRankedChest(bool isWin, int killCount, int roundWin, int currTime)
		{
			// Update bar count of each chest that is already active
			ConfRankedChest confRChest = SystemStatic.GetInstance().RankedChest;
			Dictionary<string, int> typeList = confRChest.ChestTypeList;
			for (int chestIdx = 0; chestIdx < RankedChest.Count; chestIdx++)
			{
				int activatedTime = RankedChest[chestIdx].ActiveTimestamp;
				if (currTime < activatedTime)
				{
					continue;
				}

				int chestType = RankedChest[chestIdx].ChestType;
				int barCount = RankedChest[chestIdx].BarCount;

				int targetCount = confRChest.ChestList[chestType].Target;

				if (chestType == typeList["Win"])
				{
					if (barCount < targetCount)
					{
						if (isWin)
						{
							barCount++;
						}
					}
				}
				else if (chestType == typeList["Play"])
				{
					if (barCount < targetCount)
					{
						barCount++;
					}
				}
				else if (chestType == typeList["WinRow"])
				{
					if (isWin)
					{
						barCount++;
					}
					else
					{
						barCount = 0;
					}
				}
				else if (chestType == typeList["WinRound"])
				{
					if (barCount < targetCount)
					{
						barCount += roundWin;
					}
					barCount = (barCount <= targetCount ? barCount : targetCount);
				}
				else if (chestType == typeList["Kill"])
				{
					if (barCount < targetCount)
					{
						barCount += killCount;
					}
					barCount = (barCount <= targetCount ? barCount : targetCount);
				}

				RankedChest[chestIdx].BarCount = barCount;
			}
		}

		/// <summary>
		/// Adds the given bar amount to each ranked chest.
		/// </summary>
        public void AddRankedChest(List<int> increaseBar)
		{
			// increaseBar is matched to chests by position and needs at least as many entries as
			// RankedChest. No target cap is applied here.
			for (int chestIdx = 0; chestIdx < RankedChest.Count; chestIdx++)
			{
				RankedChest[chestIdx].BarCount += increaseBar[chestIdx];
			}
		}

		/// <summary>
		/// Add the session chest bar count.
		/// </summary>
		/// <param name="currTime">Curr time in seconds.</param>
		/// <param name="addBar">Amount of bar to be added in the slot.</param>
		/// <returns>The amount of bar that is added in the box.</returns>
		public int AddSessionChestBar(int currTime, int addBar)
		{
			// Only the first session box is tracked. Before its ActiveTimestamp nothing is added.
			SessionRewardData chest = SessionBox[0];
			if (currTime < chest.ActiveTimestamp)
			{
				return 0;
			}

			int targetCount = GetMissionTargetCount();
			int barCount = chest.BarCount;

			// chest is already on max count...
			if (barCount >= targetCount)
			{
				return 0;
			}

			// The addition is trimmed to the space left: target 10, bar 8, addBar 5 adds 2 and
			// returns 2.
			int barToBeAdded = addBar;
			if (barCount + addBar > targetCount)
			{
				barToBeAdded = targetCount - barCount;
			}

			chest.BarCount += barToBeAdded;

			return barToBeAdded;
		}

		public int GetSessionChestMissionType()
		{
			return SessionBox[0].MissionType;
		}

		/// <summary>
		/// The first session box's MissionType is used as an index into the configured TargetCount
		/// list.
		/// </summary>
		public int GetMissionTargetCount()
		{
			int missionType = this.GetSessionChestMissionType();

			int targetCount = SystemStatic.GetInstance().SessionBox.TargetCount[missionType];
			return targetCount;
		}

		/// <summary>
		/// Resets to the configured maximum regardless of the current value; the GID must be in
		/// WeaponList.
		/// </summary>
		public void RefillWeapon(string weaponGID)
        {

			ConfGeneral general = SystemStatic.GetInstance().General;
			int maxDurability = general.MaxDurability;
			this.WeaponList[weaponGID].Durability = maxDurability;
        }

		/// <summary>
		/// An unknown ticket counts as 0.
		/// </summary>
		public int GetTicketCount(string ticketID)
        {
			if (this.TicketList.ContainsKey(ticketID))
            {
				return this.TicketList[ticketID];
            }
			else
            {
				return 0;
            }
        }

		public void AddTicket(string ticketID, int amount)
        {
			if (!this.TicketList.ContainsKey(ticketID))
			{
				this.TicketList.Add(ticketID, amount);
			}
			else
			{
				this.TicketList[ticketID] += amount;
			}
		}

		/// <summary>
		/// The ticket ID must already be a key, or the indexer throws.
		/// </summary>
		public void ConsumeTicket(string ticketID, int amount)
        {
			this.TicketList[ticketID] -= amount;
		}

		/// <summary>
		/// Pulls the active box's unlock time earlier by SkipChestAdvance, so it unlocks that much
		/// sooner.
		/// </summary>
		public void AdvanceChest() 
		{
			ConfGeneral generalConf = SystemStatic.GetInstance().General;
			int advanceTime = generalConf.SkipChestAdvance;
			this.BoxSlot.OpenTimestamp -= advanceTime;
		}

		public void OnActivateChest(RewardBoxSlot boxSlot)
		{
			this.BoxSlot = boxSlot;
		}

		/// <summary>
		/// If the opened index is the active box, the timer is cleared (ActiveBox -1, OpenTimestamp
		/// 0); otherwise the index is taken out of OpenBox. Either way the slot is emptied and
		/// BoxCount drops by one.
		/// </summary>
		public void OpenChest(int boxIdx)
		{
			if (this.BoxSlot.ActiveBox == boxIdx)
			{
				this.BoxSlot.ActiveBox = -1;
				this.BoxSlot.OpenTimestamp = 0;
			}
			else
			{
				this.BoxSlot.OpenBox.Remove(boxIdx);
			}
			this.BoxSlot.BoxList[boxIdx] = string.Empty;
			this.BoxSlot.BoxCount--;
		}

		/// <summary>
		/// Unlock time is the current time plus the chest's UnlockTime, e.g. 1000 + 3600 = 4600. A
		/// box that was already active is appended to OpenBox before the new index takes the active
		/// role, so only one timer runs at a time.
		/// </summary>
		public void ActivateChest(int boxIdx, int currTime)
		{
			string boxId = this.BoxSlot.BoxList[boxIdx];

			GameChestData chestData = CollectionGameChest.GetInstance().GetData(boxId);
			int activateTime = chestData.UnlockTime;
			int openTimeStamp = currTime + activateTime;

			int activeBox = this.BoxSlot.ActiveBox;
			if (activeBox > -1)
			{
				this.BoxSlot.OpenBox.Add(activeBox);
			}
			this.BoxSlot.ActiveBox = boxIdx;
			this.BoxSlot.OpenTimestamp = openTimeStamp;
		}
	}
}
