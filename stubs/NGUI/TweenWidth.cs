// Stands in for NGUI's TweenWidth: tweens the width of the widget on the same object.
using UnityEngine;

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	[SerializeField] private int _value = 100;

	/// <summary>The widget's width (held here when the object has no widget).</summary>
	public int value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.width : _value;
		}
		set
		{
			_value = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.width = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from + (to - from) * factor);
	}
}
