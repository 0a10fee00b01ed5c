/*
 * Runs the profile popup, whose three tabs edit one player's profile, everyday looks and match
 * skins. Show resets the tabs and builds a PopupProfileData working copy from the player. It
 * creates the 3D containers on first use, initializes every page and opens the requested tab.
 * Pages record edits in Simulation. On close, a request goes to the server only if something
 * changed; on success the edits are copied into local data before closing. RevealedSkin is
 * recreated in OnEnable and written to persistence in OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class PopupProfileController : LayerExtendPopup<PopupProfileController>
	{
		public enum PopupType
		{
			Profile,
			EverydayLooks,

			MatchSkinsTero,
			MatchSkinsCT
		}

		public enum ProfileType
		{
			General,
			ForceOther
		}



		/// <summary>
		/// True only in General mode when the data is the user's own SelfUserPlayerData; ForceOther
		/// always makes it false.
		/// </summary>
		public bool IsSelfData { get; private set; }
		public ProfileType ProfType { get; private set; }

		public PopupProfile Profile;
		public PopupEverydayLooks EverydayLooks;
		public PopupMatchSkins MatchSkins;
		public SelectSkinContainer SelectSkins;

		public BlockToggleVisual TabProfile;
		public BlockToggleVisual TabEverydayLooks;
		public BlockToggleVisual TabMatchSkins;

		public PopupProfileData Simulation;
		[HideInInspector]
		public GHFigureContainer FigureContainer;
		[HideInInspector]
		public MatchSkinContainer MatchSkinContainer;
		public Transform FigureParent;
		public Transform MatchSkinParent;

		public GameObject MainPanel;
		public GameObject Popup3D;
		public GameObject ButtonDismiss;

		/// <summary>
		/// Skin IDs collected during one opening of the popup; the set is replaced in OnEnable and
		/// saved in OnDisable.
		/// </summary>
		public HashSet<string> RevealedSkin;

		/// <summary>
		/// The tab and page currently shown, so the next tab change can hide them; both are null
		/// until the first tab is selected.
		/// </summary>
		private BlockToggleVisual _currentBlockActive;
		private GameObject _currentBlockWindow;

		public static void ShowPopup(OtherUserPlayerData playerData, PopupType type, ProfileType profType, EventDelegate.Callback callback)
		{
			// This overload always shows the dismiss button.
			PopupProfileController control = ScreenShowPopup("Prefab UI/Popup Profiles");
			control.Show(playerData, type, profType, callback);
			control.ShowDismiss(true);
		}

		public static void ShowPopup(OtherUserPlayerData playerData, PopupType type, ProfileType profType, bool showDismiss, EventDelegate.Callback callback)
		{
			PopupProfileController control = ScreenShowPopup("Prefab UI/Popup Profiles");
			control.Show(playerData, type, profType, callback);
			control.ShowDismiss(showDismiss);
		}

		void OnEnable()
		{
			RevealedSkin = new HashSet<string>();
		}

		void OnDisable()
		{
			SystemPersistence persistData = SystemPersistence.GetInstance();
			UserDataPersistenceSystem.UserRevealedItem cacheRevealedItem = persistData.User.RevealedItem;
			UserDataPersistenceSystem.UserFreshItem cacheFreshItem = persistData.User.FreshItem;

			// Revealed skins are saved, then removed from the fresh-item warehouse set so they
			// stop counting as new. The home screen's warehouse notification is refreshed only if
			// a home screen instance exists.
			cacheRevealedItem.AddNewSet("UserRevealedSkin", RevealedSkin);
			cacheRevealedItem.SaveData();
			cacheFreshItem.Warehouse.ExceptWith(RevealedSkin);
			cacheFreshItem.SaveData();

			HomeScreen homeInstance = HomeScreen.GetInstance();
			if (homeInstance != null)
			{
				homeInstance.Notification.WarehouseNotificationRefresh();
			}
		}

		private void Show(OtherUserPlayerData playerData, PopupType type, ProfileType profileType, EventDelegate.Callback callback)
		{
			MainPanel.SetActive(true);
			Popup3D.SetActive(true);

			ProfType = profileType;

			switch (profileType)
			{
				case ProfileType.General:
					IsSelfData = (playerData is SelfUserPlayerData);
					break;

				case ProfileType.ForceOther:
					IsSelfData = false;
					break;

				default:
					Debug.LogWarning(string.Format("ProfileType [{0}] is not recognize.", profileType));
					IsSelfData = false;
					break;
			}

			// A new working copy on each Show, so edits from an earlier opening are dropped.
			Simulation = new PopupProfileData();
			Simulation.Initialize(playerData);

			// The 3D containers are created once and kept in these fields, so later openings reuse
			// them.
			if (FigureContainer == null)
			{
				FigureContainer = UtilGeneral.InstantiateObject<GHFigureContainer>("Prefab 3D/Figure Container", FigureParent);
			}
			if (MatchSkinContainer == null)
			{
				MatchSkinContainer = UtilGeneral.InstantiateObject<MatchSkinContainer>("Prefab 3D/Match Skin Container", MatchSkinParent);
			}

			// Every page and tab is hidden here, because _currentBlockActive may still point at
			// the tab from an earlier opening.
			DeselectAllWindow();

			Profile.Initialized(playerData);
			EverydayLooks.Initialized(playerData);
			MatchSkins.Initialized(playerData);
			SelectSkins.Initialize();

			switch (type)
			{
				case PopupType.Profile:
					ChangeTabProfile();
					break;

				case PopupType.EverydayLooks:
					ChangeTabEverydayLooks();
					break;

				// The tab is switched first and then the Tero or CT side is chosen, so the page is
				// active before its costume changes.
				case PopupType.MatchSkinsTero:
					ChangeTabMatchSkins();
					MatchSkins.ChangeCostumeTero();
					break;

				case PopupType.MatchSkinsCT:
					ChangeTabMatchSkins();
					MatchSkins.ChangeCostumeCT();
					break;
			}

			// The caller's callback is stored in the inherited OnClose only after setup has
			// finished.
			OnClose = callback;
		}

		private void ShowDismiss(bool isShown)
		{
			ButtonDismiss.SetActive(isShown);
		}

		public void ChangeTabProfile()
		{
			// The previous tab must be hidden before the fields are reassigned; otherwise it stays
			// selected beside the new one.
			DeselectCurrentWindow();

			_currentBlockActive = TabProfile;
			_currentBlockWindow = Profile.gameObject;

			EverydayLooks.SetActiveContainer(false);
			MatchSkins.SetActiveContainer(false);

			SelectCurrentWindow();

			// The attribute bars are redrawn only once some costume has changed.
			if (Simulation.IsChanged())
			{
				Profile.BarContainer.UpdateAttr();
			}
		}

		public void ChangeTabEverydayLooks()
		{
			DeselectCurrentWindow();

			_currentBlockActive = TabEverydayLooks;
			_currentBlockWindow = EverydayLooks.gameObject;

			EverydayLooks.SetActiveContainer(true);
			MatchSkins.SetActiveContainer(false);

			SelectCurrentWindow();
		}

		public void ChangeTabMatchSkins()
		{
			DeselectCurrentWindow();

			_currentBlockActive = TabMatchSkins;
			_currentBlockWindow = MatchSkins.gameObject;

			EverydayLooks.SetActiveContainer(false);
			MatchSkins.SetActiveContainer(true);


			SelectCurrentWindow();
		}

		public void PrepareClose()
		{
			// With no changes the popup closes at once. Otherwise it closes only from the
			// request's completion callback.
			if (Simulation.IsChanged())
			{
				PopupRequestHandler.SendPopupProfileRequest(Simulation.GetData(), OnPopupProfileRequestComplete);
			}
			else
			{
				ClosePopup();
			}
		}

		public void ClosePopup()
		{
			Close();
		}

		private void OnPopupProfileRequestComplete()
		{
			// Server accepted: the edits are written into the local player data and the player ID
			// is added to CallbackPool before closing.
			Simulation.StoreDataToOriginal();

			CallbackPool.AddUpdatedPlayerID(Simulation.GetData().PlayerID);

			ClosePopup();
		}

		private void DeselectCurrentWindow()
		{
			if (_currentBlockActive != null) { _currentBlockActive.Deselect(); }
			if (_currentBlockWindow != null) { _currentBlockWindow.SetActive(false); }
		}

		private void SelectCurrentWindow()
		{
			// Both fields must be set before this runs; every caller assigns them just before.
			_currentBlockActive.Select();
			_currentBlockWindow.SetActive(true);
		}

		private void DeselectAllWindow()
		{
			Profile.gameObject.SetActive(false);
			EverydayLooks.gameObject.SetActive(false);
			MatchSkins.gameObject.SetActive(false);

			TabProfile.Deselect();
			TabEverydayLooks.Deselect();
			TabMatchSkins.Deselect();
		}
	}
}
