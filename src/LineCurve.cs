/*
 * Draws a curved line between two transforms from its context menu. It lifts both end points two
 * units on the y axis, then hands them, with RotateValue and CurveData, to
 * UtilLineCurve.SetLineSegment to fill the LineRenderer.
 */
using UnityEngine;

namespace TELVILIO
{
    public class LineCurve : MonoBehaviour
    {

        public LineRenderer Line;
        public Transform StartPoint;
        public Transform EndPoint;
        public float RotateValue;


        public UtilLineCurve.CurveData CurveData;

        [ContextMenu("Adjust Line")]
        public void AdjustLine()
        {
            Vector3 stPos = StartPoint.position;
            Vector3 endPos = EndPoint.position;

            stPos.y += 2.0f;
            endPos.y += 2.0f;

            UtilLineCurve.SetLineSegment(Line, stPos, endPos, RotateValue, CurveData);
        }


    }
}
