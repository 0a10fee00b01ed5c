/*
 * Asks the player to confirm a tactic card level-up. Show displays the current card beside its
 * next level, marks which stats rise and shows the BCoins cost. SendRequestLevelUp checks the
 * balance and sends the request, and the reply closes the popup and runs the caller's callback.
 */
using UnityEngine;

namespace TELVILIO
{
	public class PopupLevelUpCard : SimpleExtendPopup<PopupLevelUpCard>
	{	
		public Transform 	BeforeCardContainer;
		public Transform 	AfterCardContainer;
		public UILabel		ContentLabel;
		public ShopPriceNormal Price;

		DisplayCard 		_beforeCard;
		DisplayCard 		_afterCard;
		BaseUserCards		_userCard;
		EventDelegate.Callback _onLevelup;

		const string BCoinsNotEnoughFormat = "You don't have enough bcoins to upgrade this card";

		public static void ShowPopup(BaseUserCards cardData, EventDelegate.Callback callback)
		{
			var popup = ScreenShowPopup("Prefab UI/Popup LevelUp Card");
			popup.Show(cardData, callback);
			// During tutorial step 7, the tutorial handler is given the level-up request as its
			// action.
			TutorialManager.HandleTutorialUI(7, () => { popup.SendRequestLevelUp(); });
		}

		public void Show(BaseUserCards userCard, EventDelegate.Callback callback)
		{	
			_onLevelup = callback;
			_userCard = userCard;

			var before = userCard;
			var after = BaseUserCards.GetNextLevel(userCard);

			// The displays are created once per popup instance and reused if Show runs again.
			if(_beforeCard == null) {
				_beforeCard = UtilGeneral.InstantiateObject<DisplayCard>("Prefab UI/Display/Display Card", BeforeCardContainer);
				_beforeCard.DepthManager.SetDepth(21);
			}

			if(_afterCard == null) {
				_afterCard = UtilGeneral.InstantiateObject<DisplayCard>("Prefab UI/Display/Display Card", AfterCardContainer);
				_afterCard.DepthManager.SetDepth(21);
			}

			var before2 = _beforeCard;
			var after2 = _afterCard;

			bool IsLevelUpCapacity = before.Capacity < after.Capacity;
			bool IsLevelUpMaxUsage = false;

			var increased = new System.Collections.Generic.List<bool>();

			// Compares effects by index across levels, so the current card needs at least as many
			// effects as the next level; for example, an effect going from 10 to 12 is flagged
			// true.
			for (int i = 0; i < after.Effects.Count; i++) {
				int valBefore = before.Effects [i].Value;
				int valAfter = after.Effects [i].Value;
				increased.Add(valAfter > valBefore);
			}

			before2.SetPopupLevelupCard(before, false, false, new System.Collections.Generic.List<bool>());
			after2.SetPopupLevelupCard(after, IsLevelUpCapacity, IsLevelUpMaxUsage, increased);
			ContentLabel.text = string.Format("Level up [c][005ECAFF]{0}[-][/c] ?", userCard.CardData.Name);

			// SET PRICE
			Price.ChangeDisplay(userCard.UpgradeBCoins, EnumCurrency.BCoins);
		}

		public void SendRequestLevelUp()
		{
			SelfUserCharData user = SelfUserData.GetInstance().UserCharData;
			int bCoins = _userCard.UpgradeBCoins;
			// For example, with 40 BCoins and a cost of 50, only the information popup appears and
			// nothing is sent.
			if(user.BCoins < bCoins)
			{
				GeneralPopUpConfirmation.ShowInformation("Not Enough BCoins", BCoinsNotEnoughFormat);
				return;
			}

			TacticRequestHandler.SendTacticCardLevelUpRequest(_userCard.CardID, OnLevelUp);
		}

		void OnLevelUp()
		{
			Close();
			UtilGeneral.ExecuteCallback(ref _onLevelup);
		}
	}
}
