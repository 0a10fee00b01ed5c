// Stands in for NGUI's UISprite: a sprite widget that holds its sprite name (empty until set, as a
// serialized string is).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] private string _spriteName = string.Empty;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public void MakePixelPerfect()
	{
	}
}
