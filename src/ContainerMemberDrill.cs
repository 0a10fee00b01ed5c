/*
 * Drives the training screen as a two-step state machine on top of the member list. The user first
 * picks one player to train, then picks up to four other players to sacrifice for experience.
 * Picking a trainee snapshots a clone of that player and switches to the sacrifice state. After a
 * one-second loading pause, the list is rebuilt with forced filters that hide lineup players and
 * the trainee. Each sacrifice toggle updates fixed slots, and UpdateChildView then recomputes the
 * cost, the experience preview and each item's look and callback. Training checks the price, asks
 * for confirmation and sends the request, then applies the outcome locally and chains result
 * popups before reselecting the same trainee.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class ContainerMemberDrill : ContainerMemberList
	{
		[Header("Drill")]
		public BlockMemberDrillTrainingItem MemberTrainingItem;
		public BlockMemberDrillSacrificedFrame[] MemberSacrificedFrames;
		public UILabel LabelCost;
		public UILabel LabelExperience;
		public GameObject ArrowUpExperience;
		public UILabel LabelInfoHint;
		public GameObject Loading;

		[Header("Buttons")]
		public ButtonTELVILIO ButtonRemoveTrainingPlayer;
		public ButtonTELVILIO ButtonDrill;
		public ButtonTELVILIO ButtonReset;

		/// <summary>
		/// Number of sacrifice slots. It sizes _sacrificedPlayerIDs, and UpdateChildView indexes
		/// MemberSacrificedFrames up to this count.
		/// </summary>
		private const int _sacrificedCount = 4;
		/// <summary>
		/// Seconds the loading overlay stays up after a trainee is picked, before the list is
		/// rebuilt.
		/// </summary>
		private const float _loadingTime = 1f;

		private const string _textHintExp = "Select which player you want to train in orded to gain XP";
		/// <summary>
		/// {0} is filled with the trainee's name from the snapshot in UpdateChildView.
		/// </summary>
		private const string _textHintSacrifice = "Select up to 4 players to help {0} gain XP";
		private const string _textLeftoverHeader = "Leftover Items Returned";
		private const string _textLeftoverContent = "All skins and costumes previously equipped by the players who left has been returned to your warehouse.";
		private const string _textLeftoverButton = "CONTINUE";

		private MemberListScreen _screen;

		/// <summary>
		/// Initialize sets this to Unset, and the first UpdateView moves it to SelectDrill. Only
		/// SelectPlayerToTrain moves it to SelectSacrifice.
		/// </summary>
		private State _viewState;
		/// <summary>
		/// Drill-typed views of the first _shownMemberCount pooled items, rebuilt on every
		/// UpdateView. The cast requires the list's item prefab to be a BlockMemberDrillItem.
		/// </summary>
		private List<BlockMemberDrillItem> _memberDrillItems;

		private string _trainedPlayerID;
		/// <summary>
		/// Fixed-length slot list of _sacrificedCount entries. A slot is free when it holds null or
		/// an empty string. The slot's index decides both the frame the player appears in and the
		/// number shown on the item.
		/// </summary>
		private List<string> _sacrificedPlayerIDs;
		/// <summary>
		/// Count of filled slots. HandleSacrificePlayer keeps it in step, and ResetToSelectPlayer
		/// zeroes it.
		/// </summary>
		private int _sacrificedPlayerCount;

		/// <summary>
		/// Clone of the trainee taken at selection, so previews never touch the stored player.
		/// </summary>
		private SelfUserPlayerData _playerBeforeGained;
		/// <summary>
		/// A preview clone while in the sacrifice view. After a real training it holds the player
		/// record returned by GetPlayer instead.
		/// </summary>
		private SelfUserPlayerData _playerAfterGained;

		#region Override Method

		public override void Initialize()
		{
			base.Initialize();

			_screen = MemberListScreen.GetInstance();

			_viewState = State.Unset;
			_memberDrillItems = new List<BlockMemberDrillItem>();
			_trainedPlayerID = null;
			_sacrificedPlayerIDs = new List<string>();
			_sacrificedPlayerCount = 0;

			// Slots are pre-filled so indexing up to _sacrificedCount is valid before anything is
			// selected.
			for (int i = 0; i < _sacrificedCount; i++)
			{
				_sacrificedPlayerIDs.Add(string.Empty);
			}

			// Set button callbacks
			EventDelegate.Set(this.ButtonRemoveTrainingPlayer.OnFinished, this.ResetToSelectPlayer);
			EventDelegate.Set(this.ButtonDrill.OnFinished, this.TrainPlayer);
			// Reset and remove-trainee share one handler, and both drop the trainee and every
			// sacrifice.
			EventDelegate.Set(this.ButtonReset.OnFinished, this.ResetToSelectPlayer);
		}

		public override void UpdateView(FilterData filterData, SortData sortData)
		{
			// For filtering: what for when there is a state change but the filter list on UI is not drill
			// Remove unnecessary filter by users
			if (_viewState == State.SelectSacrifice)
			{
				// Earlier copies of the forced filters are removed first, so repeated updates in
				// this state never stack duplicates. The base class stores this filter object as
				// _filter, which lets ResetToSelectPlayer strip them later.
				filterData.RemoveFilter(FilterType.FilterLineup);
				filterData.RemoveFilter(FilterType.FilterPlayerID);

				filterData.AddFilter(new FilterTypeLineup(false)); // force not lineup players
				filterData.AddFilter(new FilterTypePlayerID(_trainedPlayerID)); // force not shown trained player
			}

			// The base call rebuilds pooled views from the filtered, sorted players and sets
			// _shownMemberCount, which the loop below relies on.
			base.UpdateView(filterData, sortData);

			_memberDrillItems.Clear();
			for (int i = 0; i < _shownMemberCount; i++)
			{
				_memberDrillItems.Add((BlockMemberDrillItem)_shownMembersViews[i]);
			}

			if (_viewState == State.Unset)
			{
				ChangeViewState(State.SelectDrill);
			}

			UpdateChildView();
		}

		#endregion

		protected override void UpdateMemberCount()
		{
			bool isSacrificed = _sacrificedPlayerCount > 0;
			// The count shows what would remain after training. For example, 20 players with 3
			// filled slots shows 17, in a different colour while any slot is filled.
			int memberCount = _members.Count - _sacrificedPlayerCount;

			UtilColor.SetLabelDrillMemberCountColor(this.MemberCount, isSacrificed);
			this.MemberCount.text = memberCount.ToString();
		}

		private void UpdateChildView()
		{
			bool isSacrificeView = _viewState == State.SelectSacrifice;
			// Drilling needs the sacrifice view plus at least one filled slot, and the experience
			// label follows the same rule.
			bool isOkToDrill = isSacrificeView && _sacrificedPlayerCount > 0;

			this.ButtonDrill.isEnabled = isOkToDrill;
			this.ButtonReset.isEnabled = isSacrificeView;
			this.LabelExperience.enabled = isOkToDrill;

			this.ArrowUpExperience.SetActive(false);

			if (isSacrificeView)
			{
				if (isOkToDrill)
				{
					int addedExp = CalculateExpGiven(_sacrificedPlayerIDs);
					this.LabelExperience.text = string.Format("+{0} XP", addedExp);

					// Simulate player training (after)
					_playerAfterGained = _playerBeforeGained.DeepClone();
					_playerAfterGained.ModifyExp(addedExp);

					int newOVR = _playerAfterGained.CurrentAttr.GetOverall();
					int newOFF = _playerAfterGained.CurrentAttr.GetOffense();

					int currentOVR = _playerBeforeGained.CurrentAttr.GetOverall();
					// If the rating rises, the new figures are shown and the bar fills from zero
					// to the clone's experience against the clone's maximum. Otherwise the bar
					// runs from the snapshot's experience to the clone's, against the snapshot's
					// maximum.
					if (newOVR > currentOVR)
					{
						this.MemberTrainingItem.UpdateOVROffLabel(newOVR, newOFF);
						this.MemberTrainingItem.UpdateEXPBar(0, _playerAfterGained.CurrentExp, _playerAfterGained.GetMaxExp());

						this.ArrowUpExperience.SetActive(true);
					}
					else
					{
						this.MemberTrainingItem.ResetOVRLabel();
						this.MemberTrainingItem.UpdateEXPBar(_playerBeforeGained.CurrentExp, _playerAfterGained.CurrentExp, _playerBeforeGained.GetMaxExp());
					}
				}
				else
				{
					this.MemberTrainingItem.ResetOVRLabel();
					this.MemberTrainingItem.ResetExpBar();
				}

				// Calculate price
				var price = CalculateTrainingCost(_trainedPlayerID, _sacrificedPlayerIDs);

				// Update look
				this.LabelCost.text = $"{price}";
				this.LabelInfoHint.text = string.Format(_textHintSacrifice, _playerBeforeGained.Name);
			}
			else
			{
				// With no trainee there is nothing to price, so the cost shows zero.
				this.LabelCost.text = "0";
				this.LabelInfoHint.text = _textHintExp;
			}

			// Handle each member (item)
			for (int i = 0; i < _shownMemberCount; i++)
			{
				var drillItem = _memberDrillItems[i];
				var playerID = drillItem.BindedPlayerID;

				if (_viewState == State.SelectDrill)
				{
					drillItem.ToggleDrillView();
				}
				else if (_viewState == State.SelectSacrifice)
				{
					int index = _sacrificedPlayerIDs.IndexOf(playerID);
					if (index != -1)
					{
						// The shown number is 1-based, so a player in slot 0 displays 1.
						drillItem.ToggleSacrificeSelectedView(index + 1);
					}
					else
					{
						drillItem.ToggleSacrificeUnselectedView();
					}
				}
			}

			// Handle sacrificed frames
			SelfUserData userData = SelfUserData.GetInstance();
			// Each frame mirrors the slot of the same index. Clearing slot 2 hides only the third
			// frame and leaves the others in place.
			for (int i = 0; i < _sacrificedCount; i++)
			{
				string sacrificedPlayerID = _sacrificedPlayerIDs[i];

				if (!string.IsNullOrEmpty(sacrificedPlayerID))
				{
					this.MemberSacrificedFrames[i].SetViewActive(true);
					this.MemberSacrificedFrames[i].UpdateView(userData.GetPlayer(sacrificedPlayerID));
				}
				else
				{
					this.MemberSacrificedFrames[i].SetViewActive(false);
				}
			}

			// Update callbacks
			for (int i = 0; i < _shownMemberCount; i++)
			{
				// Taps are rebound on every refresh, so the same item picks a trainee in one state
				// and toggles a sacrifice in the other.
				if (_viewState == State.SelectDrill)
				{
					_memberDrillItems[i].OnSelected = this.SelectPlayerToTrain;
				}
				else if (_viewState == State.SelectSacrifice)
				{
					_memberDrillItems[i].OnSelected = this.HandleSacrificePlayer;
				}
			}

			for (int i = 0; i < _sacrificedCount; i++)
			{
				this.MemberSacrificedFrames[i].OnDismiss = this.HandleSacrificePlayer;
			}
		}

		private void ChangeViewState(State newState)
		{
			// This only assigns the state; the callers refresh the view themselves.
			if (newState != _viewState)
			{
				_viewState = newState;
			}
		}

		public void GoToStateDrill(string playerID)
		{
			// A pending sacrifice selection is discarded first, so its slots and forced filters do
			// not carry over. A null or empty ID then just leaves the screen in trainee selection.
			if (_viewState == State.SelectSacrifice)
			{
				ResetToSelectPlayer();
			}

			if (!string.IsNullOrEmpty(playerID))
			{
				SelectPlayerToTrain(playerID);
			}
		}

		#region Button & Input Event Handling

		private void SelectPlayerToTrain(string playerID)
		{
			_trainedPlayerID = playerID;
			_playerBeforeGained = SelfUserData.GetInstance().GetPlayer(_trainedPlayerID).DeepClone();

			// Only 1 object ever is shown
			this.MemberTrainingItem.gameObject.SetActive(true);
			this.MemberTrainingItem.UpdateView(_playerBeforeGained, null);
			this.MemberTrainingItem.ResetOVRLabel();
			this.MemberTrainingItem.ResetExpBar();

			ChangeViewState(State.SelectSacrifice);

			// The delayed UpdateView runs in the new state, so the rebuilt list gets the sacrifice
			// filters.
			SetLoadingViewActive(true);
			UtilGeneral.RunWithSecondDelay(_loadingTime, () =>
			{
				SetLoadingViewActive(false);
				UpdateView(_filter, _sort);
			});
		}

		private void SetLoadingViewActive(bool isActive)
		{
			this.Loading.SetActive(isActive);

			// Header buttons, the container and scrolling are the inverse of the overlay, so the
			// list cannot be used while it is being rebuilt.
			_screen.SetHeaderButtonsActive(!isActive);
			this.Container.gameObject.SetActive(!isActive);
			this.ScrollView.enabled = !isActive;
		}

		private void HandleSacrificePlayer(string playerID)
		{
			// A tap on a player who is already in a slot removes them. Otherwise the player goes
			// into the first free slot. If all four slots are full, nothing changes and no refresh
			// happens.
			bool isDismiss = false;
			bool isAdd = false;

			for (int i = 0; i < _sacrificedCount; i++)
			{
				if (playerID.Equals(_sacrificedPlayerIDs[i]))
				{
					// The slot is nulled rather than shifted, so the other selections keep their
					// numbers and frames.
					_sacrificedPlayerIDs[i] = null;
					_sacrificedPlayerCount--;
					isDismiss = true;
					break;
				}
			}

			if (!isDismiss)
			{
				for (int i = 0; i < _sacrificedCount; i++)
				{
					if (string.IsNullOrEmpty(_sacrificedPlayerIDs[i]))
					{
						_sacrificedPlayerIDs[i] = playerID;
						_sacrificedPlayerCount++;
						isAdd = true;
						break;
					}
				}
			}

			if (isDismiss || isAdd)
			{
				// Only the count label and child view refresh; the filtered list stays as it is.
				UpdateMemberCount();
				UpdateChildView();
			}
		}

		private void ResetToSelectPlayer()
		{
			// Reset variables to default
			_trainedPlayerID = null;
			_playerBeforeGained = null;

			_sacrificedPlayerCount = 0;
			for (int i = 0; i < _sacrificedCount; i++)
			{
				_sacrificedPlayerIDs[i] = null;
			}

			this.MemberTrainingItem.gameObject.SetActive(false);

			ChangeViewState(State.SelectDrill);

			// Remove forced filter
			_filter.RemoveFilter(FilterType.FilterLineup);
			// With the forced filters gone, the rebuild shows lineup players and the former
			// trainee again.
			_filter.RemoveFilter(FilterType.FilterPlayerID);

			UpdateView(_filter, _sort);
		}

		private void TrainPlayer()
		{
			SelfUserData selfUserData = SelfUserData.GetInstance();
			var currentUserData = selfUserData.UserCharData;

			int price = CalculateTrainingCost(_trainedPlayerID, _sacrificedPlayerIDs);
			var trainingPrice = new BasePrice() { Type = "BCoins", Value = price };

			// The price uses the same formula as the displayed cost and is charged in BCoins. If
			// the user has too little, the method stops before any confirmation or request.
			bool isOKToTrain = currentUserData.CheckPrice(trainingPrice);
			if (!isOKToTrain)
			{
				GeneralPopUpConfirmation.ShowCostNotEnough(trainingPrice.Type);
				return;
			}

			PopupTrainingConfirmation.ShowTrainingConfirmation(_trainedPlayerID, _sacrificedPlayerCount, price, () =>
			{
				TrainingRequestHandler.TrainPlayer(_trainedPlayerID, _sacrificedPlayerIDs, ret =>
				{
					currentUserData.ModifyPrice(trainingPrice);

					MemberListScreen.GetInstance().RefreshCurrency();

					_playerAfterGained = selfUserData.GetPlayer(_trainedPlayerID);
					// The roles swap here: the clone is taken before ModifyExp, so the level check
					// below compares pre- and post-training values.
					_playerBeforeGained = _playerAfterGained.DeepClone();

					int expGiven = CalculateExpGiven(_sacrificedPlayerIDs);
					_playerAfterGained.ModifyExp(expGiven);
					UtilAchievement.AchieveOVR(_playerAfterGained.CurrentAttr.GetOverall());
					UtilAchievement.AchieveTeamOVR(selfUserData.GetLineUpOVR());

					// Each filled slot's player is removed locally and recorded both in
					// CallbackPool and in the home screen's dismiss list.
					foreach (string playerID in _sacrificedPlayerIDs)
					{
						if (!string.IsNullOrEmpty(playerID))
						{
							selfUserData.RemoveNonLineUpPlayer(playerID);

							CallbackPool.Activate();
							CallbackPool.AddDismissPlayerID(playerID);

							HomeAdditionalInfo.GetInstance().PlayerDismissList.Add(playerID);
						}
					}

					PopupTrainingResult.ShowTrainingResult(_trainedPlayerID, () =>
					{
						// Tell user about returned costumes first,
						// then check if the player leveled-up, and finally reset
						GeneralPopUpConfirmation.ShowInformation(_textLeftoverHeader, _textLeftoverContent, _textLeftoverButton, () =>
						{
							// The skill-up batch appears only when the level rose. Both paths end
							// by reselecting the trainee.
							if (_playerAfterGained.Level <= _playerBeforeGained.Level)
							{
								ReselectPlayer(_trainedPlayerID);
							}
							else
							{
								PopupSkillUp.ShowBatch(_playerAfterGained, _playerBeforeGained, () =>
								{
									ReselectPlayer(_trainedPlayerID);
								});
							}
						});
					});
				});
			}, null);
		}

		private void ReselectPlayer(string playerID)
		{
			// Resetting first clears the old slots and filters, and selecting again takes a fresh
			// snapshot of the trained player.
			ResetToSelectPlayer();
			SelectPlayerToTrain(playerID);
		}

		#endregion

		#region Calculation <helper>

		/// <returns>The amount of exp given after dismissing all sacrificed players.</returns>
		private int CalculateExpGiven(List<string> sacrificedPlayersID)
		{
			// Sums the configured base experience of each filled slot's rarity class. For example,
			// hypothetical values of 10 and 30 for two rarities give 40 for one player of each.
			// Empty slots add nothing.
			int expGiven = 0;
			SelfUserData userData = SelfUserData.GetInstance();
			ConfTraining conf = BaseInstanceSystem<SystemStatic>.GetInstance().Training;

			for (int i = 0; i < sacrificedPlayersID.Count; i++)
			{
				if (!string.IsNullOrEmpty(sacrificedPlayersID[i]))
				{
					var player = userData.GetPlayer(sacrificedPlayersID[i]);
					string rarity = player.RarityClass;
					expGiven += conf.BaseExpRarity[rarity];
				}
			}

			return expGiven;
		}

		/// <returns>The amount of gold to pay by user.</returns>
		private int CalculateTrainingCost(string playerID, List<string> sacrificedPlayersID)
		{
			SelfUserData userData = SelfUserData.GetInstance();
			// The cost depends only on the trainee's current overall rating and the number of
			// filled slots.
			int playerOVR = userData.GetPlayer(playerID).CurrentAttr.GetOverall();
			int sacrificedPlayerCount = _sacrificedPlayerIDs.FindAll(id => !string.IsNullOrEmpty(id)).Count;

			return CalculateTrainingCost(playerOVR, sacrificedPlayerCount);
		}

		/// <returns>The amount of gold to pay by user.</returns>
		private int CalculateTrainingCost(int playerOVR, int sacrificedPlayerCount)
		{
			// Walks conf.TrainingCost in enumeration order, keeping the value of each key the
			// rating reaches and stopping at the first key it misses, which relies on ascending
			// keys. With hypothetical entries 60→100, 70→200 and 80→300, a rating of 75 picks 200,
			// and two sacrifices give 400. No sacrifices, or a rating below the first key, cost 0.
			int cost = 0;
			ConfTraining conf = BaseInstanceSystem<SystemStatic>.GetInstance().Training;

			if (sacrificedPlayerCount > 0)
			{
				foreach (var kvp in conf.TrainingCost)
				{
					if (playerOVR >= kvp.Key)
					{
						cost = kvp.Value;
					}
					else
					{
						break;
					}
				}

				cost = cost * sacrificedPlayerCount;
			}

			return cost;
		}

		#endregion

		private enum State
		{
			/// <summary>
			/// Unset lasts only until the first UpdateView.
			/// </summary>
			Unset, SelectDrill, SelectSacrifice
		}
	}
}
