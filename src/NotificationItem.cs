/*
 * Badge counting items for one notification location, hidden when the count is zero.
 */
using UnityEngine;

namespace TELVILIO
{
public class NotificationItem:SimpleNotificationItem {
	public UIPlayTween Tween;
	private bool _isModified;

	public EnumNotification.Location Type { get; set; }
	public void Initialize(EnumNotification.Location location)
	{
		_isModified = false;
		Type = location;
		Number = 0;
	}
	public int Number { get; private set; }
	public void SetLabel(int number)
	{
		// Only a changed count marks it modified, so setting 3 twice plays the tween once.
		_isModified = Number == number? false : true;
		Number = number;
		Label.text = Number.ToString ();
		gameObject.SetActive (Number > 0);
	}
	public void PlayTween()
	{
		if (_isModified)
		{
			Tween.Play(true);
			_isModified = false;
		}
	}
}
}
