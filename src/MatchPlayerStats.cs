/*
 * Represents one player's row in the match HUD. StartGame binds the row to a player and fills the
 * name, avatar and side color. Update then refreshes health, the weapon icon, equipment markers,
 * the dead overlay and the buff arrows every frame except during round start. Pressing the row
 * opens the personal stats pop-up and moves the camera to the player; releasing it closes the
 * pop-up. PlayHit queues a hit flash that replays at most once more after the current one.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchPlayerStats : MonoBehaviour
	{
		public UILabel NameLabel;
		public UITexture AvatarTexture;
		public UILabel HPLabel;
		public UISprite HPSprite;
		public GameObject DeadOverlay;

		public TacticWeaponIconDisplay MainWeaponIcon;
		public GameObject Grenade1Block;
		public GameObject Grenade2Block;
		public GameObject DefuseBlock;
		public GameObject C4Block;
		public MatchPlayerTactic Thumbnail;
		public MatchPlayerBuff Buff;

		public GameObject ToggleBlock;
		public Animation AnimHit;

		private DataPlayerStats _stats;
		private PlayerController _player;
		private int _currWeaponType;
		private bool _hitFlag;
		private ActiveAnimation _hitActive;

		public DataPlayerStats Stats
		{
			get { return _stats; }
		}

		/// <summary>
		/// Context-menu helper that finds child widgets by name and wires the press and release
		/// handlers.
		/// </summary>
		[ContextMenu("Assign")]
		private void Assign()
		{
			NameLabel = transform.Find("Label Name").GetComponent<UILabel>();
			HPLabel = transform.Find("Label Shield").GetComponent<UILabel>();
			HPSprite = transform.Find("Filler Bar").GetComponent<UISprite>();
			DeadOverlay = transform.Find("Dead Overlay").gameObject;

			MainWeaponIcon = transform.Find("Icon Weapon").GetComponent<TacticWeaponIconDisplay>();
			Grenade1Block = transform.Find("Icon Grenade 1").gameObject;
			Grenade2Block = transform.Find("Icon Grenade 2").gameObject;
			DefuseBlock = transform.Find("Icon Difuse").gameObject;
			C4Block = transform.Find("Icon C4").gameObject;

			UIEventTrigger eventTrigger = GetComponent<UIEventTrigger>();
			// Set clears earlier press handlers and Add appends, so a press runs ShowPersonalStats
			// and then ToggleFocusPlayer.
			EventDelegate.Set(eventTrigger.onPress, ShowPersonalStats);
			EventDelegate.Add(eventTrigger.onPress, ToggleFocusPlayer);
			EventDelegate.Set(eventTrigger.onRelease, HidePersonalStats);
		}

		public void StartGame(DataPlayerStats stat, PlayerController player)
		{
			_stats = stat;
			_player = player;

			// -1 forces the first Update to set the weapon icon.
			_currWeaponType = -1;
			_hitFlag = false;

			OtherUserPlayerData playerData = player.Stats.PlayerData;
			NameLabel.text = playerData.Name;
			HPSprite.color = UtilColor.GetMatchSideColor(player.Team.TeamType == TeamController.SideType.Terrorist);

			UtilImage.SetPlayerAvatar(AvatarTexture, playerData);
			Thumbnail.SetCard(null, false);
			// The buff arrows start at the no-tactic offset and are mirrored for team index 1.
			Buff.SetLocation(true, _player.Team.TeamIndex == 1);
		}

		private void Update()
		{
			var matchState = MatchController.Instance.State;

			// Nothing on the row is refreshed during round start.
			if(matchState == MatchController.GameState.RoundStart) return;

			HPLabel.text = _player.Model.GetHealthValue().ToString();
			HPSprite.fillAmount = _player.Model.GetHealthPercent();

			var weapon = _player.Model.CurrentWeapon;
			// The icon is redrawn only when the weapon type changes; a null current weapon leaves
			// the last icon in place.
			if(weapon != null && weapon.WeaponType != _currWeaponType)
			{
				_currWeaponType = weapon.WeaponType;
				MainWeaponIcon.ChangeDisplay(_currWeaponType);
			}

			// A grenade marker shows only for a grenade whose ExplosiveType is 1.
			Grenade1Block.SetActive(_player.Model.Grenade1 != null && _player.Model.Grenade1.ExplosiveType == 1);
			Grenade2Block.SetActive(_player.Model.Grenade2 != null && _player.Model.Grenade2.ExplosiveType == 1);
			DefuseBlock.SetActive(_player.TacticValue.DefusalKit);
			// The bomb marker shows only while the player holds the bomb and it has not been
			// dropped.
			C4Block.SetActive(_player.Model.HaveBomb && !MatchController.Instance.Bomb.IsDropped);

			DeadOverlay.gameObject.SetActive(_player.Model.IsDead());

			// At zero health or below, the buff arrows are hidden instead of updated.
			if(_player.Model.GetHealthValue() <= 0)
			{
				Buff.ResetBuff();
			}else{
				Buff.SetBuff(_player.Ability.GetAffectingTrait());
			}
		}

		/// <summary>
		/// A hit during a playing flash only sets the flag, so any number of such hits causes a
		/// single extra play.
		/// </summary>
		public void PlayHit()
		{
			_hitFlag = true;
			if(_hitActive == null)
			{
				CycleHitAnim();
			}
		}

		/// <summary>
		/// Runs on a hit and at the end of each play. With the flag set, it clears the flag and
		/// plays again; otherwise it clears _hitActive so the next PlayHit starts right away. Three
		/// hits during one play give one more play.
		/// </summary>
		private void CycleHitAnim()
		{
			if(_hitFlag)
			{
				_hitFlag = false;
				_hitActive = ActiveAnimation.Play(AnimHit, AnimationOrTween.Direction.Forward);
				if(_hitActive != null)
				{
					EventDelegate.Set(_hitActive.onFinished, CycleHitAnim);
				}
			}else{
				_hitActive = null;
			}
		}

		public void ToggleFocusPlayer()
		{
			_player.AttachCamera();
		}

		public void ShowPersonalStats()
		{
			MatchScreen.GetInstance().PlayerProfile.ShowStat(_player);
		}

		public void HidePersonalStats()
		{
			MatchScreen.GetInstance().PlayerProfile.HideStat();
		}

		public void Unselect()
		{
			// ToggleBlock may be unassigned, hence the check.
			if(ToggleBlock) ToggleBlock.SetActive(false);
		}
	}
}
