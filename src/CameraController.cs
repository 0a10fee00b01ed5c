/*
 * Drives a match camera rig that follows one player in bird-view, third-person or first-person
 * mode, or floats free. Attaching reparents the rig under the player and the main camera under the
 * container for the current mode, then eases the camera in from where it was and points ForwardCam
 * at the player's forward camera. Focus changes go through SetFocus, which shows or hides player
 * models, updates the camera info panel and raises OnPlayerFocus. While the match runs, Update
 * moves focus off a dead player after a delay and fades walls between the camera and points around
 * the players. Camera type and bird-view zoom are read from and saved to user data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace TELVILIO
{
	public class CameraController : MonoBehaviour
	{
		public enum CamType
		{
			BirdView,
			ThirdPerson,
			FirstPerson,
		}

		public delegate void FocusChange(PlayerController prevPlayer, PlayerController newPlayer);
		public delegate void ZoomChange(float zoomValue);

		public SpringCamera Spring;
		public CameraEasing Easing;
		public Transform MainCamera;
		public Transform Type1Container;
		public Transform Type1ZoomContainer;
		public Transform Type2Container;
		public Transform Type3Container;

		public ZoomChange OnZoomSet;
		public FocusChange OnPlayerFocus;
		public MatchCameraForward ForwardCam;
		public PerlinShake Shaker;

		private PlayerController _focusPlayer;
		private List<PlayerController> _allPlayer;

		private bool _isFreeCamera;
		private bool _zoomFree;
		private float[] _zoomValues;

		private List<TweenShaderAlpha> _disabledWall;

		/// <summary>
		/// The focused player already handed to DeadSwitchCamera; Update compares against it so the
		/// switch coroutine starts once per death instead of every frame.
		/// </summary>
		private PlayerController _deadFocusPlayer;
		private IEnumerator _deadSwitchRoutine;

		public CamType CameraType
		{
			get;
			private set;
		}

		public int ZoomLevel
		{
			get;
			private set;
		}

		public MatchController Match
		{
			get { return MatchController.Instance; }
		}

		/// <summary>
		/// Resets the forward-follow and easing children and parks the rig at spawnPos.
		/// _focusPlayer is cleared first so no earlier player's model is toggled and OnPlayerFocus
		/// receives null as the previous player. Zoom is applied after CameraType is loaded, since
		/// SetZoom acts only in bird view.
		/// </summary>
		public void Initialize(Transform spawnPos, PlayerController focusPlayer, List<PlayerController> allPlayer)
		{
			ForwardCam.CancelTarget();
			ForwardCam.transform.localPosition = Vector3.zero;

			Easing.StopEase();
			Easing.transform.localPosition = Vector3.zero;

			SetParent(transform, spawnPos);

			var userData = BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData;

			CameraType = userData.GetMatchCamType();

			_zoomFree = false;
			_zoomValues = new float[] { 0f, -16, 10 };

			_isFreeCamera = false;
			_focusPlayer = null;
			_allPlayer = allPlayer;
			SetFocus(focusPlayer);

			SetZoom(userData.MatchZoomValue);
		}

		public bool IsFocusPlayer(PlayerController player)
		{
			return !_isFreeCamera && _focusPlayer == player;
		}

		public PlayerController GetFocusPlayer()
		{
			if (_isFreeCamera)
			{
				return null;
			}

			return _focusPlayer;
		}

		/// <summary>
		/// SetFocus(null) shows the last player's model again but keeps it in _focusPlayer for
		/// ReAttachCamera, and clearing _deadFocusPlayer lets a later death be handled afresh.
		/// </summary>
		public void SetFreeCamera()
		{
			_isFreeCamera = true;
			SetFocus(null);
			_deadFocusPlayer = null;
			SetNullCamera();
		}

		public void Shake()
		{
			Shaker.Shake();
		}

		public void AttachCamera(DataPlayerStats playerStat)
		{
			AttachCamera(Match.GetPlayer(playerStat));
		}

		public void AttachCamera(PlayerController player)
		{
			AttachCamera(player, CameraEasing.EaseType.Normal);
		}

		public void AttachCamera(PlayerController player, CameraEasing.EaseType easeType)
		{
			_isFreeCamera = false;
			SetFocus(player);
			SetPlayerCamera(player, easeType);
		}

		/// <summary>
		/// The camera's world position is read before reparenting so Easing starts from the old
		/// view; bird view mounts on the viewer itself, the other modes on its facing pivot.
		/// </summary>
		public void SetPlayerCamera(PlayerController player, CameraEasing.EaseType easeType)
		{
			Transform typeTransform = null;
			Transform playerOffset = null;

			switch (CameraType)
			{
				case CamType.BirdView:
					typeTransform = Type1ZoomContainer;
					playerOffset = player.Viewer.transform;
					break;
				case CamType.ThirdPerson:
					typeTransform = Type2Container;
					playerOffset = player.Viewer.FacingPivot;
					break;
				case CamType.FirstPerson:
					typeTransform = Type3Container;
					playerOffset = player.Viewer.FacingPivot;
					break;
			}

			Vector3 currPos = MainCamera.position;
			SetParent(MainCamera, typeTransform);
			SetParent(transform, playerOffset);

			ForwardCam.SetTarget(player.ForwardCamera);
			
			Easing.StartEase(currPos, easeType);
		}

		public void SetNullCamera()
		{
			transform.parent = null;

			ForwardCam.CancelTarget();
			Easing.StopEase();
		}

		public void ModifyZoom(float zoomChange)
		{
			_zoomFree = true;

			float zoomValue = Type1ZoomContainer.localPosition.z;
			zoomValue = Mathf.Clamp(zoomValue + zoomChange, -16f, 0f);

			SetZoom(zoomValue);
		}

		/// <summary>
		/// Forward loses its y before normalising so panning stays horizontal even with a tilted
		/// camera; both axes are negated, so the camera moves opposite to delta.
		/// </summary>
		public void Move(Vector2 delta)
		{
			Vector3 curPos = MainCamera.position;
			Vector3 xMove = MainCamera.right;
			xMove = xMove.normalized * delta.x;
			Vector3 yMove = MainCamera.forward;
			yMove.y = 0f;
			yMove = yMove.normalized * delta.y;

			Vector3 final = -yMove - xMove;

			MainCamera.position = curPos + final;
		}

		public void ToggleCamType()
		{
			if (_isFreeCamera)
			{
				ReAttachCamera();
			}
			else
			{
				switch (CameraType)
				{
					case CamType.BirdView:
						CameraType = CamType.ThirdPerson;
						break;
					case CamType.ThirdPerson:
						CameraType = CamType.FirstPerson;
						break;
					case CamType.FirstPerson:
						CameraType = CamType.BirdView;
						break;
				}

				BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData.SetMatchCamType(CameraType);

				AttachCamera(_focusPlayer);
			}
		}

		/// <summary>
		/// After a free zoom the first toggle returns to the current preset without stepping;
		/// otherwise ZoomLevel alternates, e.g. 0 becomes 1 and applies -16, then back to 0 and
		/// applies 0.
		/// </summary>
		public void ToggleCamZoom()
		{
			if (!_zoomFree)
			{
				ZoomLevel = (ZoomLevel + 1) % 2;
			}

			_zoomFree = false;

			SetZoom(_zoomValues[ZoomLevel]);
		}

		/// <summary>
		/// First person hides the new player's model and shows the previous one; other modes only
		/// show the previous one again.
		/// </summary>
		private void SetFocus(PlayerController newPlayer)
		{
			PlayerController prevPlayer = _focusPlayer;

			if (CameraType == CamType.FirstPerson)
			{
				if (prevPlayer != null)
				{
					prevPlayer.Viewer.ToogleVisualRender(true);
				}

				if (newPlayer != null)
				{
					newPlayer.Viewer.ToogleVisualRender(false);
				}
			}
			else
			{
				if (prevPlayer != null)
				{
					prevPlayer.Viewer.ToogleVisualRender(true);
				}
			}

			if (newPlayer == null || CameraType == CamType.BirdView)
			{
				Match.Screen.CameraInfo.gameObject.SetActive(false);
			}
			else
			{
				Match.Screen.CameraInfo.SetCameraInfo(newPlayer);
			}

			// A null player leaves _focusPlayer unchanged, so free camera still remembers whom to
			// return to.
			if (newPlayer != null)
			{
				_focusPlayer = newPlayer;
			}

			OnPlayerFocus(prevPlayer, newPlayer);
		}

		private void AttachCamera()
		{
			AttachCamera(_focusPlayer);
		}

		private void ReAttachCamera()
		{
			// From free camera a living focus is followed again; otherwise, or if that player
			// died, focus moves to the next player.
			if (!_isFreeCamera || _focusPlayer.Model.IsDead())
			{
				SetFocus(Match.GetNextPlayer(_focusPlayer));
			}

			AttachCamera();
		}

		private void SetZoom(float zoomValue)
		{
			if (CameraType == CamType.BirdView)
			{
				Type1ZoomContainer.localPosition = Vector3.forward * zoomValue;
				OnZoomSet(zoomValue);

				BasePersistenceSystem<UserDataPersistenceSystem>.GetInstance().GeneralData.SetMatchZoomValue(zoomValue);
			}
		}

		private void SetParent(Transform child, Transform parent)
		{
			child.parent = parent;
			child.localPosition = Vector3.zero;
			child.localScale = Vector3.one;
			child.localRotation = Quaternion.identity;
		}

		private void Awake()
		{
			_disabledWall = new List<TweenShaderAlpha>();
		}

		private void Update()
		{
			if (Match == null || Match.State != MatchController.GameState.Running)
			{
				return;
			}

			if (!_isFreeCamera && _deadFocusPlayer != _focusPlayer && _focusPlayer.Model.IsDead())
			{
				if (_deadSwitchRoutine != null)
				{
					StopCoroutine(_deadSwitchRoutine);
				}

				_deadFocusPlayer = _focusPlayer;

				_deadSwitchRoutine = DeadSwitchCamera();
				StartCoroutine(_deadSwitchRoutine);

			}

			if (_focusPlayer != null)
			{
				int mask = 393216;

				List<Vector3> checkVector = GetCheckVector();
				List<TweenShaderAlpha> detectedWall = new List<TweenShaderAlpha>();

				foreach (var vec in checkVector)
				{
					Vector3 call = vec;
					Vector3 call2 = vec;

					Vector3 go = call - MainCamera.position;
					Vector3 back = -go;

					float dis = go.magnitude;

					// Rays run from the camera to the point and back, so a wall is found even if
					// one ray starts inside its collider; each wall is listed once.
					var goObjects = Physics.RaycastAll(MainCamera.position, go, dis, mask);
					var backObjects = Physics.RaycastAll(call2, back, dis, mask);

					foreach (var hit in goObjects.Concat(backObjects))
					{
						var tweenShader = hit.collider.GetComponent<TweenShaderAlpha>();

						if (tweenShader != null
							&& !detectedWall.Contains(tweenShader))
						{
							detectedWall.Add(tweenShader);
						}
					}
				}

				// Walls newly in the way fade out and walls no longer in the way fade back in,
				// starting from the current value so a reversed fade does not jump.
				foreach (var hit in detectedWall.Except(_disabledWall))
				{
					hit.from = hit.value;
					hit.to = 0f;
					hit.ResetToBeginning();
					hit.PlayForward();
				}

				foreach (var hit in _disabledWall.Except(detectedWall))
				{
					hit.from = hit.value;
					hit.to = 1f;
					hit.ResetToBeginning();
					hit.PlayForward();
				}

				_disabledWall = detectedWall;
			} 
			else 
			{
				foreach (var hit in _disabledWall)
				{
					hit.from = hit.value;
					hit.to = 1f;
					hit.ResetToBeginning ();
					hit.PlayForward ();
				}

				_disabledWall.Clear ();
			}
		}

		/// <summary>
		/// Waits two seconds and switches only if the camera is still on the same dead player and
		/// not free.
		/// </summary>
		public IEnumerator DeadSwitchCamera()
		{
			yield return new WaitForSeconds(2f);

			if (!_isFreeCamera && _focusPlayer == _deadFocusPlayer)
			{
				SetFocus(Match.GetNextPlayer(_focusPlayer));
				AttachCamera();
				_deadFocusPlayer = null;
			}

			_deadSwitchRoutine = null;
		}

		/// <summary>
		/// Bird view and first person test three points: both sides of the focused player relative
		/// to the camera and above its head. Bird view also adds every other living player. Third
		/// person yields no points, so no walls fade.
		/// </summary>
		public List<Vector3> GetCheckVector()
		{
			List<Vector3> points = new List<Vector3>();

			if (CameraType != CamType.ThirdPerson)
			{
				var origin = _focusPlayer.MovePosition + Vector3.up * 0.3f;

				var camSide1 = origin + MainCamera.right * 0.35f + Vector3.up * 0.3f;
				var camSide2 = origin - MainCamera.right * 0.35f + Vector3.up * 0.3f;
				var focusUp = origin + Vector3.up * 1.4f;

				points.Add(camSide1);
				points.Add(camSide2);
				points.Add(focusUp);
			}

			if (CameraType == CamType.BirdView)
			{
				foreach (var player in _allPlayer)
				{
					if (player == _focusPlayer)
					{
						continue;
					}

					if (!player.Model.IsDead())
					{
						var playerOrigin = player.MovePosition + Vector3.up * 0.3f;

						points.Add(playerOrigin);
					}
				}
			}

			return points;
		}
	}
}
