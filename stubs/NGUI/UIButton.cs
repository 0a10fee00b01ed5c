// Stands in for NGUI's UIButton: a click (UICamera's OnClick message) runs its onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] private bool _isEnabled = true;

	public bool isEnabled
	{
		get { return _isEnabled && enabled; }
		set { _isEnabled = value; }
	}

	private void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
