// Stands in for NGUI's UIBasicSprite: a widget with a fill amount.
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	[SerializeField] private float _fillAmount = 1f;

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = value; }
	}
}
