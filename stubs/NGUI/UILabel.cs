// Stands in for NGUI's UILabel: a text widget that holds its text and styling.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string _text = "";

	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public bool applyGradient;
	public Color effectColor = Color.black;
	public int fontSize = 16;
	public int spacingY;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}
}
