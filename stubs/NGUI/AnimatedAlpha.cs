// Stands in for NGUI's AnimatedAlpha: an alpha value that is applied to the widget on the same object.
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	private void LateUpdate()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = alpha;
	}
}
