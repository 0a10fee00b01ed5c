/*
 * Runs the tactic screen, which switches between the lineup tab and a card tab for either side,
 * and collects which weapons, players and cards were seen during the visit. PrepareScreen and
 * ResumeScreen do the same setup: fresh RevealedItem sets, new-card markers, TacticData, the
 * lineup wired to Synergy.RefreshSynergy, the lineup tab and currency. Leaving goes through
 * SaveTactic, which sends the lineup only when it changed. The back path also merges RevealedItem
 * into persisted revealed data and removes those IDs from the fresh-item sets.
 */
#pragma warning disable 0108
namespace TELVILIO
{
	using System.Collections.Generic;
	using UnityEngine;

	public class TacticScreen : BaseExtendScreen<TacticScreen>
	{
		public const int PanelSelectWeapon = 1;
		public const int PanelSelectPlayer = 2;

		public TacticLineup Lineup;
		public TacticCard Card;

		public ButtonTELVILIO BackButton;
		public ButtonTELVILIO LineupButton;
		public ButtonTELVILIO CardCTButton;
		public ButtonTELVILIO CardTRButton;
		public BlockNotifToggleVisual LineupToggle;
		public BlockNotifToggleVisual CardCTToggle;
		public BlockNotifToggleVisual CardTRToggle;
		/// <summary>
		/// Holds the IDs seen during this visit, under the same three keys used in persisted
		/// revealed data. Cards such as PlayerCardTacticUI add to it, and it is rebuilt empty on
		/// every prepare or resume.
		/// </summary>
		public Dictionary<string, HashSet<string>> RevealedItem { get; private set; }

		public TacticSynergy Synergy;
		public ButtonTELVILIO SynergyInfoButton;
		public UILabel LabelBCoins;

		protected override void Awake()
		{
			base.Awake();
			EventDelegate.Set(BackButton.OnFinished, SaveAndGoToBack);
			EventDelegate.Set(LineupButton.OnFinished, ChangeTabLineup);
			EventDelegate.Set(CardCTButton.OnFinished, ChangeTabCT);
			EventDelegate.Set(CardTRButton.OnFinished, ChangeTabTR);
			EventDelegate.Set(SynergyInfoButton.OnFinished, ShowSynergyInfo);
		}

		public override void PrepareScreen()
		{
			base.PrepareScreen();

			RevealedItem = new Dictionary<string, HashSet<string>>();
			RevealedItem["UserRevealedWeapon"] = new HashSet<string>();
			RevealedItem["UserRevelaedPlayer"] = new HashSet<string>();
			RevealedItem["UserRevealedCard"] = new HashSet<string>();
			SetNewNotifCard();

			// TacticData.Initialize runs before Lineup.Initialize, which reads
			// TacticData.GetInstance() and its seats.
			TacticData.Initialize();
			Lineup.Initialize(Synergy.RefreshSynergy);
			ChangeTabLineup();

			TutorialManager.HandleTutorialUI(7, Lineup.SubstitutePlayer);

			RefreshCurrency();
		}

		public override void ResumeScreen()
		{
			base.ResumeScreen();

			RevealedItem = new Dictionary<string, HashSet<string>>();
			RevealedItem["UserRevealedWeapon"] = new HashSet<string>();
			RevealedItem["UserRevelaedPlayer"] = new HashSet<string>();
			RevealedItem["UserRevealedCard"] = new HashSet<string>();
			SetNewNotifCard();

			TacticData.Initialize();
			Lineup.Initialize(Synergy.RefreshSynergy);
			ChangeTabLineup();

			TutorialManager.HandleTutorialUI(7, Lineup.SubstitutePlayer);

			RefreshCurrency();
		}

		private void SaveAndGoToBack()
		{
			SaveTactic(GotoPrevScreen);
		}

		public void SaveAndGoToShop()
		{
			SaveTactic(GoToShop);
		}

		public void SaveTactic(System.Action onComplete)
		{
			var tacticData = TacticData.GetInstance();
			// With no changes, onComplete runs at once. Otherwise it runs inside the request
			// callback, after the achievements count the seats with a main weapon and the cards on
			// both sides.
			if (tacticData.IsChanged)
			{
				TacticRequestHandler.SendTacticDataRequest(tacticData, () =>
				{
					HomeAdditionalInfo.GetInstance().IsLineUpChange = true;
					UtilAchievement.EquipMemberWithMainWeapon(tacticData.SeatLineup.FindAll(seat => !string.IsNullOrEmpty(seat.Weapon[ConstWeapon.IndexMain])).Count);
					UtilAchievement.EquipTacticCard(tacticData.CardLineup.CardList.CT.Count + tacticData.CardLineup.CardList.TR.Count);
					onComplete();
				});
			}
			else
				onComplete();
		}

		private void GotoPrevScreen()
		{
			var persist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
			var revealedItemData = persist.RevealedItem;
			var freshItemData = persist.FreshItem;

			revealedItemData.AddNewSet("UserRevealedWeapon", RevealedItem["UserRevealedWeapon"]);
			revealedItemData.AddNewSet("UserRevelaedPlayer", RevealedItem["UserRevelaedPlayer"]);
			revealedItemData.AddNewSet("UserRevealedCard", RevealedItem["UserRevealedCard"]);
			revealedItemData.SaveData();

			// Seen weapons are removed from both the tactic and warehouse fresh sets, seen cards
			// from the tactic set, and seen players from the member set.
			freshItemData.Tactic.ExceptWith(RevealedItem["UserRevealedWeapon"]);
			freshItemData.Tactic.ExceptWith(RevealedItem["UserRevealedCard"]);
			freshItemData.Warehouse.ExceptWith(RevealedItem["UserRevealedWeapon"]);
			freshItemData.Member.ExceptWith(RevealedItem["UserRevelaedPlayer"]);
			freshItemData.SaveData();

			// This runs after both saves, then the screen returns to the previous one on the
			// stack.
			CallbackPool.Disable();
			var screenData = ScreenData.GetInstance();
			var screenID = screenData.GetStackPrevious();
			UtilScreen.ChangeScreen(screenID);
		}

		private void GoToShop()
		{
			UtilScreen.ChangeScreen(8);
		}

		public void ShowSynergyInfo()
		{
			Tooltip.ShowTooltip("Synergy", "Gain additional card capacity for over 100 synergy. Removing player from the squad may reduce your team synergy.");
		}

		public void RefreshCurrency()
		{
			LabelBCoins.text = UtilTextFormat.FormatNumber(SelfUserData.GetInstance().UserCharData.BCoins);
		}

		public void SetNewNotifCard()
		{
			// The CT marker checks cards whose IsTerrorist is false, and the TR marker checks
			// those where it is true.
			var hasNewCardCT = CheckIfAnyNewCard(false);
			var hasNewCardTR = CheckIfAnyNewCard(true);
			CardCTToggle.NotifIcon.gameObject.SetActive(hasNewCardCT);
			CardTRToggle.NotifIcon.gameObject.SetActive(hasNewCardTR);
		}

		private bool CheckIfAnyNewCard(bool isT)
		{
			var persist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
			var userInventory = SelfUserData.GetInstance().UserInventory;

			foreach (var card in userInventory.CardList)
			{
				// Returns true on the first unrevealed card of the requested side, and false when
				// no card matches, such as with an empty card list.
				if (card.Value.CardData.IsTerrorist != isT)
					continue;

				if (!persist.RevealedItem.IsItemRevealed("UserRevealedCard", card.Value.CardID))
					return true;
			}

			return false;
		}

		private void ChangeTabLineup()
		{
			LineupToggle.Select();
			Lineup.gameObject.SetActive(true);
			Card.gameObject.SetActive(false);
			Lineup.Refresh();
		}

		private void ChangeTabCT()
		{
			CardCTToggle.Select();
			Lineup.gameObject.SetActive(false);
			Card.gameObject.SetActive(true);
			// The card tab is initialized again on every switch, so it always shows the side just
			// picked.
			Card.Initialize(true);
			Card.Refresh();
		}

		private void ChangeTabTR()
		{
			CardTRToggle.Select();
			Lineup.gameObject.SetActive(false);
			Card.gameObject.SetActive(true);
			Card.Initialize(false);
			Card.Refresh();
		}
	}
}
