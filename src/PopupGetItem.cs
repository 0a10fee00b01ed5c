/*
 * Shows rewards one at a time in a single popup: static helpers wrap IDs and amounts into
 * BaseReward entries and open the popup prefab, ShowItem stores the list and resets the cursor,
 * and each NextItem call shows the next entry. Past the last entry, NextItem restores the default
 * cash text, closes and runs the finish callback. Show hides every reward panel, fills the one
 * matching the reward type, plays its sound and restarts the object so its display starts over.
 * Repeated tactic cards are counted and then folded into one entry before display. Card displays
 * are created lazily on first use and reused for later rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TELVILIO;

namespace TELVILIO
{
	public class PopupGetItem : SimpleExtendPopup<PopupGetItem> 
	{
		/// <summary>
		/// Draw depth given to each card display this popup creates.
		/// </summary>
		const int _depth = 15;

		public UIEventTrigger 	OverlayButton;
		[Header("===Get Item===")]
		public GameObject 		GetItem;
		public UILabel 			TitleItem;
		public UILabel 			InfoItem;
		public Transform 		ItemContainer;
		[Header("===Get Cash===")]
		public GameObject 		GetCash;
		public UILabel 			InfoCash;
		public UILabel 			TitleCash;
		public UILabel 			DescCash;
		[Header("===Get Gold===")]
		public GameObject 		GetGold;
		public UILabel 			InfoGold;
		[SerializeField]
		[Header("===Get BCoins====")]
		GameObject				GetBCoins;
		[SerializeField]
		public UILabel			InfoBCoins;
		[Header("===Get Tactic===")]
		public GameObject 		GetTactic;
		public UILabel 			QuantityTactic;
		public Transform 		TacticCardContainer;
		[Header("===Get Exp===")]
		public GameObject 		GetExp;
		public UILabel 			ExpLabel;

		[Header("===Get Team Exp===")]
		public GameObject 		GetTeamExp;
		public UILabel 			TeamExpLabel;
		[Header("===Get Furniture===")]
		public GameObject		GetFurniture;
		public ShopFurnitureItem FurnitureItem;

		[Header("=== Get Ticket===")]
		public GameObject		GetTicket;
		public UILabel			TicketAmount;
		public UITexture		TicketTexture;

		public Stack<string> 					StackCardID;
		public Dictionary<string, int> 			AddedCardAmount;
		/// <summary>
		/// Created on first need by the Check methods and kept for later rewards; the item and
		/// weapon displays share ItemContainer, so each Check method hides the other one before
		/// showing its own.
		/// </summary>
		ItemCardUI 								_itemCardUI;
		DisplayWeapon 							_weaponCardUI;
		DisplayCard 							_tacticCard;
		/// <summary>
		/// Finish callback, run once NextItem moves past the last reward.
		/// </summary>
		EventDelegate.Callback 					_onPopupClose;
		/// <summary>
		/// Rewards in display order; _progress is the index of the next one NextItem will show.
		/// </summary>
		List<BaseReward> 						_rewardList;
		int 									_progress;

		UtilSound _utilSound;

		/// <summary>
		/// Set when SetCashText replaces the default cash labels, so NextItem restores them after
		/// the last reward.
		/// </summary>
		bool _isInfoChanged;

		#region Get Methods

		/// <summary>
		/// The durability goes into Value, but Show passes only the item ID for weapons, and the
		/// weapon card is drawn with the maximum durability from the general settings.
		/// </summary>
		public static void ShowPopupGetWeapon(string weaponID, int durability, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = "Weapon";
			reward.ExtraData.ItemID = weaponID;
			reward.Value = durability;

			// Single Reward
			ShowPopupSingleItem(reward, onFinished);
		}

		public static void ShowPopupGetSkin(string costumeID, bool isMatch, int quantity=1, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = (isMatch) ? "MatchSkin": "GHCostume";
			reward.ExtraData.ItemID = costumeID;

			// For a quantity above one, the same reward object is added that many times, so the
			// popup shows the skin once per copy in turn; skins are not condensed like tactic
			// cards.
			if(quantity > 1)
			{
				List<BaseReward> rewards = new List<BaseReward>();
				for(int i=0;i<quantity;i++)
				{
					rewards.Add(reward);
				}
				// MultiReward
				ShowPopupMultiRewardItem(rewards, onFinished);
			}
			else
			{
				// Single Reward
				ShowPopupSingleItem(reward, onFinished);
			}
			Debug.Log("Show GetSkin quantity: "+ quantity);
		}

		public static void ShowPopupGetTeamExp(int amount, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = "TeamExp";
			reward.Value = amount;

			// Single Reward
			ShowPopupSingleItem(reward, onFinished);
		}

		public static void ShowPopupGetExp(int amount, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = "Exp";
			reward.Value = amount;

			// Single Reward
			ShowPopupSingleItem(reward, onFinished);
		}

		public static void ShowPopupGetCard(string cardID, EventDelegate.Callback onFinished = null)
		{
			BaseReward reward = new BaseReward();
			reward.RewardType = "TacticCard";
			// Value starts at 0 and nothing on this single-card path raises it, so the quantity
			// label stays hidden.
			reward.Value = 0;
			reward.ExtraData.ItemID = cardID;

			// Single Reward
			ShowPopupSingleItem(reward, onFinished);
		}

		/// <summary>
		/// Each ID becomes its own reward with Value 0; ShowPopupMultiRewardItem then counts the
		/// repeats.
		/// </summary>
		public static void ShowPopupGetCard(List<string> cardIDs, EventDelegate.Callback onFinished = null)
		{   
			List<BaseReward> rewardList = new List<BaseReward>();

			for(int i = 0; i < cardIDs.Count; i++)
			{
				BaseReward reward = new BaseReward();
				reward.RewardType = "TacticCard";
				reward.ExtraData.ItemID = cardIDs[i];
				reward.Value = 0;
				rewardList.Add(reward);
			}

			// MultiReward
			ShowPopupMultiRewardItem(rewardList, onFinished);
		}

		public static BaseReward ShowPopupGetCash(int cash, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = "GCash";
			reward.Value = cash;

			// Single Reward
			ShowPopupSingleItem(reward, onFinished);

			return reward;
		}

		/// <summary>
		/// ShowPopupSingleItem has already displayed the cash reward with the default labels, so
		/// SetCashText overwrites them on screen and marks them to be restored when the popup
		/// finishes.
		/// </summary>
		public static BaseReward ShowPopupGetCash(int cash, string title, string desc, EventDelegate.Callback onFinished = null)
		{   
			BaseReward reward = new BaseReward();
			reward.RewardType = "GCash";
			reward.Value = cash;
			PopupGetItem popup = ShowPopupSingleItem(reward, onFinished);
			popup.SetCashText(title, desc);
			return reward;
		}

		#endregion

		#region Base Ways of Showing Popup
		/// <summary>
		/// Returns the popup so callers can adjust it after the reward is already shown.
		/// </summary>
		public static PopupGetItem ShowPopupSingleItem(BaseReward reward, EventDelegate.Callback onFinished)
		{	List<BaseReward> rewardList = new List<BaseReward> { reward };
			PopupGetItem _popup = ScreenShowPopup("Prefab UI/Popup Get Item");
			_popup.ShowItem(rewardList, onFinished);
			return _popup;
		}

		public static void ShowPopupMultiRewardItem(List<BaseReward> rewardList, EventDelegate.Callback onFinished)
		{
			// find all tactic card
			List<int> indexTacticCard = new List<int>();
			for (int i = 0; i < rewardList.Count; i++)
			{
				if(rewardList[i].RewardType.Equals("TacticCard"))
					indexTacticCard.Add(i);
			}

			// Calculate multiple reward card
			if(indexTacticCard.Count > 0)
			{
				// For each tactic card, every earlier card with the same ID gets its Value raised
				// by one, so three entries of one ID end with Values 2, 1 and 0. This changes the
				// caller's reward objects.
				for (int i = 0; i < indexTacticCard.Count; i++)
				{
					string id = rewardList[indexTacticCard[i]].ExtraData.ItemID;
					for (int j = 0; j < i; j++)
					{
						if(rewardList[indexTacticCard[j]].ExtraData.ItemID.Equals(id))
							rewardList[indexTacticCard[j]].Value ++;
					}
				}
			}

			foreach (var item in rewardList) {
				if(item.RewardType.Equals("TacticCard"))
				{
					Debug.Log(string.Format("ID: {0} Value: {1}", item.ExtraData.ItemID, item.Value));
				}
			}

			PopupGetItem _popup = ScreenShowPopup("Prefab UI/Popup Get Item");
			_popup.ShowItem(rewardList, onFinished);
		}

		/// <summary>
		/// Every path ends here: the list is condensed in place and kept, the cursor and cash flag
		/// are cleared, and the first reward is shown at once.
		/// </summary>
		public void ShowItem(List<BaseReward> rewardList, EventDelegate.Callback onFinished)
		{
			_utilSound = UtilSound.GetInstance();
			_rewardList = CondenseTacticCards(rewardList);
			_onPopupClose = onFinished;
			_progress = 0;
			_isInfoChanged = false;
			NextItem();
		}
		#endregion

		/// <summary>
		/// Removes from the list passed in every tactic card that has a same-ID tactic card with a
		/// higher Value, then returns that same list. After each removal, i is set to -1 so the
		/// scan restarts at index 0 with valid indices. With Values 2, 1 and 0 for one ID, the 1 is
		/// removed, then the 0, leaving one entry with Value 2. Same-ID entries with equal Values
		/// are all kept, and other reward types are untouched.
		/// </summary>
		List<BaseReward> CondenseTacticCards(List<BaseReward> rewardList)
		{
			for (int i = 0; i < rewardList.Count; i++) {
				if (rewardList [i].RewardType == "TacticCard") {
					BaseReward current = rewardList [i];
					for (int j = 0; j < rewardList.Count; j++) {
						if (rewardList [j].RewardType == "TacticCard" && current.ExtraData.ItemID == rewardList [j].ExtraData.ItemID && current.Value > rewardList [j].Value) {
							i = -1;
							rewardList.RemoveAt (j);
							break;
						}
					}
				}
			}
			return rewardList;
		}

		public void SetCashText(string title, string desc){
			TitleCash.text = title;
			DescCash.text = desc;
			_isInfoChanged = true;
		}

		/// <summary>
		/// Advances one reward per call.
		/// </summary>
		void NextItem()
		{
			if(_progress < _rewardList.Count)
			{    
				var rewardInfo = _rewardList [_progress++];
				Show(rewardInfo.RewardType, rewardInfo.ExtraData.ItemID, rewardInfo.Value);
			}    
			else {
				// Restores the default cash text before closing, so a later showing of this popup
				// does not keep the custom labels.
				if(_isInfoChanged)
					ResetAllItem();
				Close();
				UtilGeneral.ExecuteCallback(ref _onPopupClose);
			}
		}

		/// <summary>
		/// Hides all panels first so that only this reward's panel is visible; an unknown type only
		/// logs an error and leaves every panel hidden.
		/// </summary>
		void Show(string itemType, string itemID, int value)
		{
			DeactivateAllItem();

			switch(itemType)
			{
			case "GCash": ShowGetCash(value); break;
			// Gems reuse the gold panel.
			case "Gems": 	 ShowGetGems(value); break;
			case "BCoins": ShowGetCoins(value); break;
			case "Exp":	 ShowGetExp(value); break;
			case "TeamExp": ShowGetTeamExp(value); break;
			case "Weapon": ShowGetWeaponByWeaponID(itemID); break;
			case "GHCostume": ShowGetSkin(itemID, false); break;
			case "MatchSkin": ShowGetSkin(itemID, true); break;
			case "TacticCard": ShowGetCard(itemID, value); break;
			case "Furniture":	ShowGetFurniture(itemID); break;
			case "Ticket": 	ShowGetTicket(itemID, value); break;
			default:
				Debug.LogErrorFormat("Unknown Item Type [{0}]", itemType); break;
			}

			ResetAnimation();
		}

		/// <summary>
		/// Turning the object off and on again makes Unity run disable and enable on it and its
		/// children, so anything started on enable plays again for each reward.
		/// </summary>
		void ResetAnimation()
		{
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}

		void ShowGetWeaponByWeaponID(string weaponID)
		{   
			GameWeaponBase weaponData = CollectionWeapons.GetInstance ().GetData (weaponID);

			GetItem.SetActive(true);
			TitleItem.text = string.Format("YOU'VE GOT {0}!", weaponData.Name.ToUpper());
			InfoItem.text =  "This item will be added to your weapon selection";

			int maxDurability = SystemStatic.GetInstance().General.MaxDurability;

			// Must run before _weaponCardUI is used: it creates the display on first use and hides
			// the skin card that shares the container.
			CheckWeaponCardUI();
			_weaponCardUI.ChangeDisplay(weaponData, maxDurability);
			_weaponCardUI.SetEnableAction(false);
			_utilSound.PlayClip(UtilSound.SFXType.GetWeapon);
		}

		void ShowGetTeamExp(int amount)
		{
			GetTeamExp.SetActive(true);
			TeamExpLabel.text = string.Format("+{0}", UtilTextFormat.FormatNumber(amount));

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}

		void ShowGetExp(int amount)
		{
			GetExp.SetActive(true);
			ExpLabel.text = string.Format("+{0}", UtilTextFormat.FormatNumber(amount));

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}

		void ShowGetCash(int amount)
		{
			GetCash.SetActive(true);
			InfoCash.text = string.Format("+{0}", UtilTextFormat.FormatNumber(amount));

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}

		void ShowGetGems(int amount)
		{
			GetGold.SetActive(true);
			InfoGold.text = string.Format("+{0}", UtilTextFormat.FormatNumber(amount));

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}

		void ShowGetCoins(int amount)
		{
			GetBCoins.SetActive(true);
			InfoBCoins.text = string.Format("+{0}", UtilTextFormat.FormatNumber(amount));

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}


		void ShowGetTicket(string ticketID, int amount)
		{
			GetTicket.SetActive(true);
			TicketAmount.text = string.Format("x{0}", UtilTextFormat.FormatNumber(amount));
			UtilImage.SetTicketTexture(TicketTexture, ticketID);

			_utilSound.PlayClip(UtilSound.SFXType.GetCurrency);
		}

		void ShowGetSkin(string costumeID, bool isMatch, int quantity = 1)
		{
			string itemName;
			EnumCostume costumeType;

			if(isMatch)
			{   
				var matchCostumeData = CollectionMatchCostumes.GetInstance().GetData(costumeID);
				itemName = matchCostumeData.Name;
				costumeType = UtilCostume.TypeMatchToEnum(matchCostumeData.Team);
				_utilSound.PlayClip(UtilSound.SFXType.GetMatchSkin);
			}
			else
			{
				var pellaNoCostumeData = CollectionPellanoCostumes.GetInstance().GetData(costumeID);
				itemName = pellaNoCostumeData.Name;
				costumeType = UtilCostume.TypePellanoToEnum(pellaNoCostumeData.Type);
				_utilSound.PlayClip(UtilSound.SFXType.GetApparel);
			}                

			GetItem.SetActive(true);
			TitleItem.text = string.Format("YOU'VE GOT {0}!", itemName.ToUpper());
			InfoItem.text =  "This item will be added to your skin selection";

			CheckItemCardUI();
			_itemCardUI.DisplaySkin(costumeID, costumeType, false);
			_itemCardUI.Skin.SetActiveOwnedLabel(false);
		}

		void ShowGetCard(string cardID, int amount)
		{	
			// The quantity label is hidden first and shown only for more than one copy: an amount
			// of 2 shows "x2", while an amount of 0 or 1 shows nothing.
			QuantityTactic.gameObject.SetActive(false);

			GetTactic.SetActive(true);
			if(amount > 1)
			{
				QuantityTactic.gameObject.SetActive(true);
				QuantityTactic.text = "x" + amount;
			}

			// Requires the card to already be in the user's inventory card list.
			var userCard = SelfUserData.GetInstance().UserInventory.CardList[cardID];
			CheckTacticCardUI ();
			_tacticCard.SetPopupGetItemCard(userCard, amount);

			_utilSound.PlayClip(UtilSound.SFXType.GetCard);
		}

		void ShowGetFurniture(string furnitureID)
		{
			GetFurniture.SetActive(true);
			GameFurnitureData furnitureData = CollectionFurnitures.GetInstance().GetData(furnitureID);
			FurnitureItem.ChangeDisplay(furnitureData, 0);

			_utilSound.PlayClip(UtilSound.SFXType.GetFurniture);
		}

		/// <summary>
		/// Every reward panel must be listed here, or it stays visible under the next reward.
		/// </summary>
		void DeactivateAllItem()
		{
			GetItem.SetActive (false);
			GetTactic.SetActive (false);
			GetCash.SetActive (false);
			GetGold.SetActive (false);
			GetTeamExp.SetActive(false);
			GetExp.SetActive(false);
			GetFurniture.SetActive(false);
			GetBCoins.SetActive(false);
			GetTicket.SetActive(false);
		}

		/// <summary>
		/// Undoes SetCashText and clears its flag.
		/// </summary>
		void ResetAllItem(){
			SetCashTextDefault ();
			_isInfoChanged = false;
		}

		void SetCashTextDefault(){
			TitleCash.text = "GCASH EARNED!";
			DescCash.text = "GCash earned will be added to your current amount";
		}

		/// <summary>
		/// Creates the skin card once, under ItemContainer, and hides the weapon card that shares
		/// that container.
		/// </summary>
		void CheckItemCardUI()
		{
			if (_itemCardUI == null)
			{   
				_itemCardUI = UtilGeneral.InstantiateObject<ItemCardUI>("Prefab UI/Item Card UI", ItemContainer);
				_itemCardUI.DepthManager.SetDepth(_depth);
			}

			if(_weaponCardUI != null)
				_weaponCardUI.gameObject.SetActive(false);

			_itemCardUI.gameObject.SetActive(true);
		}

		void CheckWeaponCardUI()
		{
			if (_weaponCardUI == null)
			{   
				_weaponCardUI = UtilGeneral.InstantiateObject<DisplayWeapon>("Prefab UI/Display/Display Weapon", ItemContainer);
 				_weaponCardUI.GetComponent<DepthManager>().SetDepth(_depth);
			}

			if(_itemCardUI != null)
				_itemCardUI.gameObject.SetActive(false);

			_weaponCardUI.gameObject.SetActive(true);
		}

		/// <summary>
		/// The tactic card has its own container, so no sibling display needs hiding; its
		/// visibility follows the GetTactic panel.
		/// </summary>
		void CheckTacticCardUI(){
			if (_tacticCard == null)
			{   
				_tacticCard = UtilGeneral.InstantiateObject<DisplayCard>("Prefab UI/Display/Display Card", TacticCardContainer);
				_tacticCard.DepthManager.SetDepth(_depth);
			}
		}
	}
}
