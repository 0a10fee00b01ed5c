using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Scout result panel. Show prepares the podiums with the drawn players and starts the gacha
	/// animation; its ShowPodium state puts the podium up on entering and calls
	/// PlayPodiumAnimation on leaving, which reveals the player and frees the input. OK moves on
	/// to the next player of a multiple draw, or closes the panel after the last one.
	/// </summary>
	public class PanelGetPlayer : MonoBehaviour
	{
		/// <summary>
		/// Number of summon poses in the figure's animator.
		/// </summary>
		private const int _summonPoseCount = 3;

		public ScoutPodium Podium;
		public Animator Anim;
		/// <summary>
		/// Blocks input while a podium animation plays.
		/// </summary>
		public GameObject OverlayCollider;

		private bool _isMultiple;

		/// <summary>
		/// One of shopData and ticketData is null: the one not used by the draw.
		/// </summary>
		public void Show(List<SelfUserPlayerData> playerList, ConfShopGacha shopData, ConfTicketGacha ticketData)
		{
			gameObject.SetActive(true);

			_isMultiple = playerList.Count > 1;
			Podium.Single.gameObject.SetActive(!_isMultiple);
			Podium.Multiple.gameObject.SetActive(_isMultiple);
			Podium.Info.gameObject.SetActive(false);

			if (_isMultiple)
			{
				Podium.Prepare(playerList, shopData, ticketData);
			}
			else
			{
				Podium.Prepare(playerList[0], shopData, ticketData);
			}

			EventDelegate.Set(Podium.Info.OkButton.OnFinished, Podium.Next);
			EventDelegate.Set(Podium.Info.GachaButton.OnFinished, ScoutAgain);

			PlayNextGacha();
			ActiveOverlayCollider();
		}

		public void PlayNextGacha()
		{
			Anim.SetTrigger("triggerGacha");
		}

		public void ActiveOverlayCollider()
		{
			OverlayCollider.SetActive(true);
		}

		/// <summary>
		/// The current podium plays a random summon pose, then the player's info is shown and
		/// input is freed.
		/// </summary>
		public void PlayPodiumAnimation()
		{
			Podium podium = Podium.CurrentPodium;
			podium.PlayAnimation(Random.Range(0, _summonPoseCount));
			podium.SetActiveVFX(true);

			// A single draw filled the info in Prepare.
			if (_isMultiple)
			{
				Podium.ChangePlayerInfo();
			}
			Podium.Info.gameObject.SetActive(true);

			OverlayCollider.SetActive(false);
		}

		/// <summary>
		/// The podiums are reset over a few frames; the reset hides this panel. The recruit
		/// tutorial goes on afterwards.
		/// </summary>
		public void Close()
		{
			Podium.StartCoroutine(Podium.ResetPodium(OnClosed));
		}

		private void OnClosed()
		{
			TutorialManager.HandleTutorialUI(TutorialManager.RecruitSection);
		}

		/// <summary>
		/// The same draw is bought again once the podiums are reset, so its reply finds the panel
		/// ready.
		/// </summary>
		private void ScoutAgain()
		{
			Podium.StartCoroutine(Podium.ResetPodium(BaseExtendScreen<ScoutScreen>.GetInstance().BuyAgain));
		}
	}
}
