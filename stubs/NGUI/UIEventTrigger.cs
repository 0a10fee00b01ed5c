// Stands in for NGUI's UIEventTrigger: a press (UICamera's OnPress message) runs onPress, a release
// onRelease, a click (OnClick) onClick.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	private void OnPress(bool pressed)
	{
		if (!enabled) return;
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	private void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}
