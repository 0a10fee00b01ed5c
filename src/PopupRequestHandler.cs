/*
 * Sends the popup actions for changing a profile, dismissing a player, and buying or selling
 * weapons and skins to RequestManager under named action keys, then applies each response to the
 * SelfUserData singleton. Each Send method either stores the caller's callback in a static field
 * or, for dismissal, captures it in a lambda, and passes a private handler that runs when the
 * response arrives. The handler writes the returned currency totals and inventory changes, then
 * hands the result to the stored callback. Each callback kind has one static slot, so a second
 * send before the response replaces the first callback, and both sell requests share the same
 * slot.
 */
using System;
using System.Linq;

namespace TELVILIO
{
	public class PopupRequestHandler
	{
		[Serializable]
		public class PopupProfileActionData : RequestManager.ActionData
		{
			public string PlayerID;

			public BasePlayerData.GHCostumeData PellanoCostume;

			public BasePlayerData.MatchPlayerSide MatchSkins;

			public bool ChangePellano;

			public bool ChangeMatch;

			/// <summary>
			/// Creates both nested objects up front so PellanoCostume and MatchSkins are never null
			/// in a new request, even when ChangePellano or ChangeMatch stays false.
			/// </summary>
			public PopupProfileActionData()
			{
				this.PellanoCostume = new BasePlayerData.GHCostumeData();
				this.MatchSkins = new BasePlayerData.MatchPlayerSide();
			}
		}

		[Serializable]
		public class PopupProfileDismissData : RequestManager.ActionData
		{
			public string PlayerID;

			public PopupProfileDismissData(string id)
			{
				this.PlayerID = id;
			}
		}

		[Serializable]
		public class PopupBuyWeaponData : RequestManager.ActionData
		{
			public string WeaponID;

			public int Durability;

			public int BuyMethod;

			public PopupBuyWeaponData(string id, int durability, int buyMethod)
			{
				this.WeaponID = id;
				this.Durability = durability;
				this.BuyMethod = buyMethod;
			}
		}

		[Serializable]
		public class PopupBuySkinData : RequestManager.ActionData
		{
			public string CostumeID;

			public int Amount;

			public int BuyMethod;

			public PopupBuySkinData(string itemID, int buyMethod, int amount)
			{
				this.CostumeID = itemID;
				this.BuyMethod = buyMethod;
				this.Amount = amount;
			}
		}

		[Serializable]
		public class PopupSellWeaponData : RequestManager.ActionData
		{
			public string WeaponGID;
		}

		[Serializable]
		public class PopupSellSkinData : RequestManager.ActionData
		{
			public string CostumeID;

			public int Amount;

			public PopupSellSkinData(string itemID, int amount)
			{
				this.CostumeID = itemID;
				this.Amount = amount;
			}
		}

		public class PopupBaseReturnData : RequestManager.BaseReturnData
		{
			public string Error;
		}

		public class PopupDismisReturnData : PopupRequestHandler.PopupBaseReturnData
		{
			public int PlayerPrice;
		}

		public class PopupBuyWeaponReturnData : PopupRequestHandler.PopupBaseReturnData
		{
			public string NewWeaponGID;

			public UserInventoryData.InventoryWeapon NewWeaponInvData;

			public int BCoins;

			public int Gems;
		}

		public class PopupBuySkinReturnData : PopupRequestHandler.PopupBaseReturnData
		{
			public string MatchSkinID;

			public string GHSkinID;

			public int BCoins;

			public int Gems;

			public int Amount;

			public int GCash;
		}

		public class BaseSellReturnData : PopupRequestHandler.PopupBaseReturnData
		{
			public int BCoins;

			public int Price;
		}

		public class PopupSellWeaponReturnData : PopupRequestHandler.BaseSellReturnData
		{
			public string WeaponGID;
		}

		public class PopupSellSkinReturnData : PopupRequestHandler.BaseSellReturnData
		{
			public string CostumeID;

			public int GCash;

			public int CostumeAmount;
		}

		public delegate void OnBuyWeaponCallback(UserInventoryData.InventoryWeapon invWeaponData);

		public delegate void OnBuySkinCallback(string costumeID, bool isMatch);

		public delegate void OnSellCallback(string name, int durability, int price);

		/// <summary>
		/// Buy method codes that callers pass as BuyMethod in the buy requests; the values 1, 2 and
		/// 4 are distinct single bits.
		/// </summary>
		public const int BuyMethodBCoins = 1;

		public const int BuyMethodGems = 2;

		public const int BuyMethodGCash = 4;

		/// <summary>
		/// Pending callback for the profile request, set by SendPopupProfileRequest and consumed by
		/// OnPopupProfileRequest.
		/// </summary>
		private static EventDelegate.Callback _callback;

		private static PopupRequestHandler.OnBuyWeaponCallback _onBuyWeaponCallback;

		private static PopupRequestHandler.OnBuySkinCallback _onBuySkinCallback;

		/// <summary>
		/// Shared by weapon and skin sales, so a skin sale sent while a weapon sale is pending
		/// takes over this slot.
		/// </summary>
		private static PopupRequestHandler.OnSellCallback _onSellCallback;

		public static void SendPopupProfileRequest(PopupRequestHandler.PopupProfileActionData actData, EventDelegate.Callback callback)
		{
			UnityEngine.Debug.Log("Send request popup profile.");
			PopupRequestHandler._callback = callback;
			RequestManager.GetInstance().ActionRequest<PopupRequestHandler.PopupBaseReturnData>("popup.profile", actData, new Action<PopupRequestHandler.PopupBaseReturnData>(PopupRequestHandler.OnPopupProfileRequest));
		}

		/// <summary>
		/// Ignores the returned data and only fires the stored profile callback.
		/// </summary>
		private static void OnPopupProfileRequest(PopupRequestHandler.PopupBaseReturnData data)
		{
			UtilGeneral.ExecuteCallback(ref PopupRequestHandler._callback);
		}

		public static void SendPopupProfileDismissRequest(string playerID, Action<int> callback)
		{
			PopupRequestHandler.PopupProfileDismissData actData = new PopupRequestHandler.PopupProfileDismissData(playerID);
			// The non-generic ActionRequest gets a parameterless lambda, so the response body is
			// never read; the price and all state changes are worked out on the client, with
			// playerID and callback captured by the closure.
			RequestManager.GetInstance().ActionRequest("popup.profile.dismiss", actData, delegate
			{
				SelfUserData instance = SelfUserData.GetInstance();
				SelfUserCharData userCharData = instance.UserCharData;
				// The player must be fetched before RemoveNonLineUpPlayer below, because the price
				// comes from its current attributes.
				SelfUserPlayerData player = instance.GetPlayer(playerID);
				int overall = player.CurrentAttr.GetOverall();
				// The price rounds up: an overall of 75 with a multiplier of 0.5 gives 37.5, so 38
				// BCoins are added.
				int num = (int)Math.Ceiling((double)overall * (double)BaseInstanceSystem<SystemStatic>.GetInstance().General.PlayerSellMultiplier);
				userCharData.ModifyBCoins(num);
				instance.RemoveNonLineUpPlayer(playerID);
				CallbackPool.AddDismissPlayerID(playerID);
				// Only the first open screen in the order TacticScreen, MemberListScreen,
				// HomeScreen is updated; with none open, the persistence cleanup below still runs.
				if (BaseExtendScreen<TacticScreen>.GetInstance() != null)
				{
					BaseExtendScreen<TacticScreen>.GetInstance().RevealedItem["UserRevelaedPlayer"].Remove(playerID);
					HomeAdditionalInfo.GetInstance().PlayerDismissList.Add(playerID);
				}
				else if (BaseExtendScreen<MemberListScreen>.GetInstance() != null)
				{
					HomeAdditionalInfo.GetInstance().PlayerDismissList.Add(playerID);
				}
				else if (BaseExtendScreen<HomeScreen>.GetInstance() != null)
				{
					// This branch does not add the ID to PlayerDismissList as the other two do; it
					// closes the focus panel and adjusts the team and controller right away.
					HomeScreen instance2 = BaseExtendScreen<HomeScreen>.GetInstance();
					instance2.PlayerFocus.Close();
					instance2.AdjustTeamData();
					PellanoController controller = instance2.Controller;
					controller.Member.AdjustDeletedPlayer(playerID);
				}
				// Removes the player from the persisted revealed set and spawn table whichever
				// screen branch ran.
				UserDataPersistenceSystem user = SystemPersistence.GetInstance().User;
				user.RevealedItem.RemoveSet("UserRevelaedPlayer", playerID);
				user.Pellano.SpawnDict.Remove(playerID);
				if (callback != null)
				{
					// The callback receives the locally computed price, not a server value.
					callback(num);
				}
			});
		}

		public static void SendPopupBuyWeaponRequest(string itemID, int durability, int buyMethod, PopupRequestHandler.OnBuyWeaponCallback callback)
		{
			PopupRequestHandler.PopupBuyWeaponData actData = new PopupRequestHandler.PopupBuyWeaponData(itemID, durability, buyMethod);
			UnityEngine.Debug.Log("Send request buy weapon.");
			PopupRequestHandler._onBuyWeaponCallback = callback;
			RequestManager.GetInstance().ActionRequest<PopupRequestHandler.PopupBuyWeaponReturnData>("popup.buyweapon", actData, new Action<PopupRequestHandler.PopupBuyWeaponReturnData>(PopupRequestHandler.OnBuyWeaponRequest));
		}

		private static void OnBuyWeaponRequest(PopupRequestHandler.PopupBuyWeaponReturnData data)
		{
			UnityEngine.Debug.Log(string.Format("PopupBuyWeapon Request Complete.", new object[0]));
			SelfUserData instance = SelfUserData.GetInstance();
			string weaponID = data.NewWeaponInvData.WeaponID;
			// Checked before AddWeapon, because once the new weapon is in the list it would always
			// match and the different-type achievements would never fire.
			bool isDifferent = !instance.UserInventory.WeaponList.Values.Any(w => w.WeaponID == weaponID);
			instance.UserInventory.AddWeapon(data.NewWeaponGID, data.NewWeaponInvData);
			// Currencies are overwritten with the totals the server returns rather than reduced by
			// a price here.
			instance.UserCharData.BCoins = data.BCoins;
			instance.UserCharData.Gems = data.Gems;
			if (UtilWeapon.IsMainWeapon(weaponID))
			{
				// Counts every main weapon purchase, whether the type is new or not.
				UtilAchievement.BuyMainWeapon(1);
			}
			if (isDifferent)
			{
				// Weapon types other than the five listed add no achievement.
				switch (CollectionWeapons.GetInstance().GetData(weaponID).WeaponType)
				{
				case ConstWeapon.Pistol: UtilAchievement.BuyDifferentHandgun(); break;
				case ConstWeapon.SMG: UtilAchievement.BuyDifferentSMG(); break;
				case ConstWeapon.Rifle: UtilAchievement.BuyDifferentRifle(); break;
				case ConstWeapon.Shotgun: UtilAchievement.BuyDifferentShotgun(); break;
				case ConstWeapon.Sniper: UtilAchievement.BuyDifferentSniper(); break;
				}
			}
			// The field is cleared before the call, so a callback that starts another buy can
			// register its own callback without it being wiped afterward.
			if (PopupRequestHandler._onBuyWeaponCallback != null)
			{
				PopupRequestHandler.OnBuyWeaponCallback onBuyWeaponCallback = PopupRequestHandler._onBuyWeaponCallback;
				PopupRequestHandler._onBuyWeaponCallback = null;
				onBuyWeaponCallback(data.NewWeaponInvData);
			}
		}

		public static void SendPopupBuySkinRequest(string itemID, int buyMethod, int amount, PopupRequestHandler.OnBuySkinCallback callback)
		{
			PopupRequestHandler.PopupBuySkinData actData = new PopupRequestHandler.PopupBuySkinData(itemID, buyMethod, amount);
			UnityEngine.Debug.Log("Send request buy skin.");
			PopupRequestHandler._onBuySkinCallback = callback;
			RequestManager.GetInstance().ActionRequest<PopupRequestHandler.PopupBuySkinReturnData>("popup.buyskin", actData, new Action<PopupRequestHandler.PopupBuySkinReturnData>(PopupRequestHandler.OnPopupBuySkin));
		}

		private static void OnPopupBuySkin(PopupRequestHandler.PopupBuySkinReturnData data)
		{
			SelfUserData instance = SelfUserData.GetInstance();
			bool flag;
			string text;
			// A non-empty MatchSkinID marks a match costume. Otherwise the purchase counts as a
			// pellano costume, even if GHSkinID is empty too.
			if (!string.IsNullOrEmpty(data.MatchSkinID))
			{
				flag = true;
				text = data.MatchSkinID;
				instance.UserInventory.AddMatchCostume(text, data.Amount);
			}
			else
			{
				flag = false;
				text = data.GHSkinID;
				instance.UserInventory.AddPellanoCostume(text, data.Amount);
			}
			// All three currency totals are taken from the response, whichever BuyMethod was used.
			instance.UserCharData.BCoins = data.BCoins;
			instance.UserCharData.Gems = data.Gems;
			instance.UserCharData.GCash = data.GCash;
			// Counts the bought amount, for example 3 for a purchase of three costumes.
			UtilAchievement.BuySkin(data.Amount);
			if (PopupRequestHandler._onBuySkinCallback != null)
			{
				PopupRequestHandler.OnBuySkinCallback onBuySkinCallback = PopupRequestHandler._onBuySkinCallback;
				PopupRequestHandler._onBuySkinCallback = null;
				// flag tells the callback whether text is a match skin (true) or a pellano costume
				// (false).
				onBuySkinCallback(text, flag);
			}
		}

		public static void SendPopupSellWeaponRequest(string weaponGID, PopupRequestHandler.OnSellCallback callback)
		{
			// The callback is stored before the request object is built, in the same shared slot
			// the skin sale uses.
			PopupRequestHandler._onSellCallback = callback;
			PopupRequestHandler.PopupSellWeaponData actData = new PopupRequestHandler.PopupSellWeaponData
			{
				WeaponGID = weaponGID
			};
			UnityEngine.Debug.Log("Send request sell weapon.");
			RequestManager.GetInstance().ActionRequest<PopupRequestHandler.PopupSellWeaponReturnData>("popup.sellweapon", actData, new Action<PopupRequestHandler.PopupSellWeaponReturnData>(PopupRequestHandler.OnSellWeapon));
		}

		private static void OnSellWeapon(PopupRequestHandler.PopupSellWeaponReturnData data)
		{
			UnityEngine.Debug.Log(string.Format("PopupBuyWeapon Request Complete", new object[0]));
			SelfUserData instance = SelfUserData.GetInstance();
			instance.UserCharData.BCoins = data.BCoins;
			// The weapon's name is read before RemoveWeapon so it can be passed to the callback;
			// the removed inventory entry supplies the durability.
			GameWeaponBase gameWeaponBase = instance.UserInventory.DictWeponGID[data.WeaponGID];
			UserInventoryData.InventoryWeapon invWeapon = instance.UserInventory.RemoveWeapon(data.WeaponGID);
			// Clears the sold GID from each of the five weapon slots of every lineup seat, so no
			// seat keeps pointing at the sold weapon.
			foreach (ProfileTeamData.TeamSeat current in instance.UserCharData.Team.SeatLineup)
			{
				for (int i = 0; i < 5; i++)
				{
					if (current.Weapon[i].Equals(data.WeaponGID))
					{
						current.Weapon[i] = string.Empty;
					}
				}
			}
			if (PopupRequestHandler._onSellCallback != null)
			{
				PopupRequestHandler.OnSellCallback onSellCallback = PopupRequestHandler._onSellCallback;
				PopupRequestHandler._onSellCallback = null;
				onSellCallback(gameWeaponBase.Name, invWeapon.Durability, data.Price);
			}
		}

		public static void SendPopupSellSkinRequest(string itemID, int amount, PopupRequestHandler.OnSellCallback callback)
		{
			PopupRequestHandler._onSellCallback = callback;
			PopupRequestHandler.PopupSellSkinData actData = new PopupRequestHandler.PopupSellSkinData(itemID, amount);
			UnityEngine.Debug.Log("Send request sell skin.");
			RequestManager.GetInstance().ActionRequest<PopupRequestHandler.PopupSellSkinReturnData>("popup.sellskin", actData, new Action<PopupRequestHandler.PopupSellSkinReturnData>(PopupRequestHandler.OnSellSkin));
		}

		private static void OnSellSkin(PopupRequestHandler.PopupSellSkinReturnData returnData)
		{
			SelfUserData instance = SelfUserData.GetInstance();
			// BCoins and GCash come from the response as new totals.
			instance.UserCharData.BCoins = returnData.BCoins;
			instance.UserCharData.GCash = returnData.GCash;
			// Reduces the stock by the CostumeAmount the server returns, not by the amount sent in
			// the request.
			instance.UserInventory.ReduceSkinAmount(returnData.CostumeID, returnData.CostumeAmount);
			if (PopupRequestHandler._onSellCallback != null)
			{
				PopupRequestHandler.OnSellCallback onSellCallback = PopupRequestHandler._onSellCallback;
				PopupRequestHandler._onSellCallback = null;
				// Reuses the weapon sale callback shape: the costume ID goes in the name slot and
				// the sold amount goes in the durability slot.
				onSellCallback(returnData.CostumeID, returnData.CostumeAmount, returnData.Price);
			}
		}
	}
}
