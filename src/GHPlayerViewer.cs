/*
 * Player-side actions for a behaviour tree: each Panda.Task method runs one step and reports
 * success by returning true. The idle tasks forward straight to the figure viewer. AnimationStart
 * and AnimationEnd read the target furniture and waypoint from the move component and use the
 * waypoint's AnimType to drive both the player's animator and the furniture's own effects.
 * AnimationReset and SetActivePlayer manage root motion and the saved animator state.
 */
using UnityEngine;

namespace TELVILIO
{
	public class GHPlayerViewer : MonoBehaviour
	{
		public GHPlayerController Controller;
		public GHFigureViewer Figure;
		public Transform UIMain;
		public PreserveAnimatorOnDisable PreserveAnim;
		public Transform UIAnchor; //地板上的锚点，用于画面飘字

		#region Animation
		[Panda.Task]
		public bool PlayerIdle1()
		{
			Figure.PlayerIdle1();
			return true;
		}

		[Panda.Task]
		public bool PlayerIdle2()
		{
			Figure.PlayerIdle2();
			return true;
		}

		[Panda.Task]
		public bool PlayerIdleRare()
		{
			Figure.PlayerIdleRare();
			return true;
		}

		[Panda.Task]
		public bool PlayerIdleThinking()
		{
			Figure.PlayerIdleThinking();
			return true;
		}

		[Panda.Task]
		public bool AnimationStart()
		{
			// Marks the player as interacting and hands movement to the animation's root motion.
			Controller.State = GHPlayerController.GHPlayerState.Interact;
			Figure.EnableRootMotion();

			FurnitureModel fur = Controller.Move.FurnitureDestination;
			FurnitureWayPoint wayPoint = Controller.Move.WayPoint;

			string animType = wayPoint.AnimType;
			// The first letter of AnimType picks the animator parameter kind: 'I' sets a bool that
			// stays true until AnimationEnd clears it, and 'T' fires a one-shot trigger; any other
			// letter plays no player animation but still reaches the switch.
			if (animType[0] == 'I')
			{
				//做bool型动作
				Figure.PlayerAnimationBool(animType, true);
			}
			else if (animType[0] == 'T')
			{
				//做Trigger型动作
				Figure.PlayerAnimationTrigger(animType);
			}

			// Only these names also start an effect on the furniture; any other name leaves the
			// furniture untouched.
			switch (animType)
			{
			case "IsPhotonStart":
				fur.Viewer.PlayPhotonStart();
				break;
			case "IsShowerStart":
				fur.Viewer.PlayShowerStart();
				break;
			case "IsPcStart":
				fur.Viewer.PlayPCStart();
				break;
			case "IsWCStart":
				fur.Viewer.PlayWCStart();
				break;
			case "IsWashingStart":
				fur.Viewer.PlayWashing();
				break;
			case "TriggerRefrigerator":
				fur.Viewer.PlayRefrigerator();
				break;
			case "TriggerBenchpress":
				fur.Viewer.PlayBenchpress();
				break;
			case "TriggerPhone":
				fur.Viewer.PlayPhone();
				break;
			case "TriggerPrinter":
				fur.Viewer.PlayPrinter();
				break;
			case "TriggerSlotmachine":
				fur.Viewer.PlaySlot();
				break;
			}

			// The clock covers both phases, so an idle time of 5 and a finish time of 2 give a
			// 7-second clock.
			float time = fur.Data.AnimationIdleTime + fur.Data.AnimationFinishTime;
			Controller.Info.DisplayProgressClock(time);

			return true;
		}
		[Panda.Task]
		public bool AnimationEnd()
		{
			FurnitureModel fur = Controller.Move.FurnitureDestination;
			FurnitureWayPoint wayPoint = Controller.Move.WayPoint;

			string animType = wayPoint.AnimType;
			if (animType[0] == 'I')
			{
				//做bool型动作
				Figure.PlayerAnimationBool(animType, false);

			}

			// Only these four bool types have an end call on the furniture; trigger types and the
			// washing bool get none here.
			switch (animType)
			{
			//设备群体动画结束
			case "IsPhotonStart":
				fur.Viewer.PlayPhotonEnd();
				break;
			case "IsPcStart":
				fur.Viewer.PlayPCEnd();
				break;
			case "IsShowerStart":
				fur.Viewer.PlayShowerEnd();
				break;
			case "IsWCStart":
				fur.Viewer.PlayWCEnd();
				break;
			}

			//如果离开后已经没有人使用这台设备，那么就把屏幕画面切回原本媒体
			bool someoneUsing = false;
			// With a single waypoint, only the leaving player could be using the device, so the
			// loop is skipped and the monitor is always reset.
			if (fur.WayPoints.Length > 1)
			{
				// Any other waypoint marked full counts as another user; the player's own waypoint
				// is excluded.
				foreach (FurnitureWayPoint fp in fur.WayPoints)
				{
					//找到一个不等于自己的
					if (fp != wayPoint && fp.IsFull)
					{
						someoneUsing = true;
						break;
					}
				}
			}

			if (!someoneUsing)
			{
				fur.Controller.DefaultMonitorMaterial();
			}

			return true;
		}

		/// <summary>
		/// 当停止去某个设备时，所有动画参数设定为0
		/// </summary>
		public void AnimationReset()
		{
			Figure.DisableRootMotion();
			PreserveAnim.ClearSave();

			FurnitureWayPoint wayPoint = Controller.Move.WayPoint;
			// There may be no waypoint to reset, so this checks for one first; only bool
			// parameters are cleared, because triggers leave no held value.
			if (wayPoint != null)
			{
				string animType = wayPoint.AnimType;
				if (!string.IsNullOrEmpty(animType) && animType[0] == 'I')
				{
					//做bool型动作
					Figure.PlayerAnimationBool(animType, false);
				}
			}
		}
		#endregion

		/// <summary>
		/// 角色进入/退出视角
		/// </summary>
		/// <param name="isActive"></param>
		public void SetActivePlayer(bool isActive)
		{
			if (!isActive)
			{
				// Called while the figure is still active, ahead of SetActive(false).
				PreserveAnim.OnAnimDisable();
			}
			Figure.gameObject.SetActive(isActive);
			if (isActive)
			{
				// A re-shown figure starts without root motion, as it does after AnimationReset.
				Figure.DisableRootMotion();
			}
		}
	}

}
