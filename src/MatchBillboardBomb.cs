/*
 * Places and scales the bomb billboard from a zoom value. The zoom is turned into a scale factor,
 * and the factor is turned into a height offset.
 */
using UnityEngine;

namespace TELVILIO
{
	public class MatchBillboardBomb : MonoBehaviour
	{
		private const float BaseSpace = 220.0f;
		private const float ZoomInSpace = 483.0f;
		private const float ZoomOutSpace = 166.0f;

		private const float ZoomInMod = 0.03f;
		private const float ZoomOutMod = 0.019f;

		public float ScaleValue = 1.0f;

		[ContextMenu("Adjust Scale")]
		public void AdjustScale()
		{
			var pos = BaseSpace;
			// Scales above 1 add height at the zoom-in rate. For example, 1.5 gives 220 + 0.5 ×
			// 483 = 461.5.
			var result = ScaleValue - 1.0f;
			if (result > 0.0f)
			{
				pos += result*ZoomInSpace;
			}
			else
			{
				pos += result*ZoomOutSpace;
			}

			transform.localScale = Vector3.one*ScaleValue;
			transform.localPosition = Vector3.up*pos;
		}

		public void AdjustScale(float zoomValue)
		{
			var value = 1.0f;
			if (zoomValue > 0.0f)
			{
				// A zoom of 10 gives a scale of 1.3. A zoom of -10 gives 0.81.
				value += zoomValue*ZoomInMod;	
			}
			else
			{
				value += zoomValue*ZoomOutMod;	
			}
			ScaleValue = value;
			AdjustScale();
		}
	}
}
