/*
 * Drives the shop screen. The tabs switch between the bundle panel (deals, exchange) and the item
 * panel (weapons, skins), and the header shows the three currency balances. Each purchase runs
 * confirm popup, then a ShopRequestHandler request, then a local update in its success callback:
 * deduct the price, mark one-time bundles and deals, claim rewards, and refresh balances once the
 * reward popup closes. A static quick-access setting from SetWeaponQuickAccess makes the next
 * PrepareScreen open a weapon category once. RevealedItem holds two ID sets that GoToPrevScreen
 * saves and removes from the fresh-item set before leaving.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class ShopScreen : BaseExtendScreen<ShopScreen>
	{
		public enum Access
		{
			None = 0,
			Weapon = 1
		}

		/// <summary>
		/// Static so it can be set before the screen exists; the next PrepareScreen reads it and
		/// then resets it to None.
		/// </summary>
		private static ShopScreen.Access QuickAccess = ShopScreen.Access.None;
		private static int AccessWeaponType = 0;

		/// <summary>
		/// Maximum number of locked previews a shop row shows per category; ShopItemContainer stops
		/// its loops when this many are displayed.
		/// </summary>
		public const int AddedLockedItem = 2;

		public ShopBundle DisplayBundle;
		public ShopItem DisplayItem;

		public UILabel LabelGCash;
		public UILabel LabelBCoins;
		public UILabel LabelGems;

		// Button
		public ButtonTELVILIO ButtonBack, ButtonTabDeals, ButtonTabWeapon, ButtonTabSkin, ButtonTabExchange;

		// Popup
		public PopupShopConfirmBundle PopupConfirmBundle;
		public PopupShopConfirmSingle PopupConfirmSingle;
		public PopupCardTransition PopupCardPack;
		private GeneralPopUpConfirmation _popupConfirmCardPack;

		// Property
		public Dictionary<string, HashSet<string>> RevealedItem { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			// These two keys must exist because GoToPrevScreen indexes both; a missing key would
			// throw there.
			this.RevealedItem = new Dictionary<string, HashSet<string>>();
			this.RevealedItem["ShopRevealedWeapon"] = new HashSet<string>();
			this.RevealedItem["ShopRevealedSkin"] = new HashSet<string>();

			// Handlers are added once in Awake, so they are not stacked each time PrepareScreen
			// runs.
			EventDelegate.Add(ButtonBack.OnFinished , GoToPrevScreen);
			EventDelegate.Add(ButtonTabDeals.OnFinished , ChangeTabDeals);
			EventDelegate.Add(ButtonTabWeapon.OnFinished , ChangeTabWeapon);
			EventDelegate.Add(ButtonTabSkin.OnFinished , ChangeTabSkin);
			EventDelegate.Add(ButtonTabExchange.OnFinished , ChangeTabExchange);
		}

		public override void PrepareScreen()
		{
			base.PrepareScreen();
			// Item lists and the bundle panel are set up before any tab is opened, since both tab
			// paths below show their content immediately.
			Initialize();

			switch (QuickAccess)
			{
				case Access.Weapon:
					ChangeTabWeapon();
					switch (AccessWeaponType)
					{
						// Each weapon constant opens the matching tab content and also selects its
						// toggle so the visual state agrees; a value matching no case leaves the
						// weapon tab without a category chosen here.
						case ConstWeapon.Explosive:
							DisplayItem.TabExplosive();
							DisplayItem.ToggleExplosive.Select();
							break;
						case ConstWeapon.Knife:
							DisplayItem.TabKnife();
							DisplayItem.ToggleKnife.Select();
							break;
						case ConstWeapon.Pistol:
							DisplayItem.TabPistol();
							DisplayItem.TogglePistol.Select();
							break;
						case ConstWeapon.Rifle:
							DisplayItem.TabRifle();
							DisplayItem.ToggleRifle.Select();
							break;
						case ConstWeapon.Shotgun:
							DisplayItem.TabShotgun();
							DisplayItem.ToggleShotgun.Select();
							break;
						case ConstWeapon.SMG:
							DisplayItem.TabSMG();
							DisplayItem.ToggleSMG.Select();
							break;
						case ConstWeapon.Sniper:
							DisplayItem.TabSniper();
							DisplayItem.ToggleSniper.Select();
							break;
					}
					break;
				default:	// quickAccess == ShopScreen.Access.None
					ChangeTabDeals();
					break;
			}
			// Clearing the request means a later open without a new SetWeaponQuickAccess call
			// starts on the Deals tab.
			QuickAccess = ShopScreen.Access.None;

			// Tutorial
			TutorialManager.HandleTutorialUI(10);
		}

		private void Initialize()
		{
			DisplayItem.Initialize();
			DisplayBundle.Initialize(this);

			ChangeMoneyVisual();
		}

		public static void SetWeaponQuickAccess(int weaponType)
		{
			ShopScreen.QuickAccess = ShopScreen.Access.Weapon;
			ShopScreen.AccessWeaponType = weaponType;
		}

		public void ChangeMoneyVisual()
		{
			var charData = SelfUserData.GetInstance().UserCharData;
			this.LabelGCash.text = UtilGeneral.DisplayCurrency(charData.GCash);
			this.LabelBCoins.text = UtilGeneral.DisplayCurrency(charData.BCoins);
			this.LabelGems.text = UtilGeneral.DisplayCurrency(charData.Gems);
		}

		public void GoToPrevScreen()
		{
			UserDataPersistenceSystem persistence = UserDataPersistenceSystem.GetInstance();
			UserDataPersistenceSystem.UserRevealedItem revItem = persistence.RevealedItem;
			UserDataPersistenceSystem.UserFreshItem freshItem = persistence.FreshItem;

			// Both sets are saved as revealed before being removed from the fresh set below.
			revItem.AddNewSet("ShopRevealedWeapon", RevealedItem["ShopRevealedWeapon"]);
			revItem.AddNewSet("ShopRevealedSkin", RevealedItem["ShopRevealedSkin"]);
			revItem.SaveData();

			// Removing revealed IDs from the shop's fresh set means those items are no longer
			// counted as fresh the next time the set is read.
			freshItem.Shop.ExceptWith(RevealedItem["ShopRevealedWeapon"]);
			freshItem.Shop.ExceptWith(RevealedItem["ShopRevealedSkin"]);
			freshItem.SaveData();

			var screenData = ScreenData.GetInstance();
			// Returns to whichever screen is recorded as previous on the screen stack.
			int previousScreen = screenData.GetStackPrevious();
			UtilScreen.ChangeScreen(previousScreen);
		}

		public void ChangeTabDeals()
		{
			DisplayBundle.gameObject.SetActive(true);
			DisplayItem.gameObject.SetActive(false);

			DisplayBundle.ShowDeals();
		}

		public void ChangeTabWeapon()
		{
			DisplayBundle.gameObject.SetActive(false);
			DisplayItem.gameObject.SetActive(true);

			DisplayItem.Show(EnumShop.Weapon);
		}

		public void ChangeTabSkin()
		{
			DisplayBundle.gameObject.SetActive(false);
			DisplayItem.gameObject.SetActive(true);

			DisplayItem.Show(EnumShop.Skin);
		}

		public void ChangeTabExchange()
		{
			DisplayBundle.gameObject.SetActive(true);
			DisplayItem.gameObject.SetActive(false);

			DisplayBundle.ShowExchange();
		}

		public void ShowConfirmBundle(string bundleID)
		{
			GameBundle bundleData
				= CollectionBundle.GetInstance().GetData(bundleID);
			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
			// Real-money bundles skip the balance check. If the user can pay, the popup closes
			// after confirming and the purchase runs. Otherwise confirming keeps the popup open
			// and only shows the not-enough message for that price type.
			if (bundleData.Price.Type.Equals("Real")
				|| charData.CheckPrice(bundleData.Price))
			{
				PopupConfirmBundle.ShowBundle(
				bundleData,
				isPopupCloseAfterConfirm: true,
				actionBuy: delegate { this.BuyBundle(bundleID); });
			}
			else
			{
				PopupConfirmBundle.ShowBundle(
				bundleData,
				isPopupCloseAfterConfirm: false,
				actionBuy: delegate
				{
					GeneralPopUpConfirmation.ShowCostNotEnough(bundleData.Price.Type);
				});
			}
		}

		public void ShowConfirmDeal(string dealID)
		{
			GameDeals dealData = CollectionDeals.GetInstance().GetData(dealID);
			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

			if (charData.CheckPrice(dealData.Price))
			{
				// A free deal that passes the price check is bought at once, with no confirmation
				// popup.
				if (dealData.Price.Type.Equals("Free"))
				{
					BuyDeals(dealID);
				}
				else
				{
					PopupConfirmSingle.Show(
						dealData.GetContent(),
						dealData.Price,
						true,
						delegate { BuyDeals(dealID); });
				}
			}
			else
			{
				PopupConfirmSingle.Show(
						dealData.GetContent(),
						dealData.Price,
						false,
						delegate { GeneralPopUpConfirmation.ShowCostNotEnough(dealData.Price.Type); });
			}
		}

		public void ShowConfirmExchange(string exchangeID)
		{
			GameExchange exchangeData = CollectionExchange.GetInstance().GetData(exchangeID);
			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;

			if (charData.CheckPrice(exchangeData.Price))
			{
				PopupConfirmSingle.Show(
					exchangeData.Content,
					exchangeData.Price,
					true,
					delegate { BuyExchange(exchangeID); });
			}
			else
			{
				PopupConfirmSingle.Show(
					exchangeData.Content,
					exchangeData.Price,
					false,
						delegate { GeneralPopUpConfirmation.ShowCostNotEnough(exchangeData.Price.Type); });
			}
		}

		public void OnGCashHeaderClicked()
		{
			UtilInfo.ShowPriceGCashInfo();
		}

		public void OnBCoinsHeaderClicked()
		{
			UtilInfo.ShowPriceBCoinsInfo();
		}

		public void OnGemsHeaderClicked()
		{
			UtilInfo.ShowPriceGemsInfo();
		}

		public void ShowConfirmPack(string packCode)
		{
			ConfCardGachaData packData = TELVILIO.SystemDynamic.GetInstance().CardGacha[packCode];
			// For a pack code X the title reads "X Card Pack", and the description quotes the
			// pack's Gems cost in highlighted markup.
			string title = string.Format("{0} Card Pack", packCode);
			string desc = string.Format("Do you want to buy {0} for [c][ff447f]{1} Gems[-][/c]?", title,
				packData.Gems);
			var charData = SelfUserData.GetInstance().UserCharData;

			// The confirmation popup is created from the prefab on first use and kept for later
			// calls.
			if (_popupConfirmCardPack == null)
			{
				GameObject prefabPopupConfirm = UtilGeneral.InstantiateObject(
					"Prefab UI/Popup Information", this.PrefabParent);
				_popupConfirmCardPack = prefabPopupConfirm.GetComponent<GeneralPopUpConfirmation>();
			}

			_popupConfirmCardPack.gameObject.SetActive(true);

			// Only the local Gems balance decides whether confirming buys the pack or shows the
			// not-enough message.
			if (charData.Gems >= packData.Gems)
			{
				_popupConfirmCardPack.SetPopup(
				title,
				desc,
				"Buy",
				true,
				delegate
				{
					BuyCardPack(packCode);
				});
			}
			else
			{
				_popupConfirmCardPack.SetPopup(
				title,
				desc,
				"Buy",
				false,
				delegate
				{
					GeneralPopUpConfirmation.ShowCostNotEnough("Gems");
				});
			}
		}

		private void BuyBundle(string bundleID)
		{
			ShopRequestHandler.BuyBundle(bundleID, delegate (ClaimReturn claimReturn)
			{
				SelfUserData charRoot = SelfUserData.GetInstance();
				SelfUserCharData charData = charRoot.UserCharData;

				GameBundle bundleData = CollectionBundle.GetInstance().GetData(bundleID);

				// Change Price
				charData.ModifyPrice(bundleData.Price);
				// Captured once so the close callback below refreshes the bundle list only when
				// this bundle can no longer be bought.
				bool isOneTime = bundleData.OneTime;
				if (isOneTime)
				{
					// Add bundle to marked so the reward cannot be taken again
					charData.MarkBundle(bundleID);
				}

				charRoot.ClaimRewardMulti(bundleData.BundleContent, claimReturn);

				// OnClose : Change Money Visual and Refresh
				PopupGetItem.ShowPopupMultiRewardItem(
					bundleData.BundleContent,
					delegate
					{
						ChangeMoneyVisual();
						if (isOneTime)
							DisplayBundle.RefreshBundle();
					});

			});
		}

		private void BuyDeals(string dealID)
		{
			ShopRequestHandler.BuyDeals(dealID, delegate (ClaimReturn claimReturn)
			{
				SelfUserData charRoot = SelfUserData.GetInstance();
				SelfUserCharData charData = charRoot.UserCharData;

				GameDeals dealData = CollectionDeals.GetInstance().GetData(dealID);
				BaseReward baseReward = dealData.GetContent();

				charData.ModifyPrice(dealData.Price);
				// Every bought deal is marked, which is what ShopItemDeals checks to show it as
				// purchased.
				charData.MarkDeal(dealID);

				charRoot.ClaimRewardSingle(baseReward, claimReturn);

				List<BaseReward> lstReward = new List<BaseReward>();
				lstReward.Add(baseReward);

				PopupGetItem.ShowPopupMultiRewardItem(lstReward,
					delegate {
						ChangeMoneyVisual();
						// Refresh happens when the reward popup closes, so the tile switches to
						// purchased after the user dismisses the rewards.
						DisplayBundle.RefreshDealsAndCard();

						// Tutorial
						TutorialManager.HandleTutorialUI(10);
					});
			});
		}

		private void BuyExchange(string exchangeID)
		{
			ShopRequestHandler.BuyExchange(exchangeID, delegate
			{
				SelfUserData charRoot = SelfUserData.GetInstance();
				SelfUserCharData charData = charRoot.UserCharData;

				GameExchange exchangeData = CollectionExchange.GetInstance().GetData(exchangeID);

				charData.ModifyPrice(exchangeData.Price);
				// The exchange callback provides no claim result, so the reward is claimed with
				// null.
				charRoot.ClaimRewardSingle(exchangeData.Content, null);

				List<BaseReward> lstReward = new List<BaseReward>();
				lstReward.Add(exchangeData.Content);

				PopupGetItem.ShowPopupMultiRewardItem(lstReward,
					delegate { ChangeMoneyVisual(); });

			});
		}

		private void BuyCardPack(string packCode)
		{
			ShopRequestHandler.BuyCardPack(packCode, delegate (List<BaseReward> cardReward)
			{
				SelfUserData charRoot = SelfUserData.GetInstance();
				SelfUserCharData charData = charRoot.UserCharData;
				UserInventoryData uInv = charRoot.UserInventory;

				ConfCardGachaData packData = TELVILIO.SystemDynamic.GetInstance().CardGacha[packCode];

				// The pack's configured Gems cost is subtracted locally, mirroring the check made
				// in ShowConfirmPack.
				charData.ModifyGems(-packData.Gems);
				charRoot.ClaimRewardMulti(cardReward, null);
				UtilAchievement.ObtainTacticCard(cardReward.Count);

				ChangeMoneyVisual();
				// The card-opening animation plays first; the reward list appears only after it
				// finishes and is hidden.
				PopupCardPack.gameObject.SetActive(true);
				PopupCardPack.Show(packCode, delegate {
					PopupCardPack.gameObject.SetActive(false);
					PopupGetItem.ShowPopupMultiRewardItem(cardReward, null);
				});
			});
		}
	}
}
