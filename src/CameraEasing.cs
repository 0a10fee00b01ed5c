/*
 * Eases its transform from a start offset to its parent's origin along a chosen curve. StartEase
 * converts the world start point into parent space and runs a coroutine that lerps that offset to
 * zero, recording progress and world position so a later Facing ease can retarget the motion
 * mid-flight.
 */
using UnityEngine;
using System.Collections;

public class CameraEasing : MonoBehaviour
{
	public AnimationCurve NormalCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float NormalEaseTime = .5f;

	public AnimationCurve TraitCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float TraitEaseTime = .2f;

	public AnimationCurve FacingCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public float FacingEaseTime = .5f;
	public float FacingEaseDelay = .1f;

	private Coroutine _easeRoutine;
	private Vector3 _easeStart;
	private EaseType _easeType;
	private float _easeProgress;
	private AnimationCurve _easeCurve;
	private Vector3 _easeCurrent;

	private void Awake()
	{
		_easeType = EaseType.None;
	}

	public void StopEase()
	{
		if (_easeRoutine != null)
		{
			StopCoroutine(_easeRoutine);
			_easeRoutine = null;
		}
	}

	public void StartEase(Vector3 worldStartPos, EaseType type)
	{
		// A Facing request during another ease keeps the running coroutine and only moves its
		// start: the lerp gives start times (1 - step), so dividing the current local point by (1
		// - step) keeps the camera in place, e.g. (0,0,2) at step 0.5 gives start (0,0,4).
		if (type == EaseType.Facing && _easeType != EaseType.None && _easeType != EaseType.Facing)
		{
			Vector3 localCur = transform.parent.InverseTransformPoint(_easeCurrent);
			float step = _easeCurve.Evaluate(_easeProgress);

			_easeStart = localCur / (1 - step);
		}
		else
		{
			Vector3 startPos = transform.parent.InverseTransformPoint(worldStartPos);

			StopEase();

			AnimationCurve chooseCurve;
			float chooseDelay = 0f;
			float easeTime;

			switch (type)
			{
				case EaseType.Trait:
					chooseCurve = TraitCurve;
					easeTime = TraitEaseTime;
					break;
				case EaseType.Facing:
					chooseCurve = FacingCurve;
					chooseDelay = FacingEaseDelay;
					// Facing eases last longer the farther they start: FacingEaseTime 0.5 and
					// distance 4 give 2 seconds.
					easeTime = FacingEaseTime * startPos.magnitude;
					break;
				case EaseType.Normal:
				default:
					chooseCurve = NormalCurve;
					easeTime = NormalEaseTime;
					break;
			}

			_easeRoutine = StartCoroutine(EaseFocusRoutine(startPos, chooseDelay, easeTime, chooseCurve));
			_easeType = type;
		}
	}

	private IEnumerator EaseFocusRoutine(Vector3 startPos, float easeDelay, float easeTime, AnimationCurve curve)
	{
		_easeStart = startPos;
		_easeCurve = curve;
		_easeProgress = 0f;

		float t = 0;

		float step = _easeCurve.Evaluate(_easeProgress);
		transform.localPosition = Vector3.Lerp(_easeStart, Vector3.zero, step);
		_easeCurrent = transform.position;

		if (easeDelay > 0f)
		{
			transform.localPosition = _easeStart;
			_easeCurrent = transform.position;
			yield return new WaitForSeconds(easeDelay);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}

		while (t < easeTime)
		{
			t += Time.deltaTime;

			_easeProgress = t / easeTime;

			step = _easeCurve.Evaluate(_easeProgress);
			transform.localPosition = Vector3.Lerp(_easeStart, Vector3.zero, step);
			_easeCurrent = transform.position;

			yield return new WaitForEndOfFrame();
		}

		// Snaps to zero because the last frame can push progress past 1.
		transform.localPosition = Vector3.zero;
		_easeCurrent = transform.position;

		_easeType = EaseType.None;
	}

	public enum EaseType
	{
		None,
		Normal,
		Trait,
		Facing,
	}
}
