/*
 * Orbits, pans and zooms a 3D camera by moving and turning its parent transform, and reports the
 * changes through two events. Update first eases the rig toward a followed target. Then, only
 * while IsZoomAndRotatable is on, it turns keyboard axis, scroll wheel and two-finger twist or
 * pinch input into Rotate and SetCameraZoom calls. Rotate sorts the rig's yaw into one of eight
 * 45° sectors and raises OnAngleIdxChanged when the sector changes. SetCameraZoom clamps the field
 * of view and raises OnZoomSet, and Move pans the rig along the ground.
 */
using System.Linq;
using UnityEngine;


namespace TELVILIO
{
	public class PellanoCamera : MonoBehaviour
	{
		// Fields
		private Transform _followTarget;
		/// <summary>
		/// Last yaw sector set by Rotate, from 0 to 7. It is kept while show-all-walls is on, so
		/// turning that off reports the old sector again.
		/// </summary>
		private int _cameraAngleIdx;
		private bool _isShowAllWalls;
		private Vector3 _prevPos;

		private float PinchDeadZone = 3f;
		private const float RotateDeadZone = 3f;
		
		private const int AngleCount = 8;
		public bool IsZoomAndRotatable; // This flag change outside.
		
		// Event
		public ZoomChange OnZoomSet;
		public OnAngleIdxChangedEvent OnAngleIdxChanged;

		[SerializeField]float _moveSpeed;
		// Classes
		public Camera Camera3D;
		public Transform Cursor;
		public TweenPosition Camera3DTweenPos;
		public UIPlayTween Camera3DPlayTween;
		public SpringCamera Spring;

		// Properties 
		public int CameraAngleIdx
		{
			get
			{
				if (_isShowAllWalls) {
					return -1;
				}
				return _cameraAngleIdx;
			}
			private set { _cameraAngleIdx = value;}
		}

		[SerializeField]
		public Vector3 TargetLimit { get; private set; }

		// Enum & Delegate & Event
		public delegate void OnAngleIdxChangedEvent (int angleIdx);
		public delegate void ZoomChange (float zoomValue);

		// Functions
		private void Awake ()
		{
			// Rotate reaches sector 5 for yaws from 15° up to 60°.
			CameraAngleIdx = 5;
			IsZoomAndRotatable = false;
		}

		private void Update ()
		{
			if (_followTarget != null) {
				MoveCamera3DToTarget (_followTarget);
			}

			if (!IsZoomAndRotatable) {
				return;
			}

			// Keyboard
			float horSize = Input.GetAxisRaw ("Horizontal");
			if (horSize != 0f) {
				Rotate (horSize * 0.5f);
			}

			// Scroll wheel (mouse)
			if (Input.mouseScrollDelta.magnitude > 0f) {
				SetCameraZoom(Input.mouseScrollDelta.y * 50f);
			}

			// Pinch, Twist
			if (Input.touchCount == 2) {
				Touch touchA = Input.GetTouch(0);
				Touch touchB = Input.GetTouch(1);
				if (touchA.phase == TouchPhase.Moved || touchB.phase == TouchPhase.Moved) {
					float angleAfter = Angle(touchA.position, touchB.position);
					float angleBefore = Angle(touchA.position - touchA.deltaPosition, touchB.position - touchB.deltaPosition);
					// DeltaAngle gives the shortest signed turn, so going from 350° to 10° reads
					// as +20°, not -340°. A twist past the dead zone takes priority over pinch in
					// the same frame.
					float angleDiff = Mathf.DeltaAngle(angleBefore, angleAfter);
					if (Mathf.Abs(angleDiff) > RotateDeadZone) {
						Rotate(angleDiff * (Mathf.PI * 0.5f));
					} else {
						float distAfter = Vector2.Distance(touchA.position, touchB.position);
						float distBefore = Vector2.Distance(touchA.position - touchA.deltaPosition, touchB.position - touchB.deltaPosition);
						float distDiff = distAfter - distBefore;
						if (Mathf.Abs(distDiff) > PinchDeadZone) {
							SetCameraZoom(distDiff);
						}
					}
				}
			}
		}

		public void Move (Vector2 delta)
		{
			Transform tr = this.Camera3D.transform.parent;
			Vector3 pos = tr.position;
			Vector3 dirRight = tr.right;
			dirRight = dirRight.normalized * delta.x;
			Vector3 dirFront = tr.forward;
			// Zeroing y before normalizing keeps the pan on the horizontal plane even when the rig
			// is pitched.
			dirFront.y = 0f;
			dirFront = dirFront.normalized * delta.y;

			Vector3 dir = -dirFront - dirRight;
			// Pan distance grows with field of view. At 25 the factor is 25/15*0.8 ≈ 1.33, and at
			// the minimum of 8 it is ≈ 0.43.
			float d = this.Camera3D.fieldOfView / 15f * 0.8f;
			Vector3 npos = pos + dir * d;
			tr.position = npos;
		}

		public void MoveCamera3DToTarget (Transform target)
		{
			MoveCamera3DToPosition (target.localPosition);
		}

		public void MoveCamera3DToPosition (Vector3 position)
		{
			this.Camera3DTweenPos.from = this.Camera3D.transform.parent.localPosition;
			this.Camera3DTweenPos.to = position;
			this.Camera3DPlayTween.Play (true);
		}

		public void FollowTarget (Transform target)
		{
			this.Camera3DTweenPos.enabled = false;
			this._followTarget = target;
		}

		public void SetCameraZoom (float delta)
		{
			// A positive delta narrows the view, which zooms in. For example, a scroll of 1 gives
			// a delta of 50; at 0.02 s per frame the FOV drops by 50*0.25*0.02 = 0.25, and it
			// always stays within 8 to 25.
			this.Camera3D.fieldOfView = Mathf.Clamp (this.Camera3D.fieldOfView - delta * 0.25f * Time.deltaTime, 8f, 25f);
			OnZoomSet (Camera3D.fieldOfView);
		}

        public void Rotate(float yRotation)
        {
            Vector3 euler = this.Camera3D.transform.parent.eulerAngles;
            euler.y = (euler.y + yRotation * 1f);
            this.Camera3D.transform.parent.eulerAngles = euler;
            float a;
            euler = this.Camera3D.transform.parent.eulerAngles;
            a = (euler.y + 210f);
            // eulerAngles returns a yaw in [0,360), so a lies in [210,570) and this line yields a
            // mod 360. A yaw of 0 gives 210, which is sector 4. A yaw of 100 gives 310-360 = -50,
            // which is raised to 310, sector 6.
            float num = a - Mathf.CeilToInt(a / 360f) * 360f;
            if (num < 0f)
            {
                num += 360f;
            }
            for (int i = 0; i < PellanoCamera.AngleCount; i++)
            {
                if (num >= (float)(i * 45) && num < (float)((i + 1) * 45))
                {
                    // Listeners are told only when the sector changes, not on every rotation step.
                    if (CameraAngleIdx != i)
                    {
                        CameraAngleIdx = i;
                        
                        if (this.OnAngleIdxChanged != null)
                        {
                            this.OnAngleIdxChanged(CameraAngleIdx);
                        }
                    }
                    break;
                }
            }
        }

		public void ToggleCameraAngle (bool isOn)
		{
			// Listeners receive -1 when this is turned on and the kept sector when it is turned
			// off.
			_isShowAllWalls = isOn;
			if (OnAngleIdxChanged != null) {
				OnAngleIdxChanged (CameraAngleIdx);
			}
		}

        private float Angle(Vector2 pos1, Vector2 pos2)
        {
            Vector2 from = pos2 - pos1;
            Vector2 to = new Vector2(1f, 0f);
            float num = Vector2.Angle(from, to);
            // The cross product's z equals -from.y, so a downward vector turns the unsigned 0–180
            // angle into 180–360. The result is a full angle from +x: (0,-1) gives 270.
            Vector3 vector = Vector3.Cross(from, to);
            if (vector.z > 0f)
            {
                num = 360f - num;
            }
            return num;
        }
    } 
}
