/*
 * Builds the server requests for the home (pellano) screen and applies their replies on the
 * client. Each public static method fills one of the nested payload classes and does one of two
 * things: it sends the payload now through RequestManager.ActionRequest with a reply handler, or
 * it queues it with AddBackLoadingData. Reply handlers write the server's results into
 * SelfUserData, HomeAdditionalInfo and the HomeScreen, then run the caller's callback. Callbacks
 * wait in two shared static fields, so each sender stores its callback before the request goes
 * out. Reward replies all pass through ClaimRewardHelper, which totals the currencies for the home
 * screen and applies the rewards to the user data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;


namespace TELVILIO
{
    public class PellanoRequestHandler
    {
        /// <summary>
        /// Callback for the latest request sent by most methods here. Each of those senders
        /// overwrites it, and its reply handler runs it through UtilGeneral.ExecuteCallback. Only
        /// one pending callback is held at a time.
        /// </summary>
        private static EventDelegate.Callback _onComplete = null;
        /// <summary>
        /// Kept apart from _onComplete and used only by OpenChest and OpenNow. A chest-open reply
        /// therefore runs its own callback and not one stored by another kind of request.
        /// </summary>
        private static EventDelegate.Callback _onOpenBoxComplete = null;
        /// <summary>
        /// Payload for the simulation action. It holds character currency and synergy in Chara,
        /// plus per-player stamina and exp keyed by player ID.
        /// </summary>
        [Serializable]
        public class PellanoSimulationActionData : RequestManager.ActionData
        {
            public PellanoCharActionData Chara;
            public Dictionary<string, PellanoPlayerActionData> Player;

            public PellanoSimulationActionData()
            {
                this.Chara = new PellanoCharActionData();
                this.Player = new Dictionary<string, PellanoPlayerActionData>();
            }

            /// <summary>
            /// Copy constructor. It builds new Chara and Player objects from the clone's values, so
            /// later changes to the copy leave the source untouched.
            /// </summary>
            public PellanoSimulationActionData(PellanoSimulationActionData clone)
            {
                this.Chara = new PellanoCharActionData(clone.Chara.GCash, clone.Chara.BCoins, clone.Chara.Synergy);
                this.Player = new Dictionary<string, PellanoPlayerActionData>();
                foreach (KeyValuePair<string, PellanoPlayerActionData> data in clone.Player)
                {
                    this.Player[data.Key] = new PellanoPlayerActionData(data.Value.Stamina, data.Value.Exp);
                }
            }

            /// <summary>
            /// Returns true when at least one value differs from the matching one in SelfUserData.
            /// It checks GCash, BCoins and Synergy, then Stamina and Exp for each player. The
            /// result is only whether the count is above zero, not how many values differ.
            /// </summary>
            public bool IsThereModitication()
            {
                int total = 0;
                if (Chara.GCash != SelfUserData.GetInstance().UserCharData.GCash)
                {
                    total++;
                }
                if (Chara.BCoins != SelfUserData.GetInstance().UserCharData.BCoins)
                {
                    total++;
                }
                if(Chara.Synergy != SelfUserData.GetInstance().UserCharData.Synergy)
                {
                    total++;
                }


                foreach (var player in Player)
                {
					// Players that SelfUserData cannot find are skipped, so they never count as a
					// modification.
					SelfUserPlayerData selfPlayer = SelfUserData.GetInstance().GetPlayer(player.Key);
					if (selfPlayer == null)
						continue;

					if (selfPlayer.Stamina != player.Value.Stamina)
						total++;
					
					if (selfPlayer.Exp != player.Value.Exp)
						total++;                    
                }

                return total > 0;
            }
        }
        [Serializable]
        public class PellanoCharActionData
        {
            public int GCash;
            public int BCoins;
            public int Synergy;

            public PellanoCharActionData()
            {
                GCash = 0;
                BCoins = 0;
                Synergy = 0;
            }

            public PellanoCharActionData(int cash, int coin, int synergy)
            {
                GCash = cash;
                BCoins = coin;
                Synergy = synergy;
            }

            /// <summary>
            /// Applies the amount to GCash with no clamping and returns it unchanged. This differs
            /// from ModifySynergy and ModifyStamina, which return the amount actually applied.
            /// </summary>
            public int ModifyCash(int amount)
            {
                GCash += amount;
                return amount;
            }

            public int ModifyCoin(int amount)
            {
                BCoins += amount;
                return amount;
            }

            /// <summary>
            /// Keeps Synergy within 0..1000 and returns the amount actually applied. Example:
            /// Synergy 950 with amount 100 is cut to 50, leaving 1000 and returning 50. Synergy 30
            /// with amount -50 becomes -30, leaving 0.
            /// </summary>
            public int ModifySynergy(int amount)
            {
                if (Synergy + amount > 1000)
                {
                    amount = (1000 - Synergy);
                }
                if (Synergy + amount < 0)
                {
                    amount = -Synergy;
                }
                Synergy += amount;
                return amount;
            }
        }
        [Serializable]
        public class PellanoPlayerActionData
        {
            public int Stamina;
            public int Exp;

            public PellanoPlayerActionData()
            {
                Stamina = 0;
                Exp = 0;
            }

            public PellanoPlayerActionData(int st, int exp)
            {
                Stamina = st;
                Exp = exp;
            }

            /// <summary>
            /// Adds to Exp with no limit and returns the amount as given.
            /// </summary>
            public int AddExp(int amount)
            {
                Exp += amount;
                return amount;
            }
            /// <summary>
            /// Keeps Stamina between 0 and MaxStamina from the general config, and returns the
            /// change actually applied. Example: with MaxStamina 100 and Stamina 90, +20 becomes
            /// +10. With Stamina 5, -8 becomes -5.
            /// </summary>
            public int ModifyStamina(int amount)
            {
                ConfGeneral conf = SystemStatic.GetInstance().General;
                if (Stamina + amount > conf.MaxStamina)
                {
                    amount = (conf.MaxStamina - Stamina);
                }
                else if (Stamina + amount < 0)
                {
                    amount = -Stamina;
                }

                Stamina += amount;

                return amount;
            }
        }

		/// <summary>
		/// Payload listing the player IDs whose pending exp is being claimed.
		/// </summary>
		public class ClaimPendingExpActionData : RequestManager.ActionData
		{
			public List<string> PlayerList;
		}

        /// <summary>
        /// Payload naming a reward box slot by index. ActivateBoxRequest, OpenChest and OpenNow
        /// share it.
        /// </summary>
        public class BoxRequestActionData : RequestManager.ActionData
        {
            public int BoxIdx;
        }

        public class EndSeasonRewardClaim : BaseRewardClaim
        {
            public string SeasonChestID;
        }

        /// <summary>
        /// Reward reply for opening a box. BoxIdx tells OnOpenBoxRequest which inventory slot to
        /// open.
        /// </summary>
        public class RewardClaimResult : BaseRewardClaim
        {
            public int BoxIdx;
        }

        public class AchievementClaimReturnData : BaseRewardClaim
        {
            public string AchievementID;
        }

        /// <summary>
        /// Reward reply for a session box. NewBox is the box that replaces the one just opened.
        /// </summary>
        public class SessionBoxClaimResult : BaseRewardClaim
        {
            public UserInventoryData.SessionRewardData NewBox;
        }

        /// <summary>
        /// Reply to the free gold request. UserGold becomes the user's total, and FreeGold is the
        /// amount shown as the reward.
        /// </summary>
        public class FreeGoldResult : RequestManager.BaseReturnData
        {
            public int UserGold;
            public int FreeGold;
        }

		public class PlayerReload : RequestManager.BaseReturnData
		{
			public List<SelfUserPlayerData> PlayerList = null;
		}

		public class PendingExpReturnData : RequestManager.BaseReturnData
		{
			/// <summary>
			/// Players arrive as raw JToken values; OnClaimPendingExp turns each one into local
			/// player data through SelfUserData.UpdatePlayerData.
			/// </summary>
			public List<JToken> PlayerList = null;
		}

        public class ActivateBoxReturnData : RequestManager.BaseReturnData
        {
            public UserInventoryData.RewardBoxSlot BoxSlot = null;
        }

        public class ClaimRankedBoxData : RequestManager.ActionData
        {
            public string ChestID;
        }

        public class ClaimRankedChestData : RequestManager.ActionData
        {
            public int ChestIdx;
        }

        /// <summary>
        /// Reward reply for a ranked chest. NewRankedChest replaces the chest at the claimed index.
        /// </summary>
        public class RankedChestReturnData : RewardReturnData
        {
            public UserInventoryData.UserRankedChest NewRankedChest;
        }

        /// <summary>
        /// Change set for the pellano layout, built by EditPellano. It holds edited and deleted
        /// furniture and rooms, base wall and floor IDs, expansion level and floor paint. The
        /// constructor creates every collection, so EditPellano can add to them without null
        /// checks.
        /// </summary>
        public class EditPellanoData : RequestManager.ActionData
        {
			public List<UserFurnitureDataExt> EditedFurniture;
            public List<string> DeletedFurniture;
            public Dictionary<string, UserPellaNoRoomData> EditedRoomList;
            public List<string> DeletedRoomList;
            public string NewBaseRoomWallID;
            public string NewBaseRoomFloorID;
            public int ExpansionLevel;
            public Dictionary<string, int> NewFloorPaint;

            public EditPellanoData()
            {
                EditedFurniture = new List<UserFurnitureDataExt>();
                DeletedFurniture = new List<string>();
                EditedRoomList = new Dictionary<string, UserPellaNoRoomData>();
                DeletedRoomList = new List<string>();
                NewFloorPaint = new Dictionary<string, int>();
            }
        }

		/// <summary>
		/// Pairs a furniture entry with its key from the FurnitureList dictionary, so edited
		/// furniture can travel as a list and still carry its key. The base constructor copies the
		/// fields one by one from the given data.
		/// </summary>
		public class UserFurnitureDataExt : UserFurnitureData
		{
			public string FurnitureGID;

			public UserFurnitureDataExt(string furnitureGID, UserFurnitureData data) : base (
				data.FurnitureID,
                data.IsPlaced,
                data.Position,
                data.RotationIdx,
                data.ColorIdx,
                data.AttachedTo
            ) {
				this.FurnitureGID = furnitureGID;
			}
		}
            
        public class NewsReadRequestData : RequestManager.ActionData
        {
            public string CollID;
        }

		public class ClaimDailyRewardRequestData : RequestManager.ActionData
		{
			public string RewardID;
		}
		public class ClaimDailyRewardReturnData : RequestManager.BaseReturnData
		{
			public string RewardID;
			public List<BaseReward> ItemReward;
			public Dictionary<string, UserInventoryData.InventoryWeapon> NewWeapon;
			public Dictionary<string, string> NewFurniture;
		}

        public class RecoverStaminaRequestData : RequestManager.ActionData
        {
            public int LastTimestamp;
        }
		/// <summary>
		/// Reply for stamina recovery, with updated values keyed by player and a new timestamp. In
		/// this file it only serves as a type; RecoverStamina queues its payload without a reply
		/// handler.
		/// </summary>
		public class RecoverStaminaReturnData : RequestManager.BaseReturnData
		{
			public Dictionary<string, int> UpdatedPlayer;
            public int LastTimestamp;
		}

		public class AchievementProgressBaseData : RequestManager.ActionData
		{
			public string AchievementID;
			public int Progress;
		}
		/// <summary>
		/// CurrentProgress is the server's value. The handler stores it in place of the progress
		/// that was sent.
		/// </summary>
		public class AchievementProgressReturnData : RequestManager.BaseReturnData
		{
			public string AchievementID;
			public int CurrentProgress;
		}

		public class AchievementClaimBaseData : RequestManager.ActionData
		{
			public string AchievementID;
			public int Tier;
		}

        /// <summary>
        /// Compares the live pellano with the temp snapshot in HomeAdditionalInfo and sends only
        /// the differences. When isGHUnlock is false the edit is queued as back-loading data and
        /// callback is never invoked.
        /// </summary>
        public static void EditPellano(bool isGHUnlock, Action callback)
        {
            string actionName = "pellano.edit_pellano";

			NewUserPellano userPellano = SelfUserData.GetInstance().UserPellano;
            HomeAdditionalInfo info = HomeAdditionalInfo.GetInstance();

            Dictionary<string, UserFurnitureData> tempFurniture = info.TempUserFurniture;
            Dictionary<string, UserPellaNoRoomData> tempRoom = info.TempUserRoom;
            // Starts empty and is filled only with the differences found below, so unchanged
            // furniture and rooms are left out of the payload.
            EditPellanoData actData = new EditPellanoData();

            #region has changes
            // cari furniture yang berubah
            foreach (KeyValuePair<string, UserFurnitureData> kvp in userPellano.FurnitureList)
            {
                string key = kvp.Key;
                UserFurnitureData furniData = kvp.Value;

                if (tempFurniture.ContainsKey(kvp.Key))
                {
                    if (UserFurnitureData.IsChanged(furniData, tempFurniture[key]))
                    {
						UserFurnitureDataExt temp = new UserFurnitureDataExt(key, furniData);
						actData.EditedFurniture.Add(temp);
                    }
                }
                else
                {
					UserFurnitureDataExt temp = new UserFurnitureDataExt(key, furniData);
					actData.EditedFurniture.Add(temp);
                }
            }

            // cek perubahan base wall dan floor
            actData.NewBaseRoomWallID = userPellano.BaseRoomWallID;
            // The base wall and floor IDs are always copied. Whether they changed is decided
            // later, by comparing them with the temp IDs in the send condition.
            actData.NewBaseRoomFloorID = userPellano.BaseRoomFloorID;

            // cari room yang berubah
            foreach (KeyValuePair<string, UserPellaNoRoomData> kvp in userPellano.RoomList)
            {
                string key = kvp.Key;
                UserPellaNoRoomData roomData = kvp.Value;

                if (tempRoom.ContainsKey(kvp.Key))
                {
                    if (UserPellaNoRoomData.IsChanged(tempRoom[key], roomData))
                    {
                        actData.EditedRoomList.Add(key, roomData);
                    }
                }
                else
                {
                    actData.EditedRoomList.Add(key, roomData);
                }
            }

            // cari furniture yang dihapus
            foreach (KeyValuePair<string, UserFurnitureData> kvp in tempFurniture)
            {
                if (!userPellano.FurnitureList.ContainsKey(kvp.Key))
                {
                    actData.DeletedFurniture.Add(kvp.Key);
                }
            }

            // cari room yang dihapus
            foreach (KeyValuePair<string, UserPellaNoRoomData> kvp in tempRoom)
            {
                if (!userPellano.RoomList.ContainsKey(kvp.Key))
                {
                    actData.DeletedRoomList.Add(kvp.Key);
                }
            }

            // cek perubahan floor room
            actData.ExpansionLevel = userPellano.ExpansionLevel;
            // The floor paint is copied into a new dictionary, so the payload does not share the
            // dictionary held by HomeAdditionalInfo.
            actData.NewFloorPaint = new Dictionary<string, int>(info.TempNewFloorPaint);
            #endregion

            // The request is built only if something differs from the snapshot. That means edits,
            // deletions, a different expansion level, or a different base wall or floor ID.
            // NewFloorPaint is not part of this test; it is sent along whenever another change
            // triggers the send.
            if (actData.EditedFurniture.Count > 0 || actData.DeletedFurniture.Count > 0 || actData.EditedRoomList.Count > 0 || actData.DeletedRoomList.Count > 0 || actData.ExpansionLevel != info.LastExpansion || actData.NewBaseRoomWallID != info.TempUserBaseRoomWallID || actData.NewBaseRoomFloorID != info.TempUserBaseRoomFloorID)
            {
                // The sync runs before the request is queued or sent, so it happens whatever the
                // server later replies.
                info.SyncUserPellano();

                // di tunda dulu
                if (!isGHUnlock)
                {
                    RequestManager.GetInstance().AddBackLoadingData(actionName, actData);
                }
                else
                {


                    // The reply is treated as a reward claim. Its rewards are applied through
                    // ClaimRewardHelper before the callback runs.
                    RequestManager.GetInstance().ActionRequest<BaseRewardClaim>(actionName, actData, returnData => {

                        ClaimRewardHelper(returnData);

                        UtilGeneral.ExecuteCallback(ref callback);
                    });
                }
            }
        }

        /// <summary>
        /// Queues the simulation deltas instead of sending them now, and stores the current time as
        /// the last pellano sync.
        /// </summary>
        public static void AddBackLoading(PellanoSimulationActionData actData)
        {
            // PrepareActData drops players whose stamina and exp deltas are both zero before the
            // payload is queued.
            PellanoSimulationActionData preparedActData = PrepareActData(actData);
            string actionName = "pellano.simulation_data";
            RequestManager.GetInstance().AddBackLoadingData(actionName, preparedActData);

            var userPersistence = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
            // The sync time is stored when the data is queued, not when it reaches the server.
            userPersistence.Pellano.SaveLastSyncPellano(UtilTime.GetCurrentTimestamp());
        }

        /// <summary>
        /// Sends the simulation deltas now instead of queuing them. The reply is handled by
        /// OnClaimPendingExp, so it updates players the same way a pending exp claim does.
        /// </summary>
        public static void SendPellanoSimulationRequest(PellanoSimulationActionData actData, EventDelegate.Callback callback)
        {
            Debug.Log("Send Simulation Request Data.");
            
            PellanoSimulationActionData preparedActData = PrepareActData(actData);

            _onComplete = callback;
            string actionName = "pellano.simulation_data";
            
            RequestManager.GetInstance().ActionRequest<PendingExpReturnData>(actionName, preparedActData, OnClaimPendingExp);
        }

        public static void ClaimRankedReward(string chestID, Action<List<BaseReward>> callback)
        {
        }

        /// <summary>
        /// Claims the ranked chest at chestIdx. The reply's rewards are applied, and that inventory
        /// slot is replaced by the chest the server returns. The reward list is then passed to the
        /// callback.
        /// </summary>
        public static void ClaimRankedChest(int chestIdx, Action<List<BaseReward>> callback)
        {
            ClaimRankedChestData data = new ClaimRankedChestData();
            data.ChestIdx = chestIdx;

            RequestManager.GetInstance().ActionRequest<RankedChestReturnData>("pellano.claimrankedchest", data, returnData => {

                SelfUserData selfData = SelfUserData.GetInstance();
                UserInventoryData inventory = selfData.UserInventory;
                
                selfData.ClaimReward(returnData);
                inventory.RankedChest[chestIdx] = returnData.NewRankedChest;
                UtilGeneral.ExecuteCallback<List<BaseReward>>(ref callback, returnData.ItemReward);
            });
        }

        /// <summary>
        /// Builds the payload that is actually sent. Chara is passed by reference, while players
        /// with zero Stamina and zero Exp are dropped. Example: {A: (0, 0), B: (-5, 0)} keeps only
        /// B. Because zero means no change, these fields hold deltas here, not totals.
        /// </summary>
        private static PellanoSimulationActionData PrepareActData(PellanoSimulationActionData actData)
        {
            PellanoSimulationActionData preparedActData = new PellanoSimulationActionData();
            preparedActData.Chara = actData.Chara;

            foreach (var item in actData.Player)
            {
                bool hasStaminaChange = item.Value.Stamina != 0;
                bool hasExpChange = item.Value.Exp != 0;

                if (hasStaminaChange || hasExpChange)
                {
                    preparedActData.Player[item.Key] = item.Value;
                    Debug.Log(string.Format("Delta Not Zero-> {0} Stamina: {1} Exp: {2}", item.Key, item.Value.Stamina, item.Value.Exp));
                }
            }

            return preparedActData;
        }

		/// <summary>
		/// Asks the server to grant pending exp to the listed players. The reply is handled by
		/// OnClaimPendingExp.
		/// </summary>
		public static void SendPellanoClaimPendingExp(List<string> playerIDList, EventDelegate.Callback callback)
		{
			ClaimPendingExpActionData actData = new ClaimPendingExpActionData();
			actData.PlayerList = playerIDList;

			string actionName = "pellano.claimpendingexp";
			_onComplete = callback;

			RequestManager.GetInstance().ActionRequest<PendingExpReturnData>(actionName, actData, OnClaimPendingExp);
		}

        /// <summary>
        /// For each player token in the reply, it updates the local player data. Only the players
        /// that update successfully are passed to HomeAdditionalInfo, and then the home screen
        /// refreshes. When PlayerList is null all of this is skipped, but the stored callback still
        /// runs.
        /// </summary>
        private static void OnClaimPendingExp(PendingExpReturnData data)
        {
            if (data.PlayerList != null)
            {
                var updatedPlayerList = data.PlayerList;
                var updateResult = new List<SelfUserPlayerData>();
                var selfData = SelfUserData.GetInstance();
                foreach (var player in updatedPlayerList)
                {
                    SelfUserPlayerData temp;
                    var isSucces = selfData.UpdatePlayerData(player, out temp);
                    if(isSucces)
                    {
                        updateResult.Add(temp);
                    }
                }
                HomeAdditionalInfo.GetInstance().ProcessClaimPendingExp(updateResult);
                HomeScreen.RefreshPlayerData();
            }
            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

		/// <summary>
		/// Fetches the full player list from the server. The reply is handled by OnPlayerReload.
		/// </summary>
		public static void SendReloadPlayerRequest(EventDelegate.Callback callback)
		{
			RequestManager.ActionData actData = new RequestManager.ActionData();

			string actionName = "pellano.reloadplayer";
			_onComplete = callback;

			RequestManager.GetInstance().ActionRequest<PlayerReload>(actionName, actData, OnPlayerReload);
		}


        private static void OnPlayerReload(PlayerReload data)
        {
            if (data.PlayerList != null)
            {
                // The whole local list is replaced, not merged. A null list in the reply keeps the
                // current one.
                SelfUserData.GetInstance().UserPlayerList = data.PlayerList;
            }
            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

        /// <summary>
        /// Asks the server to activate the box at boxIdx. The returned slot goes to the inventory's
        /// OnActivateChest.
        /// </summary>
        public static void ActivateBoxRequest(int boxIdx, EventDelegate.Callback callback)
        {
            BoxRequestActionData actData = new BoxRequestActionData();
            actData.BoxIdx = boxIdx;

            _onComplete = callback;
            string actionName = "pellano.activatebox";

            RequestManager.GetInstance().ActionRequest<ActivateBoxReturnData>(actionName, actData, OnBoxActivated);
        }

        private static void OnBoxActivated(ActivateBoxReturnData returnData)
        {
            SelfUserData userData = SelfUserData.GetInstance();

            userData.UserInventory.OnActivateChest(returnData.BoxSlot);
            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

        public static void ClaimSeasonRewardRequest(EventDelegate.Callback callback)
        {
            RequestManager.ActionData actData = new RequestManager.ActionData();

            _onComplete = callback;
            string actionName = "pellano.claimendseason";
            RequestManager.GetInstance().ActionRequest<EndSeasonRewardClaim>(actionName, actData, OnClaimSeasonRewards);
        }
        /// <summary>
        /// The season reward is marked claimed before the rewards are applied and passed to
        /// HomeAdditionalInfo.
        /// </summary>
        private static void OnClaimSeasonRewards(EndSeasonRewardClaim result)
        {
            SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
            charData.SeasonReward.Claimed = true;

            ClaimRewardHelper(result);
            HomeAdditionalInfo.GetInstance().ProcessSeasonReward(result);

            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

        /// <summary>
        /// Claims free gold. The reply is handled by OnFinishedRedeemFreeGold.
        /// </summary>
        public static void RedeemFreeGold(EventDelegate.Callback callback)
        {
            RequestManager.ActionData actData = new RequestManager.ActionData();

            _onComplete = callback;
            string actionName = "pellano.freegold";
            RequestManager.GetInstance().ActionRequest<FreeGoldResult>(actionName, actData, OnFinishedRedeemFreeGold);
        }

		public static void ClaimDailyLogin(string rewardID, EventDelegate.Callback callback)
		{
            // These two reward IDs also log tutorial funnel events before the claim is sent; other
            // IDs only send the claim.
            if (rewardID.Equals("GR0001"))
            {
                AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_daily15");
            }
            else if (rewardID.Equals("GR0002"))
            {
                AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_daily28");
            }
            
			ClaimDailyRewardRequestData actData = new ClaimDailyRewardRequestData();
			actData.RewardID = rewardID;

			_onComplete = callback;
			string actionName = "pellano.claimdailyreward";
			RequestManager.GetInstance().ActionRequest<ClaimDailyRewardReturnData>(actionName, actData, OnFinishedClaimDailyLogin);
		}

        /// <summary>
        /// Sends the request with a plain callback and no reply type, so no reply data is applied
        /// here.
        /// </summary>
        public static void AdvanceChest(Action callback)
        {
            RequestManager.ActionData actData = new RequestManager.ActionData();
            RequestManager.GetInstance().ActionRequest("pellano.advancechest", actData, callback);
        }

		static void OnFinishedClaimDailyLogin(ClaimDailyRewardReturnData retData)
		{
			ClaimRewardHelper(retData.ItemReward, retData.NewWeapon, retData.NewFurniture);

			SelfUserCharData charData = SelfUserData.GetInstance().UserCharData;
			HomeAdditionalInfo.GetInstance().LoginRewardData = retData.ItemReward;

			// The login count is read before charData.ClaimDailyReward runs, so DailyData is
			// indexed by the count as it stood before this claim was recorded. A reward ID not in
			// DailyLogin uses index 0.
			int count = 0;
			string rewardID = retData.RewardID;
			if (charData.DailyLogin.ContainsKey(rewardID))
			{
				count = charData.DailyLogin[rewardID].LoginCount;
			}

			// When that day's entry is a chest, its ChestID is stored as the new box type for the
			// home screen.
			if (SystemDynamic.GetInstance().ActiveDailyReward.Find(i=> i.RewardID.Equals(retData.RewardID)).DailyData[count].Type == "Chest")
            {
                HomeAdditionalInfo.GetInstance().NewBoxType = SystemDynamic.GetInstance().ActiveDailyReward.Find(i => i.RewardID.Equals(retData.RewardID)).DailyData[count].ChestID;
            }            
            
			charData.ClaimDailyReward(retData.RewardID);
			UtilGeneral.ExecuteCallback(ref _onComplete);
		}

		/// <summary>
		/// Adds to an achievement's progress ("progressadd"). AchievementProgressSet sends the same
		/// payload to "progressset". Both replies go through OnFinishedAchievementProgress.
		/// </summary>
		public static void AchievementProgressAdd(GameAchievementData achievementData, int progress, EventDelegate.Callback callback)
		{
			AchievementProgressBaseData actData = new AchievementProgressBaseData();
			actData.AchievementID = achievementData.AchievementID;
			actData.Progress = progress;

			_onComplete = callback;
			string actionName = "achivement.progressadd";
			RequestManager.GetInstance().ActionRequest<AchievementProgressReturnData>(actionName, actData, OnFinishedAchievementProgress);
		}

		public static void AchievementProgressSet(GameAchievementData achievementData, int progress, EventDelegate.Callback callback)
		{
			AchievementProgressBaseData actData = new AchievementProgressBaseData();
			actData.AchievementID = achievementData.AchievementID;
			actData.Progress = progress;

			_onComplete = callback;
			string actionName = "achivement.progressset";
			RequestManager.GetInstance().ActionRequest<AchievementProgressReturnData>(actionName, actData, OnFinishedAchievementProgress);
		}

		static void OnFinishedAchievementProgress(AchievementProgressReturnData retData)
		{
			SelfUserData.GetInstance().UserCharData.UpdateAchievementProgress(retData.AchievementID, retData.CurrentProgress);
			UtilGeneral.ExecuteCallback(ref _onComplete);
		}

		/// <summary>
		/// Claims the given tier of an achievement. The reply marks the achievement claimed,
		/// applies its rewards and opens the achievement popup.
		/// </summary>
		public static void AchievementClaimReward(GameAchievementData achievementData, int tier, EventDelegate.Callback callback)
		{
			AchievementClaimBaseData actData = new AchievementClaimBaseData();
			actData.AchievementID = achievementData.AchievementID;
			actData.Tier = tier;

			_onComplete = callback;
			string actionName = "achivement.claim";
			RequestManager.GetInstance().ActionRequest<AchievementClaimReturnData>(actionName, actData, OnFinishedAchievementClaimReward);
		}

		public static void OnFinishedAchievementClaimReward(AchievementClaimReturnData retData)
		{
			SelfUserData.GetInstance().UserCharData.ClaimAchievement(retData.AchievementID);
			ClaimRewardHelper(retData);
			HomeAdditionalInfo.GetInstance().AchievementRewardData = retData.ItemReward;

            BaseExtendScreen<HomeScreen>.GetInstance().BlockingManager.ShowAchievementPopup(null);
			UtilGeneral.ExecuteCallback(ref _onComplete);
		}

        /// <summary>
        /// Queued without a reply handler. The timestamp of the last pellano sync goes with the
        /// request.
        /// </summary>
        public static void RecoverStamina(int lastSyncPellano)
        {
            RecoverStaminaRequestData actData = new RecoverStaminaRequestData();
            actData.LastTimestamp = lastSyncPellano;
            
            string actionName = "pellano.recoverstamina";
            RequestManager.GetInstance().AddBackLoadingData(actionName, actData);
        }

        /// <summary>
        /// Queued without a reply handler, like RecoverStamina.
        /// </summary>
        public static void SendNewsRead(string newsId)
        {
            NewsReadRequestData actData = new NewsReadRequestData();
            actData.CollID = newsId;
            RequestManager.GetInstance().AddBackLoadingData("pellano.readnews", actData);
        }

        private static void OnFinishedRedeemFreeGold(FreeGoldResult result)
        {
            // Gems is set to the server's total, not increased. Only the home screen's reward
            // display receives the FreeGold amount.
            SelfUserData.GetInstance().UserCharData.Gems = result.UserGold;
            HomeScreen hsScreen = BaseExtendScreen<HomeScreen>.GetInstance();
            if (hsScreen != null)
            {
                hsScreen.Controller.SetRewardData(0, 0, result.FreeGold);
            }

            var userGeneralData = SystemPersistence.GetInstance().User.GeneralData;
            // The claim time is saved on the device after the reply arrives, so it is recorded
            // only after a reply.
            userGeneralData.LastClaimFreeGoldTimeStamp = UtilTime.GetCurrentTimestamp();
            userGeneralData.SaveData();

            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

        /// <summary>
        /// Opens the chest at boxIdx through "openchest". OpenNow sends the same payload to
        /// "redeemboxwithcredits". Both store _onOpenBoxComplete and share OnOpenBoxRequest.
        /// </summary>
        public static void OpenChest(int boxIdx, EventDelegate.Callback callback)
        {
            BoxRequestActionData actData = new BoxRequestActionData();
            actData.BoxIdx = boxIdx;

            _onOpenBoxComplete = callback;
            string actionName = "pellano.openchest";
            RequestManager.GetInstance().ActionRequest<RewardClaimResult>(actionName, actData, OnOpenBoxRequest);
        }

        public static void OpenNow(int boxIdx, EventDelegate.Callback callback)
        {
            AnalyticManager.LogFunnelDirect("funnel_tutorial", "fevt_act_opensparkle");
            
            BoxRequestActionData actData = new BoxRequestActionData();
            actData.BoxIdx = boxIdx;

            _onOpenBoxComplete = callback;
            string actionName = "pellano.redeemboxwithcredits";
            RequestManager.GetInstance().ActionRequest<RewardClaimResult>(actionName, actData, OnOpenBoxRequest);
        }

        public static void OpenSessionBox(EventDelegate.Callback callback)
        {
            _onComplete = callback;
            RequestManager.ActionData actData = new RequestManager.ActionData();

            RequestManager.GetInstance().ActionRequest<SessionBoxClaimResult>("pellano.opensessionchest", actData, OnOpenSessionBox);
        }

        /// <summary>
        /// Applies the rewards and stores them for the home screen. It then drops the first session
        /// box and appends the new one, so the list keeps its length and moves along by one.
        /// </summary>
        private static void OnOpenSessionBox(SessionBoxClaimResult result)
        {
            SelfUserData selfData = SelfUserData.GetInstance();
            ClaimRewardHelper(result);
            HomeAdditionalInfo.GetInstance().BoxRewardData = result.ItemReward;

            UserInventoryData inv = selfData.UserInventory;
            inv.SessionBox.RemoveAt(0);
            inv.SessionBox.Add(result.NewBox);

            UtilGeneral.ExecuteCallback(ref _onComplete);
        }

        /// <summary>
        /// Applies the rewards first, then marks the slot at the reply's BoxIdx opened, then
        /// records the chest opening for achievements.
        /// </summary>
        private static void OnOpenBoxRequest(RewardClaimResult result)
        {
            SelfUserData selfData = SelfUserData.GetInstance();
            ClaimRewardHelper(result);
            selfData.UserInventory.OpenChest(result.BoxIdx);
            UtilAchievement.OpenChest();
            
            UtilGeneral.ExecuteCallback(ref _onOpenBoxComplete);
        }

        /// <summary>
        /// Unpacks a reward reply into the three-collection overload.
        /// </summary>
        public static void ClaimRewardHelper(BaseRewardClaim rewardClaimResult)
        {
            ClaimRewardHelper(rewardClaimResult.ItemReward, rewardClaimResult.NewWeapon, rewardClaimResult.NewFurniture);
        }

        /// <summary>
        /// Totals GCash, BCoins and Gems from the reward list. For example, [GCash 100, GCash 50,
        /// Gems 5] gives addedCash 150, addedBcoins 0 and addedGems 5. Other reward types are
        /// applied only through selfData.ClaimReward.
        /// </summary>
        public static void ClaimRewardHelper(List<BaseReward> itemReward, Dictionary<string, UserInventoryData.InventoryWeapon> newWeapon, Dictionary<string, string> newFurniture)
        {
            SelfUserData selfData = SelfUserData.GetInstance();
            
            int addedCash = 0;
            int addedBcoins = 0;
            int addedGems = 0;

            foreach (BaseReward item in itemReward)
            {
                if (item.RewardType.Equals("GCash"))
                {
                    addedCash += item.Value;
                }
                else if (item.RewardType.Equals("BCoins"))
                {
                    addedBcoins += item.Value;
                }
                else if (item.RewardType.Equals("Gems"))
                {
                    addedGems += item.Value;
                }
            }

            // Rewards are applied before SetHomeData, so the GCash and BCoins it copies already
            // include this claim.
            selfData.ClaimReward(itemReward, newWeapon, newFurniture);

            SetHomeData(addedCash, addedBcoins, addedGems, itemReward, newWeapon);
        }

        /// <summary>
        /// Passes the reward totals and lists to the home screen. It also sets its simulation's
        /// GCash and BCoins to the user's current values. Synergy is not touched. Nothing happens
        /// when no HomeScreen instance exists.
        /// </summary>
        private static void SetHomeData(int addedCash, int addedBcoins, int addedGems, List<BaseReward> itemReward, Dictionary<string, UserInventoryData.InventoryWeapon> newWeapon)
        {
            HomeScreen hsScreen = BaseExtendScreen<HomeScreen>.GetInstance();
            SelfUserData selfData = SelfUserData.GetInstance();

            if (hsScreen != null)
            {
                hsScreen.Controller.SetRewardData(addedCash, addedBcoins, addedGems);
                hsScreen.RewardList = itemReward;
                hsScreen.NewWeaponDict = newWeapon;
                hsScreen.Controller.Simulation.Chara.GCash = selfData.UserCharData.GCash;
                hsScreen.Controller.Simulation.Chara.BCoins = selfData.UserCharData.BCoins;
            }
        }

        public static void CheckCurrentRewardAnalytic()
        {
            RequestManager.ActionData actData = new RequestManager.ActionData();

            // No callback is passed, so nothing runs when the reply arrives.
            RequestManager.GetInstance().ActionRequest("pellano.currentrankreward", actData, (Action)null);
        }
    }
}
