// Stands in for NGUI's ActiveAnimation: plays an Animation (drawing is inert here) and runs onFinished
// once the play is over, on the next frame after Play returns, so the callbacks that callers add
// after Play are run; a named clip of the Animation leaves the objects it switches as they stand at
// the end of the play.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public class ActiveAnimation : MonoBehaviour
{
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool _playing;
	private AnimationClip _clip;
	private bool _forward;

	public bool isPlaying
	{
		get { return _playing; }
	}

	public static ActiveAnimation Play(Animation anim, Direction playDirection)
	{
		return Play(anim, null, playDirection, false);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection)
	{
		return Play(anim, clipName, playDirection, false);
	}

	public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection,
		EnableCondition enableBeforePlay, DisableCondition disableCondition)
	{
		return Play(anim, clipName, playDirection, enableBeforePlay == EnableCondition.EnableThenPlay);
	}

	/// <summary>
	/// Starts the play on the animation's object; an inactive object is activated first only when
	/// asked, otherwise nothing plays and null comes back.
	/// </summary>
	private static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, bool enableFirst)
	{
		GameObject go = anim.gameObject;
		if (!go.activeInHierarchy)
		{
			if (!enableFirst) return null;
			go.SetActive(true);
		}
		ActiveAnimation active = go.GetComponent<ActiveAnimation>();
		if (active == null) active = go.AddComponent<ActiveAnimation>();
		active._playing = true;
		active.enabled = true;
		active._clip = anim.GetClip(clipName);
		active._forward = playDirection != Direction.Reverse;
		return active;
	}

	/// <summary>Jumps to the end of the play (onFinished still runs on the next frame, if enabled).</summary>
	public void Finish()
	{
		_playing = false;
	}

	private void Update()
	{
		_playing = false;
		enabled = false;
		if (_clip != null)
		{
			_clip.SampleAnimation(gameObject, _forward ? _clip.length : 0f);
		}
		EventDelegate.Execute(onFinished);
	}
}
