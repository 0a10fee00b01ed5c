/*
 * Shows up and down arrows for the traits currently affecting one player, plus a tooltip listing
 * those traits. SetBuff receives the trait set, shows the object only when some trait applies, and
 * reopens the tooltip when the trait count changes. Pressing the widget shows the tooltip until it
 * is released.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TELVILIO
{
	public class MatchPlayerBuff : MonoBehaviour
	{
		private const int NoTacTicHorizontal = 148;
		private const int TacticHorizontal = 193;

		public TooltipBuff Tooltip;
		public GameObject ArrowUp;
		public GameObject ArrowDown;

		private IEnumerable<PlayerTraitController> _affectingTrait;
		private int _traitCount;

		private void Awake()
		{
			ResetBuff();
			_traitCount = 0;
		}

		public bool IsPress { get; private set; }
		public void SetBuff(IEnumerable<PlayerTraitController> affectingTrait)
		{
			_affectingTrait = affectingTrait;

			bool positiveBuff = false;
			bool negativeBuff = false;
			int traitCount = 0;

			foreach(var trait in affectingTrait)
			{
				if(trait.IsPositiveBuff)
				{
					positiveBuff = true;
				}
				else
				{
					negativeBuff = true;
				}

				traitCount++;
			}

			gameObject.SetActive(positiveBuff || negativeBuff);
			ArrowUp.SetActive(positiveBuff);
			ArrowDown.SetActive(negativeBuff);

			// A change from zero does not open the tooltip: going from 0 to 1 trait stays quiet,
			// while going from 2 to 3 opens it.
			if(_traitCount != 0 && _traitCount != traitCount)
			{
				Tooltip.Show(_affectingTrait, this);
			}

			_traitCount = traitCount;
		}

		public void SetLocation(bool isNoTactic, bool isOppTeam)
		{
			Vector3 currPos = transform.localPosition;
			// The offset is 193 with a tactic card and 148 without, negated for the opponent team;
			// an opponent without a tactic sits at x -148.
			int horizontalX = !isNoTactic ? TacticHorizontal : NoTacTicHorizontal;
			horizontalX *= !isOppTeam ? 1 : -1;
			transform.localPosition = new Vector3(horizontalX, currPos.y, currPos.z);
		}

		public void ResetBuff()
		{
			gameObject.SetActive(false);

			ArrowUp.SetActive(false);
			ArrowDown.SetActive(false);
		}

		private void OnPress(bool isPress)
		{
			IsPress = isPress;
			if(isPress)
			{
				Tooltip.Show(_affectingTrait, this);
			}
			else
			{
				Tooltip.Hide();
			}
		}

		public void OnFinishTrait()
		{
			Tooltip.Show(_affectingTrait, this);
		}
	}
}
