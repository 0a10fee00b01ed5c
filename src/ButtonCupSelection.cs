/*
 * Cup list button that derives an upcoming, live or closed state from the current time and shows
 * the matching timer, live or check block and colours. UpdateView repaints only when the derived
 * state changes. Select and Deselect swap the selected and unselected sprites, and selecting also
 * disables the collider and reports the cup id to the callback.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class ButtonCupSelection : MonoBehaviour
	{
		enum State
		{
			Unset,
			Upcoming,
			Live,
			Closed
		}


		[Header("Button")]
		[SerializeField]
		UILabel _cupTitleLabel;

		[SerializeField]
		ButtonTELVILIO _button;

		[SerializeField]
		UISprite _spriteSelected;

		[SerializeField]
		UISprite _spriteUnselected;

		Collider _buttonCollider;
		GameObject _spriteSelectedObject;
		GameObject _spriteUnselectedObject;


		[Header("Additional Info")]
		[SerializeField]
		GameObject _blockTimer;

		[SerializeField]
		UILabel _cupTimerLabel;

		[SerializeField]
		GameObject _blockLive;

		[SerializeField]
		GameObject _blockChecked;


		Action<string> _onSelected;
		State _state;


		public string BindedCupID
		{
			get;
			private set;
		}

		/// <summary>
		/// Caches the collider and sprite objects for Select and Deselect, and routes the button's
		/// finish event to Select. The component itself is disabled, and the public methods still
		/// work because they are called directly.
		/// </summary>
		void Awake()
		{
			_buttonCollider = _button.GetComponent<Collider>();
			_spriteSelectedObject = _spriteSelected.gameObject;
			_spriteUnselectedObject = _spriteUnselected.gameObject;

			EventDelegate.Set(_button.OnFinished, Select);

			enabled = false;
		}

		public void SetupView(GameCup gameCup, Action<string> onCupSelected)
		{
			BindedCupID = gameCup.CupID;
			_onSelected = onCupSelected;

			// Resetting to Unset makes the next UpdateView repaint as soon as it finds a real
			// state.
			_state = State.Unset;

			_cupTitleLabel.text = gameCup.Name;

			UpdateView();
		}

		/// <summary>
		/// Safe to poll because blocks and colours are only rewritten on a state change. The order
		/// here is upcoming, closed, then live, and a live cup the player has won counts as closed.
		/// </summary>
		public void UpdateView()
		{
			var newState = State.Unset;

			int currentTimestamp = UtilTime.GetCurrentTimestamp();

			if (UtilCup.IsCupUpcoming(BindedCupID, currentTimestamp))
			{
				newState = State.Upcoming;
			}
			else if (UtilCup.IsCupClosed(BindedCupID, currentTimestamp))
			{
				newState = State.Closed;
			}
			else if (UtilCup.IsCupLive(BindedCupID, currentTimestamp))
			{
				if (UtilCup.IsUserWonCup(BindedCupID))
				{
					newState = State.Closed;
				}
				else
				{
					newState = State.Live;
				}
			}

			if (newState != _state)
			{
				_state = newState;

				UpdateBlock();
				UpdateColor();
			}
		}

		private void UpdateBlock()
		{
			_blockTimer.SetActive(_state == State.Upcoming);
			_blockLive.SetActive(_state == State.Live);
			_blockChecked.SetActive(_state == State.Closed);
		}

		/// <summary>
		/// The disabled colour of the button follows the unselected sprite colour. In the Unset
		/// state the selected sprite keeps its previous colour.
		/// </summary>
		private void UpdateColor()
		{
			var colorData = UtilColor.GetInstance().CupColorData;

			if (_state == State.Closed)
			{
				_cupTitleLabel.color = colorData.TextClosedColor;

				_spriteSelected.color = colorData.ClosedColor;
				_spriteUnselected.color = colorData.ClosedColor;
				_button.SetDisableColor(_spriteUnselected.color);

			}
			else
			{
				_cupTitleLabel.color = colorData.TextNormalColor;

				_spriteUnselected.color = colorData.WhiteColor;
				_button.SetDisableColor(_spriteUnselected.color);

				if (_state == State.Upcoming)
				{
					_spriteSelected.color = colorData.UpcomingColor;
				}
				else if (_state == State.Live)
				{
					_spriteSelected.color = colorData.OngoingColor;
				}
			}
		}

		public void UpdateTimerLabel(string timerLabel)
		{
			_cupTimerLabel.text = timerLabel;
		}


		public void Select()
		{
			_spriteUnselectedObject.SetActive(false);
			_spriteSelectedObject.SetActive(true);

			UpdateSelectedColor();

			// Turning off the collider stops a selected button from being pressed again until
			// Deselect turns it back on.
			_buttonCollider.enabled = false;

			if (_onSelected != null)
			{
				_onSelected(BindedCupID);
			}
		}

		/// <summary>
		/// Only an upcoming cup changes its title colour on selection, to white; in other states it
		/// keeps the colour from UpdateColor.
		/// </summary>
		private void UpdateSelectedColor()
		{
			var colorData = UtilColor.GetInstance().CupColorData;

			if (_state == State.Upcoming)
			{
				_cupTitleLabel.color = colorData.WhiteColor;
			}
		}

		public void Deselect()
		{
			_spriteUnselectedObject.SetActive(true);
			_spriteSelectedObject.SetActive(false);

			UpdateDeselectColor();

			_buttonCollider.enabled = true;
		}

		/// <summary>
		/// Restores the title colour that UpdateColor gives the current state.
		/// </summary>
		private void UpdateDeselectColor()
		{
			var colorData = UtilColor.GetInstance().CupColorData;

			if (_state == State.Closed)
			{
				_cupTitleLabel.color = colorData.TextClosedColor;
			}
			else
			{
				_cupTitleLabel.color = colorData.TextNormalColor;
			}
		}
	}
}
