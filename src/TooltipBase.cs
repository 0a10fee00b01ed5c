/*
 * Base for tooltip popups that places ContentTransform beside the last click or touch, keeping it
 * inside the screen vertically.
 */
using UnityEngine;

namespace TELVILIO
{
	public abstract class TooltipBase : SimpleExtendPopup<TooltipBase>
	{
		[Header("Tooltip")]
		public Transform ContentTransform;
		public UISprite Background;
		public UIWidget Border;

		private static readonly Vector2 _offset = new Vector2(0, 0);

		protected virtual void AdjustPosition()
		{
			var targetCamera = NGUITools.FindCameraForLayer(gameObject.layer);
			// Uses the current ButtonTELVILIO's clicked position when there is one, else
			// UICamera's last event position; both are clamped to 0..1 viewport space below.
			var clickedPosition = (ButtonTELVILIO.Current == null) ? UICamera.lastEventPosition : ButtonTELVILIO.Current.ClickedPosition;

			clickedPosition.x = Mathf.Clamp01(clickedPosition.x / Screen.width);
			clickedPosition.y = Mathf.Clamp01(clickedPosition.y / Screen.height);

			// Border size becomes a screen fraction using the pixels per unit derived from the
			// orthographic size over the parent's y scale.
			var actualHalfSize = targetCamera.orthographicSize / ContentTransform.parent.lossyScale.y;
			var actualPixelSize = Screen.height * 0.5f / actualHalfSize;

			var size = Border.localSize;
			var pixelSize = new Vector2(actualPixelSize * size.x / Screen.width, actualPixelSize * size.y / Screen.height);

			var width = pixelSize.x / 2;
			var height = pixelSize.y / 2;

			var position = clickedPosition;

			// A click on the right half puts the tooltip left of the point; vertically it moves
			// only when half its height would cross the top or bottom edge.
			if (position.x > 0.5f)
			{
				position.x -= width + _offset.x;
			}
			else
			{
				position.x += width + _offset.x;
			}

			if (position.y + height >= 1f)
			{
				position.y -= height + _offset.y;
			}
			else if (position.y - height <= 0)
			{
				position.y += height + _offset.y;
			}

			ContentTransform.position = targetCamera.ViewportToWorldPoint(position);

			position = ContentTransform.localPosition;

			// Local position is rounded to whole units after the world-space placement.
			position.x = Mathf.Round(position.x);
			position.y = Mathf.Round(position.y);

			ContentTransform.localPosition = position;
		}
	}
}
