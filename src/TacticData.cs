/*
 * Keeps an editable working copy of the user's saved team tactic: five seats, each with a player
 * and five weapon slots, plus CT and TR card lists and the subset of each list that fits the
 * capacity budget. Reset copies the saved data and rebuilds the derived state: synergy,
 * MaxCapacity, the weapon pools and the card costs. The edit and auto-fill methods change the copy
 * and set IsChanged, and Apply writes the copy back and resets it. The weapon pools and card costs
 * are updated step by step, so edits should go through these methods rather than through the
 * public fields. Initialize creates the one shared instance and GetInstance returns it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
	public class TacticData
	{
		/// <summary>
		/// Stays null until Initialize runs, so GetInstance returns null before that.
		/// </summary>
		private static TacticData _Instance;
		public bool IsChanged;
		public List<ProfileTeamData.TeamSeat> SeatLineup;
		public ProfileTeamData.TeamCard CardLineup;
		public int MaxCapacity;
		public int Synergy;
		/// <summary>
		/// Keyed by side, with true for CT and false for TR; holds the summed capacity of the cards
		/// in Eligible.
		/// </summary>
		public Dictionary<bool, int> ActualCost;
		/// <summary>
		/// Summed capacity of every card in CardList for each side, eligible or not.
		/// </summary>
		public Dictionary<bool, int> TotalCost;

		/// <summary>
		/// GIDs sitting in any seat slot; ChangeWeapon moves GIDs between this list and
		/// _weaponAvailable.
		/// </summary>
		private List<string> _weaponEquipped;
		private List<string> _weaponAvailable;
		private Dictionary<string, BaseUserCards> _cardList;

		public TacticData()
		{
			this.Reset();
		}

		public static TacticData Initialize()
		{
			// Replaces any earlier instance; the constructor's Reset reads SelfUserData, so that
			// data must already be loaded.
			_Instance = new TacticData();
			return _Instance;
		}

		public static TacticData GetInstance()
		{
			return _Instance;
		}

		public void Reset()
		{
			IsChanged = false;
			this.Clone();
			this._cardList = TELVILIO.SelfUserData.GetInstance().UserInventory.CardList;
			// The order matters: Clone builds the lists the later steps read, and false is passed
			// because ActualCost is only created by RefreshCardData.
			this.RefreshPlayerData(false);
			this.RefreshWeaponData();
			this.RefreshCardData();
		}

		/// <summary>
		/// Copies the saved team into new lists so that edits leave the saved data alone until
		/// Apply; expects the saved lineup to have at least five seats.
		/// </summary>
		public void Clone()
		{
			SelfUserCharData.SelfTeamData selfTeamData = SelfUserData.GetInstance().UserCharData.Team;
			this.SeatLineup = new List<ProfileTeamData.TeamSeat>();
			for (int i = 0; i < 5; i++)
			{
				ProfileTeamData.TeamSeat teamSeat = new ProfileTeamData.TeamSeat();
				teamSeat.PlayerID = selfTeamData.SeatLineup[i].PlayerID;
				teamSeat.Weapon = new List<string>(selfTeamData.SeatLineup[i].Weapon);
				this.SeatLineup.Add(teamSeat);
			}
			this.CardLineup = new ProfileTeamData.TeamCard();
			this.CardLineup.Eligible = new ProfileTeamData.CardSet();
			this.CardLineup.Eligible.CT = new List<string>(selfTeamData.CardLineup.Eligible.CT);
			this.CardLineup.Eligible.TR = new List<string>(selfTeamData.CardLineup.Eligible.TR);
			this.CardLineup.CardList = new ProfileTeamData.CardSet();
			this.CardLineup.CardList.CT = new List<string>(selfTeamData.CardLineup.CardList.CT);
			this.CardLineup.CardList.TR = new List<string>(selfTeamData.CardLineup.CardList.TR);
		}

        public void Apply()
		{
            SelfUserCharData selfUser = SelfUserData.GetInstance().UserCharData;
            // Difference between the working synergy and the saved synergy; it is negative when
            // saved players were taken out.
            int synergyGain = this.Synergy - selfUser.Synergy;
			selfUser.SetTactic(this.SeatLineup, this.CardLineup, synergyGain);
			// Re-reads everything from SelfUserData after SetTactic, which also clears IsChanged.
			this.Reset();
		}

		private void RefreshPlayerData(bool isRefreshCard)
		{
		    SelfUserData selfUser = SelfUserData.GetInstance();
			// Counts players from the saved lineup who are no longer seated here; each one removes
			// a fifth of the saved synergy, rounded up. For example, saved synergy 100 with two
			// such players gives ceil(100 - 2*100/5) = 60.
			float numberOfEmptySeat = 0;
			foreach(string lineup in selfUser.UserCharData.Team.GetLineupList())
			{
                if(!string.IsNullOrEmpty(lineup) && !this.IsInLineup(lineup))
                        numberOfEmptySeat++;
			}

		    int actualSynergy = selfUser.UserCharData.Synergy;
		    this.Synergy = Mathf.CeilToInt(actualSynergy - numberOfEmptySeat * actualSynergy / 5f);
    
            ConfGeneral config = BaseInstanceSystem<SystemStatic>.GetInstance().General;
            int maxLevel = config.MaxSynergyLevel;
            int maxLevelSynergy = config.MaxSynergy;
            int bonusCap = config.BonusCapacity;
            // Synergy points per level, computed by integer division.
            int synergyPerLevel = maxLevelSynergy / maxLevel;

            int cap = 0;
            // MaxCapacity starts as the sum of each seated player's TWK attribute.
            for (int i = 0; i < 5; i++)
            {
                string playerID = this.SeatLineup[i].PlayerID;
                if (string.IsNullOrEmpty(playerID))
                    continue;

                SelfUserPlayerData player = selfUser.GetPlayer(playerID);
                cap += player.CurrentAttr.TWK;
            }

            // Integer division already truncates, so with 10 points per level a synergy of 65
            // gives level 6, which adds 6 * BonusCapacity.
            int level = Mathf.FloorToInt(this.Synergy / synergyPerLevel);
            
            int bonus = level * bonusCap;

            cap += bonus;

            this.MaxCapacity = cap;

            // When true, both sides' eligible sets are rebuilt against the new MaxCapacity.
            if (isRefreshCard)
            {
                this.RefreshEligible(true);
                this.RefreshEligible(false);
            }
        }

        public void RefreshWeaponData()
        {
            UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;

            this._weaponEquipped = new List<string>();
            this._weaponAvailable = new List<string>();
            foreach (ProfileTeamData.TeamSeat seat in this.SeatLineup)
            {
                // Each seat is expected to have five weapon slots; empty slots are skipped.
                for (int j = 0; j < 5; j++)
                {
                    if (string.IsNullOrEmpty(seat.Weapon[j]))
                        continue;

                    this._weaponEquipped.Add(seat.Weapon[j]);
                }
            }
            // Every inventory weapon GID that is not found in any slot.
            this._weaponAvailable = inventory.WeaponList.Keys.Except(this._weaponEquipped).ToList();
        }

        /// <summary>
        /// Rebuilds both sides' costs from CardList and Eligible without changing which cards are
        /// eligible; every GID must exist in _cardList.
        /// </summary>
        public void RefreshCardData()
        {
            this.ActualCost = new Dictionary<bool, int>();
            this.TotalCost = new Dictionary<bool, int>();

            this.ActualCost[true] = 0;
            this.ActualCost[false] = 0;
            this.TotalCost[true] = 0;
            this.TotalCost[false] = 0;

            foreach (bool isCT in new bool[]{true, false})
            {
                foreach (string cardGID in this.CardLineup.CardList[isCT])
                {
                    int capacity = this._cardList[cardGID].Capacity;
                    this.TotalCost[isCT] += capacity;

                    if (this.CardLineup.Eligible[isCT].Contains(cardGID))
                        this.ActualCost[isCT] += capacity;
                }
            }
        }

		/// <summary>
		/// Greedy pass in CardList order, where a card becomes eligible if it fits on top of the
		/// cards already accepted. For example, with MaxCapacity 10 and capacities 4, 7, 5, the
		/// first and third are accepted (4, then 11 is rejected, then 9).
		/// </summary>
		public void RefreshEligible(bool isCT)
		{
			this.CardLineup.Eligible[isCT].Clear();
			this.ActualCost[isCT] = 0;
			foreach (string cardGID in this.CardLineup.CardList[isCT])
			{
				int capacity = this._cardList[cardGID].Capacity;
				if (this.ActualCost[isCT] + capacity <= this.MaxCapacity)
				{
					this.CardLineup.Eligible[isCT].Add(cardGID);
					this.ActualCost[isCT] += capacity;
				}
			}
		}

		/// <summary>
		/// Passing false for refresh lets batch callers put off the recompute until a single
		/// RefreshPlayerData(true) at the end.
		/// </summary>
		public void ChangePlayer(int index, string playerID, bool refresh)
		{
		    this.IsChanged = true;
		    this.SeatLineup[index].PlayerID = playerID;
		    if (refresh)
		        this.RefreshPlayerData(true);
		}

		public void ChangePlayer(int index, string playerID)
		{
		    this.ChangePlayer(index, playerID, true);
		}

	    public void ChangeWeapon(int index, int weaponCategory, string weaponGID)
        {
            this.IsChanged = true;
            ProfileTeamData.TeamSeat seat = this.SeatLineup[index];

            // The previous weapon in the slot goes back to the available pool and the new GID
            // leaves it, which keeps both pools in step; an empty weaponGID only unequips.
            if (!string.IsNullOrEmpty(seat.Weapon[weaponCategory]))
            {
                this._weaponEquipped.Remove(seat.Weapon[weaponCategory]);
                this._weaponAvailable.Add(seat.Weapon[weaponCategory]);
            }
            if (!string.IsNullOrEmpty(weaponGID))
            {
                this._weaponEquipped.Add(weaponGID);
                this._weaponAvailable.Remove(weaponGID);
            }

            seat.Weapon[weaponCategory] = weaponGID;
        }

        public void ClearAll()
        {
            for (int i = 0; i < 5; i++)
            {
                this.ChangePlayer(i, string.Empty, false);

                for (int j = 0; j < 5; j++)
                {
                    this.ChangeWeapon(i, j, string.Empty);
                }
            }

            // Refreshes once after every seat has been emptied instead of once per seat.
            this.RefreshPlayerData(true);
        }

        public void AddCard(bool isCT, string cardID)
		{
		    this.IsChanged = true;
		    BaseUserCards card = this._cardList[cardID];
		    int capacity = card.Capacity;
		    this.CardLineup.CardList[isCT].Add(cardID);
		    this.TotalCost[isCT] += capacity;
		    // The greedy pass is not rerun here: the new card is eligible only if it fits in what
		    // remains, and otherwise it only adds to TotalCost.
		    if (this.ActualCost[isCT] + capacity <= this.MaxCapacity)
		    {
		        this.CardLineup.Eligible[isCT].Add(cardID);
		        this.ActualCost[isCT] += capacity;
		    }
		}

		public void RemoveCard(bool isCT, string cardID)
		{
		    this.IsChanged = true;
		    BaseUserCards card = this._cardList[cardID];
		    int capacity = card.Capacity;
		    this.CardLineup.CardList[isCT].Remove(cardID);
		    this.TotalCost[isCT] -= capacity;
		    if (this.CardLineup.Eligible[isCT].Contains(cardID))
		    {
		        this.CardLineup.Eligible[isCT].Remove(cardID);
		        this.ActualCost[isCT] -= capacity;
		    }
		    // Reruns the greedy pass so that cards which did not fit before can use the freed
		    // capacity.
		    this.RefreshEligible(isCT);
		}

		public void RemoveCard(bool isCT, int index)
		{
		    string cardID = this.CardLineup.CardList[isCT][index];
		    this.RemoveCard(isCT, cardID);
		}

        public void RemoveCardAll(bool isCT)
        {
            this.IsChanged = true;

            this.CardLineup.CardList[isCT].Clear();
            this.CardLineup.Eligible[isCT].Clear();
            // Costs are zeroed directly, since both lists are now empty.
            this.TotalCost[isCT] = 0;
            this.ActualCost[isCT] = 0;
        }

        public void LineupAutoFill()
		{
            SelfUserData selfUser = SelfUserData.GetInstance();

            List<int> emptyIndexes = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                if (!string.IsNullOrEmpty(this.SeatLineup[i].PlayerID))
                    continue;

                emptyIndexes.Add(i);
            }

            if (emptyIndexes.Count == 0)
                return;

            List<string> fillupList = new List<string>();
            List<SelfUserPlayerData> players = new List<SelfUserPlayerData>();

            foreach (SelfUserPlayerData player in selfUser.UserPlayerList)
			{
				if (this.IsInLineup(player.PlayerID))
					continue;
				players.Add(player);
			}

			// Players who are not already seated, sorted by overall with the highest first; empty
			// seats are filled in ascending index order, so the lowest empty seat gets the best
			// player.
			var orderedPlayers = players.OrderByDescending(o => o.CurrentAttr.GetOverall());
			foreach (SelfUserPlayerData player in orderedPlayers)
			{
				fillupList.Add(player.PlayerID);
			}

			foreach (int index in emptyIndexes)
			{
				if (fillupList.Count == 0)
					break;
				string playerID = fillupList[0];
				fillupList.RemoveAt(0);
				this.ChangePlayer(index, playerID, false);
			}

			this.RefreshPlayerData(true);
        }

		public void WeaponAutoFill()
		{
			Dictionary<int, List<string>> availableWeaponByType = new Dictionary<int, List<string>>();
			for (int weaponIndex = 0; weaponIndex < 4; weaponIndex++)
			{
				// The pools are built once, up front, from _weaponAvailable; removing each pick
				// from its pool keeps the same weapon from going to two seats.
				availableWeaponByType.Add(weaponIndex, GetWeaponByWeaponIndex(weaponIndex));
			}
			// Slot 4 shares the same list object as slot 3, so a weapon picked for one of these
			// slots is not offered to the other.
			availableWeaponByType.Add(4, availableWeaponByType[3]);

            SelfUserData selfUser = SelfUserData.GetInstance();
            UserInventoryData inventory = selfUser.UserInventory;
			for (int seatIndex = 0; seatIndex < 5; seatIndex++)
			{
                ProfileTeamData.TeamSeat seat = this.SeatLineup[seatIndex];
                List<int> favoriteWeapons = new List<int>();
                
                // An empty seat has no favourite types, so it draws from the whole pool.
                if (!string.IsNullOrEmpty(seat.PlayerID))
                {
                    favoriteWeapons = selfUser.GetPlayer(seat.PlayerID).FavoriteWeapon;
                }

				List<string> weaponSeat = seat.Weapon;
				for (int i = 0; i < 5; i++)
				{
					if (!string.IsNullOrEmpty(weaponSeat[i]))
						continue;

                    if (availableWeaponByType[i].Count == 0)
                        continue;

					List<string> availableWeapon = availableWeaponByType[i];
                    List<string> preferredWeapon = new List<string>();
                    foreach (string weaponGID in availableWeapon)
			        {
			            GameWeaponBase weapon = inventory.GetWeaponByGID(weaponGID);
			            if (favoriteWeapons.Contains(weapon.WeaponType))
                            preferredWeapon.Add(weaponGID);
			        }

                    // Falls back to the full pool when no weapon matches the player's favourite
                    // weapon types.
                    if (preferredWeapon.Count > 0)
                        availableWeapon = preferredWeapon;
                    
                    int weaponIndex = UnityEngine.Random.Range(0, availableWeapon.Count);
                    string selectedWeaponGID = availableWeapon[weaponIndex];
					availableWeaponByType[i].Remove(selectedWeaponGID);
					this.ChangeWeapon(seatIndex, i, selectedWeaponGID);
				}
			}
		}

		public void CardAutoFill(bool isCT)
		{
			TacticScreen tacticScreen = TacticScreen.GetInstance(); 

			List<string> currentCardGIDs = this.CardLineup.CardList[isCT];
			// Each side is topped up to five cards in total.
			int maxCardReady = 5;
			int remainingSlot = maxCardReady - currentCardGIDs.Count;
			
			List<string> availableCardGIDs = new List<string>();
			foreach (var pair in this._cardList)
			{
			    // A card counts for CT when IsTerroristCard is false, so cards of the other side
			    // are skipped, and so are cards already in the list.
			    if (pair.Value.IsTerroristCard == isCT)
			        continue;
			    if (currentCardGIDs.Contains(pair.Key))
			        continue;
			    availableCardGIDs.Add(pair.Key);
			}
			
			for (int i = 0; i < remainingSlot; i++)
			{
				if (availableCardGIDs.Count == 0)
					break;
				
				int cost = this.ActualCost[isCT];
				// Each round drops candidates that no longer fit the remaining capacity, so every
				// pick lands in Eligible; Max(0, …) covers an ActualCost that exceeds a
				// MaxCapacity which has since shrunk.
				int remainingCapacity = Mathf.Max(0, this.MaxCapacity - cost);
				for (int cardIter = 0; cardIter < availableCardGIDs.Count; cardIter++)
				{
				    string cardID = availableCardGIDs[cardIter];
				    BaseUserCards card = this._cardList[cardID];
				    if (remainingCapacity < card.Capacity)
				        availableCardGIDs.RemoveAt(cardIter--);
				}
				if (availableCardGIDs.Count == 0)
				    break;
				
				int cardIndex = UnityEngine.Random.Range(0, availableCardGIDs.Count);
				string selectedCardGID = availableCardGIDs[cardIndex];
				availableCardGIDs.RemoveAt(cardIndex);
				int capacity = this._cardList[selectedCardGID].Capacity;

				this.AddCard(isCT, selectedCardGID);
				// Each picked card is also recorded in the screen's "UserRevealedCard" set.
				tacticScreen.RevealedItem["UserRevealedCard"].Add(selectedCardGID);
			}
		}

		/// <summary>
		/// Filters the unequipped pool down to the weapon types that UtilWeapon maps to the given
		/// slot index.
		/// </summary>
		public List<string> GetWeaponByWeaponIndex(int weaponIndex)
		{
			List<string> availableWeapons = new List<string>();
		    UserInventoryData inventory = TELVILIO.SelfUserData.GetInstance().UserInventory;
		    List<int> weaponTypeByIndex = UtilWeapon.ListWeaponTypeByWeaponIndex(weaponIndex);
			foreach (string weaponGID in this._weaponAvailable)
			{
				GameWeaponBase weapon = inventory.GetWeaponByGID(weaponGID);
			    if (weaponTypeByIndex.Contains(weapon.WeaponType))
			    {
			        availableWeapons.Add(weaponGID);
			    }
			}
			return availableWeapons;
		}

		/// <summary>
		/// Filters the unequipped pool down to weapons of exactly the given type.
		/// </summary>
		public List<string> GetWeaponByWeaponType(int weaponType)
		{
			List<string> availableWeapons = new List<string>();
			UserInventoryData inventory = TELVILIO.SelfUserData.GetInstance().UserInventory;
			foreach (string weaponGID in this._weaponAvailable)
			{
				GameWeaponBase weapon = inventory.GetWeaponByGID(weaponGID);
				if (weapon.WeaponType == weaponType)
				{
				    availableWeapons.Add(weaponGID);
				}
			}
			return availableWeapons;
		}

        public bool IsInLineup(string playerID)
        {
            foreach (ProfileTeamData.TeamSeat seat in this.SeatLineup)
            {
                // A seat whose PlayerID is null is compared without throwing.
                if (string.Equals(seat.PlayerID, playerID))
                    return true;
            }
            return false;
        }

	    /// <summary>
	    /// Adds up, over equipped weapons with a positive refill price, the missing durability
	    /// times that price. For example, MaxDurability 100, durability 70 and price 3 add 90.
	    /// </summary>
	    public int GetTotalRefillPrice()
	    {
	        int price = 0;

            int maxDurability = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxDurability;

            UserInventoryData inventory = SelfUserData.GetInstance().UserInventory;

	        for (int seatIndex = 0; seatIndex < 5; seatIndex++)
	        {
                ProfileTeamData.TeamSeat seat = this.SeatLineup[seatIndex];
                List<string> weaponSeat = seat.Weapon;
				for (int weaponIndex = 0; weaponIndex < 5; weaponIndex++)
				{
                    string weaponGID = weaponSeat[weaponIndex];
                    if (string.IsNullOrEmpty(weaponGID))
                        continue;

                    GameWeaponBase weaponBase = inventory.GetWeaponByGID(weaponGID);
                    if (weaponBase.RefillPrice <= 0)
                        continue;

                    UserInventoryData.InventoryWeapon weapon = inventory.WeaponList[weaponGID];
                    int missingDur = maxDurability - weapon.Durability;

                    price += missingDur * weaponBase.RefillPrice;
				}
	        }

	        return price;
	    }
	}
}
