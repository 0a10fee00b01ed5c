// Stands in for NGUI's UIWidget: a rectangle that holds its colour, size and depth.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private int _width = 100;
	[SerializeField] private int _height = 100;
	[SerializeField] private int _depth;

	public bool autoResizeBoxCollider;
	public bool hideIfOffScreen;
	public float aspectRatio = 1f;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set { Color c = _color; c.a = value; _color = c; }
	}

	public int width
	{
		get { return _width; }
		set { SetDimensions(value, _height); }
	}

	public int height
	{
		get { return _height; }
		set { SetDimensions(_width, value); }
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	/// <summary>Shown: active, enabled and not fully transparent.</summary>
	public bool isVisible
	{
		get { return isActiveAndEnabled && alpha > 0.001f; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(_width, _height); }
	}

	/// <summary>The pivot as a fraction of the size: the centre.</summary>
	public Vector2 pivotOffset
	{
		get { return new Vector2(0.5f, 0.5f); }
	}

	public void SetDimensions(int w, int h)
	{
		_width = w;
		_height = h;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>Fits a box collider on this object to the widget's size.</summary>
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) box.size = new Vector3(_width, _height, box.size.z);
	}

	public void SetDirty()
	{
	}
}
