// Stands in for NGUI's UISprite: a sprite widget that holds its sprite name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] private string _spriteName;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public void MakePixelPerfect()
	{
	}
}
