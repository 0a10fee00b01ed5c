// Stands in for NGUI's UITexture: a widget that holds its texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture _mainTexture;

	public Texture mainTexture
	{
		get { return _mainTexture; }
		set { _mainTexture = value; }
	}
}
