/*
 * Rotates Target on NGUI drags, about its up axis by the x movement or its right axis by the y
 * movement, negated and scaled by RotateModifier.
 */
using UnityEngine;

namespace TELVILIO
{
	public class DragRotateObject : MonoBehaviour
	{
		public Transform Target;

		public bool IsHorizontal;
		public float RotateModifier = 0.5f;

		private void OnDrag (Vector2 delta)
		{
			if ( IsHorizontal )
			{
				Target.Rotate(Vector3.up, -delta.x * RotateModifier);
			}
			else
			{
				Target.Rotate(Vector3.right, -delta.y * RotateModifier);
			}
		}
	}
}
