/*
 * Fills a LineRenderer with an arc between two points. The straight path is split into segments by
 * horizontal distance, and an AnimationCurve, scaled by that distance, adds height along it,
 * optionally tilted about the line's direction.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
	public class UtilLineCurve
	{
		[Serializable]
		public class CurveData
		{
			public AnimationCurve Curve;
			public float MaxHeightMod;
			public float SegmentSize;
			public float Width;
		}

		public static void SetLineSegment(LineRenderer Line, Vector3 startPos, Vector3 endPos, float rotateValue, CurveData lineCurve)
		{
			Vector3 flatDiff = endPos - startPos;
			flatDiff.y = 0;
			float flatDist = flatDiff.magnitude;

			int numSegments;
			// At least one segment is kept, so points sharing the same horizontal position still
			// give a straight vertical segment.
			numSegments = Mathf.Max(1, Mathf.CeilToInt(flatDist / lineCurve.SegmentSize));
			// Example: points 10 units apart with SegmentSize 3 give ceil(3.33) = 4 segments and 5
			// vertices.
			int numVerts = numSegments + 1;

			float diffY = endPos.y - startPos.y;
			float perSegT = 1.0f / numSegments;
			float perSegDiffY = diffY / numSegments;
			// Arc height grows with distance, so MaxHeightMod 0.2 over 10 units peaks at 2 where
			// the curve reaches 1.
			float maxHeight = lineCurve.MaxHeightMod * flatDist;
			Vector3 perSegDiffFlat = flatDiff / numSegments;

			Vector3[] verts = new Vector3[numVerts];

			for (int vi = 0; vi < numVerts; ++vi)
			{
				float t = perSegT * vi;

				Vector3 flatOffset = perSegDiffFlat * vi;
				Vector3 linearHeightOffset = Vector3.up * (perSegDiffY * vi);
				// t runs from 0 to 1, so the ends land exactly on startPos and endPos only when
				// the curve is zero at both ends.
				Vector3 curveHeightOffset = Vector3.up * (maxHeight * lineCurve.Curve.Evaluate(t));
				if (rotateValue != 0)
				{
					// Only the arc is rotated, about the horizontal direction; the straight height
					// change stays vertical.
					curveHeightOffset = Quaternion.AngleAxis(rotateValue, flatDiff) * curveHeightOffset;
				}

				verts[vi] = startPos + flatOffset + linearHeightOffset + curveHeightOffset;
			}

			Line.positionCount = verts.Length;
			Line.SetPositions(verts);
			Line.startWidth = lineCurve.Width;
			Line.endWidth = lineCurve.Width;
		}
	}
}
