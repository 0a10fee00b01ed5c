// Stands in for NGUI's TweenFill: tweens the fill amount of the sprite on the same object.
public class TweenFill : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIBasicSprite sprite = GetComponent<UIBasicSprite>();
		if (sprite != null) sprite.fillAmount = from + (to - from) * factor;
	}
}
