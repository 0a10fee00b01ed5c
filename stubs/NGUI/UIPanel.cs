// Stands in for NGUI's UIPanel: holds its depth and clip rectangle.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private int _depth;
	[SerializeField] private Vector2 _clipOffset;
	[SerializeField] private float _width;

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public Vector2 clipOffset
	{
		get { return _clipOffset; }
		set { _clipOffset = value; }
	}

	public float width
	{
		get { return _width; }
	}

	/// <summary>Sets the clip rectangle: its centre (x, y) and its size.</summary>
	public void SetRect(float x, float y, float w, float h)
	{
		_width = w;
	}
}
