/*
 * Android version of the platform hooks. Auth only assigns a fresh GUID, token registration
 * reports failure at once, and the store is set up through DummyIAPController. InitializePlatform
 * runs three steps in order through a GeneralSequencer: the storage-write permission, the OBB
 * expansion file, then Facebook init. Each step gets a completion action that moves the sequence
 * on. The permission steps share _currentPermission and _onComplete across the popup, the native
 * request and the result handler. On pause the app saves member position, rebuilds local
 * notifications from user data and may drop the match server connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using System;


namespace TELVILIO
{
	public class AndroidPlatformManager : PlatformManager
	{
		private static AndroidPlatformManager _Instance;

		/// <summary>
		/// Created lazily on first access; the constructor is private, so this getter is the only
		/// way to obtain an instance.
		/// </summary>
		public static AndroidPlatformManager Instance {
			get {
				if (_Instance == null) {
					_Instance = new AndroidPlatformManager ();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Holds the InitStore caller's callback until the store reports back; OnInitComplete
		/// clears it.
		/// </summary>
		EventDelegate.Callback _onInit;

		System.Action _onComplete;
		System.Action _onFailed;
		System.Action _onFailedForever;
		System.Action[] _sequenceList;
		int _sequnceProgress;
		/// <summary>
		/// Permission currently being asked for; set by GetAndroidPermission and read when the
		/// native request is sent.
		/// </summary>
		AN_Permission _currentPermission;

		private AndroidPlatformManager ()
		{
			AuthID = string.Empty;
			DeviceToken = string.Empty;
		}

		public override void ApplicationPause(bool isPaused){
			if (isPaused) {
				MainLoader.Instance.SaveMemberPosition ();
			}
			// Runs on resume as well as pause, so resuming clears any pending notifications.
			HandleLocalNotification (isPaused);
			HandleSyncConnection (isPaused);
		}

		public override void ApplicationQuit(){
			UtilSync.DisconnectAll ();
		}

		public override void Auth (MonoBehaviour context, EventDelegate.Callback onSuccessCallback, EventDelegate.Callback onFailedCallback)
		{
			Debug.Log ("General Auth");
			// A new GUID is made on every call, so AuthID changes with each Auth; onFailedCallback
			// is never invoked.
			AuthID = UtilGeneral.GetGUID ();
			if (onSuccessCallback != null) {
				onSuccessCallback.Invoke();			
			}
		}

		public override void RegisterDeviceToken (MonoBehaviour context, EventDelegate.Callback onSuccessCallback, EventDelegate.Callback onFailedCallback)
		{
			// No token is requested; the failure callback fires straight away.
			Debug.Log ("General Token - SKIP");
			if (onFailedCallback != null) {
				onFailedCallback.Invoke();
			}
		}

		public override void InitStore (EventDelegate.Callback onInitCallback)
		{
			// Stored before starting the store so OnStoreInit can find it when the store calls
			// back.
			_onInit = onInitCallback;
			DummyIAPController.GetInstance ().InitStore (OnStoreInit);
		}

		void OnStoreInit(){
			IsIAPReady = DummyIAPController.GetInstance ().IsLoaded;
			OnInitComplete ();
		}

		void OnInitComplete()
		{
			if (_onInit != null) {
				// Copied and cleared before invoking, so a later OnStoreInit, or an InitStore made
				// from inside the callback, does not rerun the same callback.
				EventDelegate.Callback tempInitCallback = _onInit;
				_onInit = null;
				tempInitCallback ();			
			}
		}

		public override void AddIAPProduct ()
		{
			Debug.Log ("Skip Processs AddIAPProduct");
		}

		public override string GetLocalizedPrice(string iapID)
		{
			GameIAPData iapData = CollectionIAPSystem.GetInstance().GetData(iapID);
			// Price comes from the Android SKU mapped to the game IAP id.
			return DummyIAPController.GetInstance().GetProductDetails(iapData.AndroidSKU).LocalizedPrice;
		}

		public override void InitializePlatform (System.Action onSuccess)
		{
			// The sequencer is kept across calls because HandlePermission calls RepeatSequence on
			// it.
			if(_sequencer == null)
				_sequencer = new GeneralSequencer();

			// onSuccess runs after the last step; OBB access comes after the storage permission in
			// this order.
			_sequencer.RunNewSequence(onSuccess,
				GetWritePermission,
				CheckOBB,
				FBInit);
		}

		#region FB

		void FBInit(System.Action onComplete){
			Facebook.Unity.FB.Init(
				() =>{
					UtilGeneral.ExecuteCallback(ref onComplete);
				});
		}

		#endregion

		#region Permission

		void GetWritePermission(System.Action onComplete){
			GetAndroidPermission (AN_Permission.WRITE_EXTERNAL_STORAGE, onComplete);
		}

		void GetAndroidPermission (AN_Permission permissionName, System.Action OnComplete)
		{
			_currentPermission = permissionName;

			// Already granted: continue without showing the popup.
			if (!PermissionsManager.IsPermissionGranted (_currentPermission)) {
				// Kept so HandlePermission can resume the sequence when the asynchronous native
				// result arrives.
				_onComplete = OnComplete;
				ShowPopupPermission();
			} else {
				OnComplete();
			}
		}

		void ShowPopupPermission()
		{
			// The popup's confirm action sends the native request.
			StartScreen.GetInstance ().Permission.ShowTextPermissionRequired (RequestSpesificAndroidPermission);

		}

		void RequestSpesificAndroidPermission(){
			// Subscribed before the request so the result is not missed; HandlePermission removes
			// it.
			PermissionsManager.ActionPermissionsRequestCompleted +=  HandlePermission;

			//calling native interface
			Singleton<PermissionsManager>.Instance.RequestPermissions (new AN_Permission[]{ _currentPermission });
		}

		void HandlePermission(AN_GrantPermissionsResult res){
			// Removed first so that repeating the sequence does not stack handlers.
			PermissionsManager.ActionPermissionsRequestCompleted -= HandlePermission;

			foreach (KeyValuePair<AN_Permission, AN_PermissionState> pair in res.RequestedPermissionsState){
				if(pair.Value == AN_PermissionState.GRANTED)
				{
					_onComplete();
				}
				else
				{
					// If the OS allows another rationale, the whole sequence restarts and the
					// popup shows again. Otherwise the never-granted text is shown, with quitting
					// the app as its action.
					if (PermissionsManager.ShouldShowRequestPermission (pair.Key)) {
						_sequencer.RepeatSequence();
					} else {
						StartScreen.GetInstance ().Permission.ShowTextNeverGranted (
							Application.Quit
							);
					}
				}
			}
		}

		#endregion

		#region android OBB

		void CheckOBB(System.Action onComplete){
			// A null expansion path means external storage is unavailable, and startup stops with
			// an exception.
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				throw new Exception("OBB Error: External storage is not available!");
			}
			else
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if (mainPath == null)
				{
					// The main OBB is missing, so a download starts. A coroutine on StartScreen
					// then polls for the file, since this class cannot run coroutines itself.
					GooglePlayDownloader.FetchOBB();
					StartScreen.GetInstance().StartCoroutine(ValidateOBBCycle(expPath, onComplete));
				}
				else
				{
					onComplete();
				}
			}
		}

		IEnumerator ValidateOBBCycle(string expPath, System.Action onComplete)
		{
			string mainPath;
			do
			{
				// Checks every half second with no time limit until the main OBB path exists.
				yield return new WaitForSeconds(.5f);
				mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			} while (mainPath == null);

			string uri = string.Format("file://{0}", mainPath);
			// Loads the file once through WWW to confirm it is readable before the sequence
			// continues.
			WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
			yield return www;

			if (www.error != null)
			{
				throw new Exception("OBB Error: " + www.error);
			}

			onComplete();
		}
		#endregion

		public override void SendLocalNotification (string title, string message, int timeDelay)
		{
			AndroidNotificationManager.Instance.ScheduleLocalNotification (title, message, timeDelay);
		}

		public void CancelLocalNotification(){
			AndroidNotificationManager.Instance.CancelAllLocalNotifications ();
		}

		public void HandleLocalNotification(bool isPaused){
			// Clears everything first, so each pause rebuilds the schedule from current state
			// without duplicates.
			CancelLocalNotification ();
			if (isPaused) {

				if (!SelfUserData.GetInstance().IsReady) {
					return;
				}

				Debug.Log ("Set Local Notif");

				// Each delay is the target timestamp minus now. A box with OpenTimestamp 1000 at
				// time 940 gives 60, and only positive delays are scheduled.
				int currentTimestamp = UtilTime.GetCurrentTimestamp();

				//Box
				UserInventoryData.RewardBoxSlot box = SelfUserData.GetInstance().UserInventory.BoxSlot;
				// -1 marks no active box.
				if (box.ActiveBox != -1) {
					int endBoxStamp = box.OpenTimestamp;
					int delayNotifBox = endBoxStamp - currentTimestamp;
					if (delayNotifBox > 0){
						SendLocalNotification(
							"E-Sports Saga",
							"Crate is unlocked! Claim your loot!", 
							delayNotifBox);
					}
				}
				//Sesion Crate
				UserInventoryData inventory = SelfUserData.GetInstance ().UserInventory;
				// Only the first session box is considered.
				UserInventoryData.SessionRewardData sessionBox = inventory.SessionBox [0];
				if (sessionBox.ActiveTimestamp > currentTimestamp) {
					int delayNotifSessionBox = sessionBox.ActiveTimestamp - currentTimestamp;
					SendLocalNotification (
						"E-Sports Saga",
						"Special Crate ready! Play now & get rewarded!!", 
						delayNotifSessionBox);
				}

				//Claim Free Gold
				UserDataPersistenceSystem.UserGeneralData userData = SystemPersistence.GetInstance().User.GeneralData;
				int lastClaimDailyFreeGoldTimestamp = userData.LastClaimFreeGoldTimeStamp;
				int passTimeClaimFreeGold = currentTimestamp - lastClaimDailyFreeGoldTimestamp;
				int claimFreeGoldLimit = ConstPellano.FreeGoldDelay;
				// For example, a FreeGoldDelay of 86400 with the last claim 10000 ago gives 76400.
				// Once the delay has passed, no reminder is sent.
				int delayNotifClaimFreeGold = claimFreeGoldLimit - passTimeClaimFreeGold;
				if (delayNotifClaimFreeGold > 0) {
					SendLocalNotification (
						"E-Sports Saga",
						"Free 100 Gold, claim it now!!", 
						delayNotifClaimFreeGold);
				}

				//Season time Reset
				int currentSeasonEndTimestamp = BaseInstanceSystem<SystemData>.GetInstance().CurrentSeason.EndTimestamp;
				// The delay is the season end minus now.
				int passTimeSeasonReset = currentSeasonEndTimestamp - currentTimestamp;
				SendLocalNotification (
					"E-Sports Saga",
					"Season ends & new one Begin! get your prize!", 
					passTimeSeasonReset);

				SelfUserCharData tempUserCharData = SelfUserData.GetInstance ().UserCharData;

				//Show Notif Cooldown Shop Free Gacha Local Single
				if (tempUserCharData.AdditionalData.FreeShopGacha.ContainsKey ("LocalSingle")) {
					int cooldownLocalSingleTimestamp = tempUserCharData.AdditionalData.FreeShopGacha ["LocalSingle"];
					int passTimeShopFreeGacha = cooldownLocalSingleTimestamp - currentTimestamp;
					if (passTimeShopFreeGacha > 0) {
						SendLocalNotification (
							"E-Sport Saga",
							"Your FREE Local Scout is Ready!Claim Now!", 
							passTimeShopFreeGacha);
					}
				}

				//Show Notif Cooldown Shop Free Gacha Premium Single
				if (tempUserCharData.AdditionalData.FreeShopGacha.ContainsKey ("PremiumSingle")) {
					int cooldownPremiumSingleTimestamp = tempUserCharData.AdditionalData.FreeShopGacha ["PremiumSingle"];
					int passTimeShopFreeGachaPremium = cooldownPremiumSingleTimestamp - currentTimestamp;
					if (passTimeShopFreeGachaPremium > 0) {
						SendLocalNotification (
							"E-Sport Saga",
							"Your FREE Premium Scout is Ready!Claim Now!", 
							passTimeShopFreeGachaPremium);
					}
				}

				//Show Notif Cup Start if the Cup feature already unlocked
				if (tempUserCharData.IsFeatureUnlocked ("Cup")) {
					//Set Notification for every cup avaiable for user
					UserCup userCups = SelfUserData.GetInstance ().UserCup;
					// One notification per cup whose start is still in the future, named from the
					// cup collection.
					foreach (UserCupList userCup in userCups.CupList) {
						int cupTimeStart = userCup.TimeStart;
						int passTimeShowCupNotif = cupTimeStart - currentTimestamp;
						if (passTimeShowCupNotif > 0) {
							string cupName = CollectionCup.GetInstance ().GetData (userCup.CupID).Name;
							string message = string.Format ("{0} is LIVE! Join Now!", cupName);
							SendLocalNotification (
								"E-Sport Saga",
								message, 
								passTimeShowCupNotif);	
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only on pause, and only on the home screen with the match server connected and the
		/// room manager ready. There it disconnects all sync and cancels the pending match start;
		/// resume does nothing here.
		/// </summary>
		void HandleSyncConnection(bool isPause){
			if (isPause) {
				// The home screen counts as current when its instance is non-null.
				bool isInHomeScreen = BaseExtendScreen<HomeScreen>.GetInstance () != null;
				bool isConnectedToServer = UtilSync.IsServerConnected (ConstSync.ServerMatch) && MatchRoomManager.IsReady;
				if (isInHomeScreen) {
					if (isConnectedToServer) {
						UtilSync.DisconnectAll ();
						MatchRoomManager.CancelStart ();
					}
				}
			}
		}
	}
}
