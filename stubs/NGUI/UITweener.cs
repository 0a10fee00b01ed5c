// Stands in for NGUI's UITweener: the base of the tweens. On each frame an enabled tweener moves its
// factor from 0 to 1 (or back, when played in reverse) over `duration` seconds after `delay`, samples
// its subclass's value there, and when a one-way tween reaches the end it disables itself and runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public bool useFixedUpdate;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float _factor;
	private float _direction = 1f;
	private float _delayLeft = -1f;

	public float tweenFactor
	{
		get { return _factor; }
		set { _factor = Mathf.Clamp01(value); }
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		if (_delayLeft < 0f) _delayLeft = delay;
		if (_delayLeft > 0f)
		{
			_delayLeft -= delta;
			if (_delayLeft > 0f) return;
			delta = -_delayLeft;
			_delayLeft = 0f;
		}

		_factor += _direction * (duration > 0f ? delta / duration : 1f);

		if (style == Style.Loop && _factor > 1f)
		{
			_factor -= Mathf.Floor(_factor);
		}
		else if (style == Style.PingPong)
		{
			if (_factor > 1f) { _factor = 2f - _factor; _direction = -1f; }
			else if (_factor < 0f) { _factor = -_factor; _direction = 1f; }
		}

		if (style == Style.Once && (_factor > 1f || _factor < 0f))
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			Sample(_factor, false);
		}
	}

	/// <summary>Applies the value at this point of the tween (0 = from, 1 = to) through method and curve.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseInOut) val = val * val * (3f - 2f * val);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	/// <summary>Plays toward `to` (forward) or back toward `from`, from where the tween stands.</summary>
	public void Play(bool forward)
	{
		_direction = forward ? 1f : -1f;
		if (!enabled)
		{
			_delayLeft = -1f;
			enabled = true;
		}
	}

	public void PlayForward()
	{
		Play(true);
	}

	/// <summary>Puts the tween back at the start of its current direction.</summary>
	public void ResetToBeginning()
	{
		_factor = _direction < 0f ? 1f : 0f;
		_delayLeft = -1f;
		Sample(_factor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public virtual void SetStartToCurrentValue()
	{
	}

	public virtual void SetEndToCurrentValue()
	{
	}
}
