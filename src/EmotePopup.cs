/*
 * Shows a single emote sprite over a character for a fixed time, styled by the side that character
 * plays on. RoundUpdate works out the side from the match's visual side and whether this popup
 * belongs to the player. ShowEmote restarts the display coroutine, so a new emote replaces the one
 * already showing. A second coroutine handle lets a delayed or random emote wait before it calls
 * ShowEmote.
 */
using System;
using UnityEngine;
using System.Collections;

namespace TELVILIO
{
	public class EmotePopup : MonoBehaviour
	{
		[Header("UI")]
		[SerializeField]
		private GameObject _emoteContainer;
		[SerializeField]
		private UISprite _emote;
		#region UI Private Variables

		private bool _isPlayerTerrorist;

		private Animation _animation;

		private WaitForSeconds _waitShowDuration;

		private Coroutine _emoteRoutine;

		private Coroutine _emoteDelayRoutine;

		#endregion UI Private Variables

		#region TIME
		[Header("Time")]
		[SerializeField]
		private float _showDuration = 1f;
		#endregion TIME

		#region public
		#region MonoBehavior

		private void Awake ()
		{
			_animation = _emoteContainer.GetComponent<Animation>();
			_waitShowDuration = new WaitForSeconds(_showDuration);
			_emoteContainer.SetActive(false);
		}
		
		#endregion MonoBehavior

		public void RoundUpdate(bool isPlayer)
		{
			var isTerro = DataMatchStat.GetInstance().SideVisual == 0;
			// For the player, the side is terrorist when SideVisual is 0. For the opponent, it is
			// the reverse.
			_isPlayerTerrorist = isPlayer ? isTerro : !isTerro;
		}

		public void ShowEmote(EnumEmote emote)
		{
			// Stopping the running display coroutine and hiding the container first means the new
			// emote starts its animation and timer fresh.
			if (_emoteRoutine != null)
			{
				StopCoroutine(_emoteRoutine);
				_emoteRoutine = null;
				_emoteContainer.SetActive(false);
			}
			UtilImage.SetEmote(_emote, _isPlayerTerrorist,emote);
			_emoteRoutine = StartCoroutine(ShowEmoteRoutine());
		}

		private IEnumerator ShowEmoteRoutine()
		{
			_emoteContainer.SetActive(true);
			ActiveAnimation.Play(_animation, AnimationOrTween.Direction.Forward);
			// The WaitForSeconds object is created once in Awake, so changes to _showDuration
			// after Awake have no effect.
			yield return _waitShowDuration;
			_emoteContainer.SetActive(false);
		}

		public void ShowRandomEmoteDelayed(float delay)
		{
			// The random index is cast straight to EnumEmote, which relies on the enum values
			// running from zero with no gaps.
			var num = (int) UnityEngine.Random.Range(0, Enum.GetNames(typeof (EnumEmote)).Length);
			var enumEmote = (EnumEmote) num;
			ShowEmoteDelayed(enumEmote, delay);
		}
		#endregion public

		private void ShowEmoteDelayed(EnumEmote emote, float delay)
		{
			// Only one delayed emote is pending at a time; a new request cancels the earlier one.
			if (_emoteDelayRoutine != null)
			{
				StopCoroutine(_emoteDelayRoutine);
				_emoteDelayRoutine = null;
			}
			_emoteDelayRoutine = StartCoroutine(DelayShow(emote, delay));
		}

		private IEnumerator DelayShow(EnumEmote emote, float delay)
		{
			yield return new WaitForSeconds(delay);
			ShowEmote(emote);
		}
	}
}
