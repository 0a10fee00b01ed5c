// Stands in for NGUI's UIScrollView: moving the view moves its object and shifts its panel's clip
// offset the other way, so the content stays put; ResetPosition goes back to where the view began.
// As in NGUI, a scroll view is a panel.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	private bool _captured;
	private Vector3 _startPosition;
	private Vector2 _startClipOffset;

	private void Capture()
	{
		if (_captured) return;
		_captured = true;
		_startPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) _startClipOffset = panel.clipOffset;
	}

	public void ResetPosition()
	{
		Capture();
		transform.localPosition = _startPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = _startClipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		Capture();
		transform.localPosition = transform.localPosition + relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 clip = panel.clipOffset;
			clip.x -= relative.x;
			clip.y -= relative.y;
			panel.clipOffset = clip;
		}
	}

	/// <summary>The content's bounds are not known here, so nothing is ever out of them.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}
}
