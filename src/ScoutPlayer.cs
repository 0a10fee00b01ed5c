/*
 * Scout shop panel that offers a single pull and, when configured, a multi pull. Initialize looks
 * up each code in SystemDynamic.ShopGacha and calls Refresh, which shows each price as free or
 * paid. Each buy method registers the paid variant of the same pull as ScoutScreen's retry action.
 * It then checks cost and roster space before handing off to ScoutScreen.Buy.
 */
using UnityEngine;

namespace TELVILIO
{
	public class ScoutPlayer : ScoutContent
	{
		[SerializeField] private GachaPrice _priceSingle;
		[SerializeField] private GachaPrice _priceMultiple;

		private string _codeSingle;
		private string _codeMulti;

		private ConfShopGacha _dataSingle; 
		private ConfShopGacha _dataMulti;

		public void Initialize(string singleCode, string multiCode)
		{
			_codeSingle = singleCode;
			_codeMulti = multiCode;

			SystemDynamic system = SystemDynamic.GetInstance();

			if (!string.IsNullOrEmpty(singleCode))
			{
				// A null or empty code leaves the data null instead of indexing ShopGacha.
				_dataSingle = system.ShopGacha[singleCode];
			}
			else
			{
				_dataSingle = null;
			}

			if (!string.IsNullOrEmpty(multiCode))
			{
				_dataMulti = system.ShopGacha[multiCode];
			}
			else
			{
				_dataMulti = null;
			}

			Refresh();
		}

		public override void Refresh()
		{
			ShowPrice(_codeSingle, _dataSingle, _priceSingle, BuySingle, BuySingleFree);

			// The multi price is hidden entirely when no multi code was given.
			if (_dataMulti != null)
			{
				_priceMultiple.gameObject.SetActive(true);
				ShowPrice(_codeMulti, _dataMulti, _priceMultiple, BuyMulti, BuyMultiFree);
			}
			else
			{
				_priceMultiple.gameObject.SetActive(false);
			}

		}

		private void ShowPrice(string code, ConfShopGacha dataShop, GachaPrice priceDisplay, EventDelegate.Callback buyAction, EventDelegate.Callback buyFree)
		{
			SelfUserCharData userData = SelfUserData.GetInstance().UserCharData;
			int now = UtilTime.GetCurrentTimestamp();
		    
		    bool showTutorial = TutorialManager.IsInTutorial(6);
            // A free pull is never offered during tutorial step 6, even when one is available.
            bool haveFreeGacha = !showTutorial && userData.IsFreeGachaAvailable(now, code);
            if (haveFreeGacha)
            {
                priceDisplay.ChangeDisplay(code, dataShop, true, buyFree);
            }
            else
            {
                priceDisplay.ChangeDisplay(code, dataShop, false, buyAction);
            }
		}

		private void BuySingleFree()
		{
			// Even after a free pull, the retry action is the paid BuySingle, so "again" is
			// charged.
			BaseExtendScreen<ScoutScreen>.GetInstance().SetAgain(BuySingle);
			Buy(_codeSingle, _dataSingle, true);
		}

		public void BuySingle()
		{
			BaseExtendScreen<ScoutScreen>.GetInstance().SetAgain(BuySingle);
			Buy(_codeSingle, _dataSingle, false);
		}

		public void BuyMultiFree()
		{
            BaseExtendScreen<ScoutScreen>.GetInstance().SetAgain(BuyMulti);
			Buy(_codeMulti, _dataMulti, true);
		}

		public void BuyMulti()
		{
			BaseExtendScreen<ScoutScreen>.GetInstance().SetAgain(BuyMulti);
            Buy(_codeMulti, _dataMulti, false);
		}

		private bool ValidateMemberCount(int addMember)
		{
			var userData = SelfUserData.GetInstance().UserCharData;
			// The roster may end exactly at capacity. For example, 45 members plus a 5-pull
			// against a maximum of 50 passes, but 46 members fails.
			int cur = userData.Team.Members.Count + addMember;
			int max = userData.Team.MaxMembers;

			return cur <= max;
		}

		private bool ValidateCost(string code, ConfShopGacha shop, bool freeMode)
		{
			var userData = SelfUserData.GetInstance().UserCharData;

			// Free availability is checked again at buy time, because it may have changed since
			// Refresh drew the button.
			if (freeMode)
			{
				int now = UtilTime.GetCurrentTimestamp();
				return userData.IsFreeGachaAvailable(now, code);
			}
			else
			{
				return userData.CheckPrice(shop.Price);
			}
		}

		private void Buy(string code, ConfShopGacha shop, bool freeMode)
		{
			if (!ValidateCost(code, shop, freeMode))
			{
				GeneralPopUpConfirmation.ShowInformation("Not Enough Gems", "You don't have enough gems to get player");
				return;
			}

			// Cost is checked before roster space, and the pull size is taken from the shop entry.
			int multiplier = shop.Pull.Count;
			if (!this.ValidateMemberCount(multiplier))
			{
				GeneralPopUpConfirmation.ShowInformation("Member Full", "Please clear up space before recruiting new player");
				return;
			}

			BaseExtendScreen<ScoutScreen>.GetInstance().Buy(code, shop, freeMode);
		}
	}
}
