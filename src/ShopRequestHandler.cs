/*
 * Static wrappers that build a typed request payload and hand it to the RequestManager singleton
 * under a fixed action name. One class covers shop purchases and the other covers tactic setup.
 * Each payload class adds only the fields its action needs on top of ActionData. Callers get the
 * reply through the callback they pass. The tactic level-up path also writes the returned values
 * into local user data before calling back, and the lineup path applies the tactic data locally
 * right after issuing the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class ShopRequestHandler
	{
		#region Buy Bundle
		private class BuyBundleRequest : RequestManager.ActionData
		{
			public string BundleID = null;
		}

		public static void BuyBundle(string bundleID, Action<ClaimReturn> onComplete)
		{
			var reqData = new BuyBundleRequest();
			reqData.BundleID = bundleID;

			RequestManager.GetInstance().ActionRequest<ClaimReturn>
				 ("shop.buybundle", reqData, onComplete);
		}
		#endregion

		#region Buy Deals
		private class BuyDealRequest : RequestManager.ActionData 
		{
			public string DealID = null;
		}

		public static void BuyDeals(string dealID, Action<ClaimReturn> onComplete)
		{
			// Logs the tutorial funnel event on every call, before the request is sent, whatever
			// the deal.
			AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_freedaily");

			var reqData = new BuyDealRequest();
			reqData.DealID = dealID;

			RequestManager.GetInstance().ActionRequest<ClaimReturn>
				 ("shop.buydeals", reqData, onComplete);
		}
		#endregion

		#region Buy Exchange
		private class BuyExchangeRequest : RequestManager.ActionData
		{
			public string ExchangeID = null;
		}

		/// <summary>
		/// Unlike the other purchases, this callback receives no return data.
		/// </summary>
		public static void BuyExchange(string exchangeID, Action onComplete)
		{
			var reqData = new BuyExchangeRequest();
			reqData.ExchangeID = exchangeID;

			RequestManager.GetInstance().ActionRequest
				 ("shop.buyexchange", reqData, onComplete);
		}
		#endregion

		#region Buy Pack
		public class BuyCardPackRequest : RequestManager.ActionData
		{
			public string PackCode = null;
		}

		public static void BuyCardPack(string packCode, Action<List<BaseReward>> onComplete)
		{
			var reqData = new BuyCardPackRequest();
			reqData.PackCode = packCode;

			RequestManager.GetInstance().ActionRequest<List<BaseReward>>
				 ("shop.buycardpack", reqData, onComplete);
		}
		#endregion
	}

	public class TacticRequestHandler
	{
		public class TacticSetupData : RequestManager.ActionData
		{
			public List<ProfileTeamData.TeamSeat> SeatLineup = null;
			public ProfileTeamData.TeamCard CardLineup = null;
		}

		public class TacticCardLevelupData : RequestManager.ActionData
		{
			public string CardID;
			public TacticCardLevelupData(string id)
			{
				CardID = id;
			}
		}

		public class TacticRefillWeaponData : RequestManager.ActionData
		{
			public List<string> WeaponGIDs;
		}

		public static void SendTacticDataRequest(TacticData data, Action callback)
		{
			var reqData = new TacticSetupData();
			reqData.SeatLineup = data.SeatLineup;
			reqData.CardLineup = data.CardLineup;

			RequestManager.GetInstance().ActionRequest("tactic.data", reqData, callback);
			// Runs straight after the request is issued, not inside the callback, so the local
			// lineup changes without waiting for the reply.
			data.Apply();
		}

		public class TacticLevelUpReturnData : RequestManager.BaseReturnData
		{
			public string Error;
			public int Amount;
			public int Level;
			public int BCoins;
		}

		public static void SendTacticCardLevelUpRequest(string cardID, EventDelegate.Callback callback)
		{
			AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_leveupcard");
			var reqData = new TacticCardLevelupData(cardID);
			// On reply, the card is looked up by cardID. Its amount and level, plus the user's
			// BCoins, are overwritten with the server's values before the caller's callback runs.
			// The Error field is not read here.
			RequestManager.GetInstance().ActionRequest<TacticLevelUpReturnData>("tactic.cardlevelup", reqData, (data) =>
				{
					var selfUserData = SelfUserData.GetInstance();

					var card = selfUserData.UserInventory.CardList[cardID];
					card.Amount = data.Amount;
					card.Level = data.Level;
					selfUserData.UserCharData.BCoins = data.BCoins;

					callback.Invoke();
				});
		}

		public static void RefillWeapon(List<string> weaponGIDs, Action callback)
		{
			var reqData = new TacticRefillWeaponData();
			reqData.WeaponGIDs = weaponGIDs;
			RequestManager.GetInstance().ActionRequest("tactic.refillweapon", reqData, callback);
		}
	}
}
