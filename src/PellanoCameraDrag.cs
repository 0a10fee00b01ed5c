/*
 * Passes one-finger UI drag deltas to PellanoCamera.Move, divided by 50, and sets the camera
 * spring's flag once the drag ends.
 */
using System.Linq;
using UnityEngine;

namespace TELVILIO
{
	public class PellanoCameraDrag : MonoBehaviour
	{
		public PellanoCamera Camera;

		private void OnDrag (Vector2 delta)
		{
			if (UICamera.activeTouches.Count < 2) {
				this.Camera.Move (delta / 50f);
			}
		}

		private void OnDragEnd ()
		{
			this.Camera.Spring.EnableSpring = true;
		}
	}
}
