/*
 * Turns pointer input into bird-view camera control: a two-touch pinch or a scroll adjusts zoom
 * through CameraController.ModifyZoom, and ending a drag re-enables the camera spring. Input is
 * ignored unless the match is running or paused in bird view.
 */
using UnityEngine;

namespace TELVILIO
{
	public class CameraDragController : MonoBehaviour
	{
		public CameraController Cam;

		private bool IsDragEnabled()
		{
			return false;
		}

		private bool IsGameRunning()
		{
			return (Cam.Match.State == MatchController.GameState.Running
					|| Cam.Match.State == MatchController.GameState.Paused)
					&& Cam.CameraType == CameraController.CamType.BirdView;
		}

		private void OnDrag(Vector2 delta)
		{
			if (UICamera.activeTouches.Count < 2)
			{
				if (!IsGameRunning() || !IsDragEnabled())
				{
					return;
				}

				Cam.SetFreeCamera();
				Cam.Move(delta / 50);
			}
			else
			{
				if (!IsGameRunning())
				{
					return;
				}

				UICamera.MouseOrTouch touch1 = UICamera.activeTouches[0];
				UICamera.MouseOrTouch touch2 = UICamera.activeTouches[1];

				// Last frame's finger positions are rebuilt by subtracting each delta; a spread
				// from 200 to 300 pixels gives diff 100 and a zoom change of 1.
				float prevDistance = Vector2.Distance(
										touch1.pos - touch1.delta,
										touch2.pos - touch2.delta);

				float currDistance = Vector2.Distance(touch1.pos, touch2.pos);

				float diff = currDistance - prevDistance;

				Cam.ModifyZoom(diff / 100f);
			}
		}

		private void OnDragEnd()
		{
			Cam.Spring.EnableSpring = true;
		}

		private void OnScroll(float delta)
		{
			if (!IsGameRunning())
			{
				return;
			}

			Cam.ModifyZoom(delta * 10f);
		}
	}
}
