// Stands in for NGUI's UIPlayTween: plays the tweens on its object and its children together, and
// runs onFinished once all have ended (on the next frame when there is no tween to play).
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private UITweener[] _tweens;
	private bool _waiting;

	public void Play(bool forward)
	{
		_tweens = GetComponentsInChildren<UITweener>();
		foreach (UITweener tween in _tweens)
		{
			tween.Play(forward);
		}
		_waiting = true;
		enabled = true;
	}

	private void Update()
	{
		if (!_waiting) return;
		foreach (UITweener tween in _tweens)
		{
			if (tween != null && tween.enabled) return;
		}
		_waiting = false;
		EventDelegate.Execute(onFinished);
	}
}
