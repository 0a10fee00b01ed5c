// Stands in for NGUI's UIPlayAnimation: plays the Animation on its object through ActiveAnimation.
using UnityEngine;
using AnimationOrTween;

public class UIPlayAnimation : MonoBehaviour
{
	public void Play(bool forward)
	{
		Play(forward, true);
	}

	public void Play(bool forward, bool onlyIfDifferent)
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null) ActiveAnimation.Play(anim, null, forward ? Direction.Forward : Direction.Reverse);
	}
}
