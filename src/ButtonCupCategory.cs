/*
 * Category tab that carries a serialized category string and reports it to a callback when
 * selected. Its "new" badge starts hidden, may be shown by SetupView and is cleared on the first
 * selection.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class ButtonCupCategory : BlockToggleVisual
	{
		[Header("Cup Category")]
		[SerializeField]
		string _category;

		[SerializeField]
		GameObject _objectNotification;


		Action<string> _onSelected;


		public string BindedCategory
		{
			get
			{
				return _category;
			}
		}


		protected override void Awake()
		{
			base.Awake();

			_objectNotification.SetActive(false);
		}

		public void SetupView(bool isNew, Action<string> onSelected)
		{
			// Passing false does not hide a badge that is already showing; only Select clears it.
			if (isNew)
			{
				_objectNotification.SetActive(true);
			}

			_onSelected = onSelected;
		}


		/// <summary>
		/// The base toggle visual runs first, then the badge is cleared and the bound category is
		/// passed to the callback, if one was given.
		/// </summary>
		public override void Select()
		{
			base.Select();

			if (_objectNotification.activeSelf)
			{
				_objectNotification.SetActive(false);
			}

			if (_onSelected != null)
			{
				_onSelected(_category);
			}
		}
	}
}
