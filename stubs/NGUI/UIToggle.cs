// Stands in for NGUI's UIToggle: a checkbox; a click flips it, and a change runs onChange with
// UIToggle.current set to the toggle that changed.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] private bool _value;

	public bool value
	{
		get { return _value; }
		set
		{
			if (_value == value) return;
			_value = value;
			UIToggle previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}

	private void OnClick()
	{
		if (enabled) value = !value;
	}
}
