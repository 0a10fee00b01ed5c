/*
 * Presents one player as a selectable card on the tactic screen and sends clicks to the
 * TacticSelectPlayer given in Initialize, which must be called before any click. ChangeDisplay
 * stores the player and fills the frame, weapon icons, kill count, XP and stamina bars. It also
 * shows the new label from persisted revealed data. Update later records the player in
 * TacticScreen's RevealedItem the first time the widget is visible. The screen persists that set
 * only when leaving, so the new label stays on for the rest of the visit. ChangeDisplayMission
 * fills the same card from mission data instead.
 */
namespace TELVILIO
{
	using UnityEngine;

	public class PlayerCardTacticUI : PlayerCardUI
	{
		private const int _depthFrame = 23;

		public PlayerFrameDisplay PlayerFrame;
		public TacticWeaponIconDisplay[] Icons;

		[Header("Tactic")]
		public GameObject Selection;
		public GameObject NewLabel;

		[Header("Team Setup / Tactic")]
		public UILabel KillLabel;
		public BarVisual XPBar;
		public BarVisual StaminaBar;

		[Header("Mission Opponent")]
		public UILabel MessageLabel;

		private UIWidget _widget;
		private bool _checkRevealed;
		private TacticSelectPlayer _selectPlayer;
		private SelfUserPlayerData _playerData;

		public SelfUserPlayerData PlayerData { get { return _playerData; } }

		private void Awake()
		{
			_widget = GetComponent<UIWidget>();
		}

		private void Update()
		{
			if (TacticScreen.GetInstance() != null)
			{
				// The flag limits this to one add per card. ChangeDisplay must have set
				// _playerData before the widget becomes visible while a TacticScreen exists,
				// because its PlayerID is read here.
				if (!_checkRevealed && _widget.isVisible)
				{
					TacticScreen.GetInstance().RevealedItem["UserRevelaedPlayer"].Add(_playerData.PlayerID);
					_checkRevealed = true;
				}
			}
		}

		public void Initialize(TacticSelectPlayer selectPlayer)
		{
			_selectPlayer = selectPlayer;
		}

		public void ChangeDisplay(SelfUserPlayerData playerData, EventDelegate.Callback callback)
		{
			ChangeDisplay(playerData, true, callback);
		}

		public void ChangeDisplay(SelfUserPlayerData playerData, bool showDismiss, EventDelegate.Callback callback)
		{
			_playerData = playerData;
			BaseDisplay(playerData, PlayerFrame, callback);
			PlayerFrame.SetDepth(100);

			ChangeDisplayWithoutFrame(playerData);
			SetActiveConfirmButton(false);

			var persist = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance();
			var isRevealed = persist.RevealedItem.IsItemRevealed("UserRevelaedPlayer", playerData.PlayerID);
			NewLabel.SetActive(!isRevealed);

			if (!showDismiss)
				PlayerFrame.HideProfileDismiss();
		}

		public void ChangeDisplayWithoutFrame(SelfUserPlayerData playerData)
		{
			var weaponSize = playerData.FavoriteWeapon.Count;
			var idx = 0;
			// Icons are filled in order and idx carries into the next loop, so with two favorite
			// weapons slots 0 and 1 are shown and slots 2 and 3 are hidden.
			for (; idx < weaponSize; ++idx)
			{
				Icons[idx].gameObject.SetActive(true);
				Icons[idx].ChangeDisplay(playerData.FavoriteWeapon[idx]);
			}

			for (; idx < 4; ++idx)
				Icons[idx].gameObject.SetActive(false);

			KillLabel.text = string.Format("Kill: {0}", playerData.MatchStats.Kill);
			XPBar.ChangeDisplay(playerData.CurrentExp, playerData.GetMaxExp());
			StaminaBar.ChangeDisplay(playerData.Stamina);
		}

		public void ChangeDisplayMission(GameMissionPlayer playerData, PlayerFrameDisplay frame)
		{
			frame.ChangeDisplay(playerData, true);
			Name.text = playerData.Name;
			UtilImage.SetGender(Gender, playerData.Gender);
			UtilImage.SetFlag(Nationality, playerData.Nationality);
			OVR.text = string.Format("OVR {0}", playerData.CurrentAttr.GetOverall());
			Offense.text = string.Format("OFF {0}", playerData.CurrentAttr.GetOffense());

			// Mission players show no weapon icons, so all four slots are hidden.
			for (var idx = 0; idx < 4; ++idx)
				Icons[idx].gameObject.SetActive(false);

			MessageLabel.text = playerData.PlayerMessage;
		}

		public void OnClickCard()
		{
			_selectPlayer.SelectCard(this);
			// In tutorial step 7, Confirm is handed to the tutorial handler, chaining from
			// selecting the card to assigning it.
			TutorialManager.HandleTutorialUI(7, Confirm);
		}

		public void Confirm()
		{
			_selectPlayer.AssignCard(this);
			MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.EquipMember));

			// The tutorial then continues by opening weapon selection for weapon slot 0 of the
			// selected seat.
			TutorialManager.HandleTutorialUI(7, () =>
			{
				var screen = TacticScreen.GetInstance();
				screen.Lineup.SubstituteWeapon(0);
			});
		}

		public void UnAssigned()
		{
			_selectPlayer.ClearCard();
			MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.UnequipMember));
		}

		public void SetActiveConfirmButton(bool isActive)
		{
			Selection.SetActive(isActive);
		}
	}
}
