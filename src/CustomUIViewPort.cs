/*
 * Keeps a secondary camera's viewport lined up with a billboard's on-screen rectangle, so the
 * camera shows its content only where the billboard appears. Each LateUpdate projects the TopLeft
 * and BottomRight markers of PortView through sourceCamera and converts them into a normalized
 * viewport rect clipped to the screen. When the billboard is partly off screen, the camera is
 * shifted and PanelTransform is scaled by the inverse of the visible height. The result is that
 * the panel stays aligned with the part of the billboard that is still visible. The billboard's
 * full size is measured once, lazily, through Init, and that measurement is reused every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CustomUIViewPort : MonoBehaviour
{
	public Camera sourceCamera;
	public BillboardPort PortView;
	public Transform PanelTransform;
	public bool IsCheckZAxis;

	private Camera mCam;

	public float fullSize = 1f;

	[SerializeField]
	private int _canvasWidth = 1280;

	/// <summary>
	/// Width and height of the whole billboard as fractions of the screen, measured in
	/// SetTopLeftBottomRight and not updated afterwards.
	/// </summary>
	private float _realWidth;

	private float _realHeight;

	private bool _isInit;
	// Use this for initialization
	private void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	private void LateUpdate()
	{
		if (PortView != null && PanelTransform != null)
		{
			// Initialization waits until both PortView and PanelTransform are assigned.
			if (!_isInit)
			{
				Init();
			}
			
			if (PortView.gameObject.activeInHierarchy)
			{
				// When IsCheckZAxis is set and the widget reports itself as not visible, the
				// camera is switched off for the frame.
				if (!PortView.Widget.isVisible && IsCheckZAxis)
				{
					mCam.enabled = false;
					return;
				}
				
				var top = sourceCamera.WorldToScreenPoint(PortView.TopLeft.position);
				var bottom = sourceCamera.WorldToScreenPoint(PortView.BottomRight.position);

				float y;
				float height;
				// If the bottom edge is below the screen, the rect starts at zero and the height
				// is the visible part. Otherwise the measured height is clipped at the top. For
				// example, with bottom.y = 800 on a 1000 pixel screen and _realHeight = 0.3, y is
				// 0.8 and height is clipped to 0.2.
				if (bottom.y < 0f)
				{
					y = 0f;
					height = top.y / Screen.height;
				}
				else
				{
					y = bottom.y / Screen.height;
					height = _realHeight;
					if (y + height > 1f)
					{
						height = 1f - y;
					}
				}


				float x;
				float width;
				if (top.x < 0f)
				{
					x = 0f;
					if (bottom.x > 0f)
					{
						width = bottom.x / Screen.width;
					}
					else
					{
						width = 0;
					}
				}
				else
				{
					x = top.x / Screen.width;
					width = _realWidth;
					if (x + width > 1f)
					{
						width = 1f - x;
					}
				}
				var rect = new Rect(x, y, width, height);

				// A rect that is almost empty disables the camera instead of being assigned.
				if (height <= 0.001f || width <= 0.001f)
				{
					mCam.enabled = false;
					return;
				}
				mCam.enabled = true;

				if (rect != mCam.rect)
				{
					mCam.rect = rect;
				}
				mCam.enabled = true;

					
				// These offsets are in canvas units and equal half of the clipped fraction. For
				// example, a 0.1 overflow on a canvas 720 high gives panelScreenY = 36.
				float panelScreenX = 0f;
				float panelScreenY = 0f;
				if (top.x < 0f)
				{
					float panelOutSideRate = top.x / Screen.width;
					panelScreenX = 0.5f * panelOutSideRate * _canvasWidth;
				}
				else
				{
					float wingOutSide = x + _realWidth - 1;
					if (wingOutSide > 0f)
					{
						panelScreenX = 0.5f * wingOutSide * _canvasWidth;
					}
				}

				if (bottom.y < 0f)
				{
					float panelOutSideRate = bottom.y / Screen.height;
					int canvasHeight = GetCanvasHeight();
					panelScreenY = 0.5f * panelOutSideRate * canvasHeight;
				}
				else
				{
					float bottomScreenRate = bottom.y / Screen.height;
					float heightScreenRate = (top.y - bottom.y) / Screen.height;
					float heightOutSide = bottomScreenRate + heightScreenRate - 1;
					if (heightOutSide > 0f)
					{
						int height2 = GetCanvasHeight();
						panelScreenY = 0.5f * heightOutSide * height2;
					}
				}

				if (rect.height > 0.001)
				{
					// The visible part is stretched back to full size. With a rect height of 0.2,
					// the ratio is 5, so the camera moves by -5 times the offset and the panel is
					// scaled by 5.
					float ratio = 1/ rect.height;
					transform.localPosition = new Vector3(ratio * - panelScreenX, ratio * - panelScreenY);
					PanelTransform.localScale = new Vector3(ratio,ratio,ratio);
				}
			}
			else
			{
				mCam.enabled = false;		
			}
		}
	}

	public int GetCanvasHeight()
	{
		// The canvas height follows the screen aspect. For example, 1280 wide on a 1920×1080
		// screen gives 720.
		return Mathf.RoundToInt(_canvasWidth * NGUITools.screenSize.y / NGUITools.screenSize.x);
	}

	public void SetTopLeftBottomRight(BillboardPort portView)
	{
		PortView = portView;
		PortView.Widget.hideIfOffScreen = true;
		var top = sourceCamera.WorldToScreenPoint(PortView.TopLeft.position);
		var bottom = sourceCamera.WorldToScreenPoint(PortView.BottomRight.position);
		// These are fractions of the screen, derived from the current projection of the two
		// markers.
		_realWidth = (bottom.x - top.x) / Screen.width;
		_realHeight = (top.y - bottom.y) / Screen.height;
	}

	private void Init()
	{
		SetTopLeftBottomRight(PortView);
		// The orthographic size is fixed at 1, which the viewport and scale maths assume.
		mCam.orthographicSize = 1f;
		_isInit = true;
		
	}
}
