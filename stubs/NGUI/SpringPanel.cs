// Stands in for NGUI's SpringPanel: springs a scroll view's panel to a target position over frames,
// shifting the panel's clip offset the other way.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	private Vector3 _target;
	private float _strength;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null) spring = go.AddComponent<SpringPanel>();
		spring._target = pos;
		spring._strength = strength;
		spring.enabled = true;
		return spring;
	}

	private void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, _target, _strength, RealTime.deltaTime);
		if ((after - _target).sqrMagnitude < 0.01f)
		{
			after = _target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 clip = panel.clipOffset;
			clip.x -= after.x - before.x;
			clip.y -= after.y - before.y;
			panel.clipOffset = clip;
		}
	}
}
