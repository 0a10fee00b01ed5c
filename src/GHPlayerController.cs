/*
 * Drives one player character in the Pellano room. PlayerUpdate places the UI anchor, feeds the
 * measured speed to the figure's animation and ticks the PandaBehaviour, whose tree calls the
 * [Task] methods here and on GHPlayerMoveController and GHPlayerNeedsController. Initialized must
 * run first to build the figure and enable the RichAI agent. A visit picks a need, claims a free
 * waypoint on matching furniture through IsThereSlot, walks there, and then SucceedTask either
 * counts a walk or applies one furniture resource to the simulation. The calls share the waypoint
 * claims, _walkCount and the substitute handshake with MemberController.
 */
using UnityEngine;

using Panda;

namespace TELVILIO
{
	public class GHPlayerController : MonoBehaviour
	{
		#region VARIABLES
		public SelfUserPlayerData Model;

		public PellanoController GHController;
		public PellanoModel GHModel;

		public GHPlayerMoveController Move;
		public GHPlayerViewer Viewer;
		public GHPlayerNeedsController Need;

		public GHFigureContainer FigureContainer;
		[HideInInspector]
		public GHFigureController Figure;

		public PandaBehaviour Panda;
		public MemberController Controller;

		public Collider FigureCollider
		{
			get;
			private set;
		}

		public enum GHPlayerState
		{
			Idle = 0,
			Move = 1,
			Interact = 2,
		}

		public GHPlayerState State = GHPlayerState.Idle;
		public bool IsSubstitute { get; set; }

		/// <summary>
		/// Initialized and SucceedTogether set this to false; while it is true, SucceedTask routes
		/// a finished visit through SucceedTogether.
		/// </summary>
		public bool IsTogether = false;

		public GHPlayerInfo Info;

		/// <summary>
		/// Counts walks finished since the last resource use. IsWalkNeeded is true only at 0, so
		/// visits alternate between one walk and one furniture use. SucceedNeeds,
		/// NotifyWayPointFull and ResetStatus set it back to zero.
		/// </summary>
		private int _walkCount = 0;

		/// <summary>
		/// Position at the previous PlayerUpdate, used to measure speed. Initialized seeds it so
		/// the first frame is measured from the spawn position rather than from the origin.
		/// </summary>
		private Vector3 _prevPosition;
		private float _currentSpeed;

		private UnityEngine.AI.NavMeshPath _lastAgenPath;
		private Vector3 _lastAgentVelocity;
		#endregion

		/// <summary>
		/// This is not a Unity message, so it runs only when something calls it. The figure steps
		/// are skipped until Initialized has set Figure.
		/// </summary>
		public void PlayerUpdate()
		{
			if (Figure != null)
			{
				Vector3 bodyPos = Figure.Pelvis.position;
				// The UI anchor follows the pelvis horizontally but stays at a fixed height, so it
				// does not bob with the pelvis.
				Vector3 anchorPos = new Vector3(bodyPos.x, 1.86f, bodyPos.z);
				Viewer.UIAnchor.position = anchorPos;

				Vector3 diffPos = transform.position - _prevPosition;
				// Speed in units per second comes from the frame's displacement. Moving 0.05 units
				// in a 0.02 s frame gives 2.5, which reaches the animator as 1.875 after the 0.75
				// scale.
				_currentSpeed = diffPos.magnitude / Time.deltaTime; 
				Viewer.Figure.SetSpeed(_currentSpeed * 0.75f);
				_prevPosition = transform.position;
			}

			// The behaviour tree is ticked once per PlayerUpdate call, after the animation speed
			// for this frame is set.
			Panda.Tick();
		}

		/// <summary>
		/// Re-enables the agent, builds the custom figure from data and binds it to the viewer,
		/// then clears the substitute and together flags. It must run before the tree needs Figure
		/// or Model.
		/// </summary>
		public void Initialized(SelfUserPlayerData data)
		{
			_prevPosition = transform.position;
			Move.AgentAI.enabled = true;
			Move.AgentAI.canMove = true;
			Move.AgentAI.isStopped = false;

			GHFigureController figure = FigureContainer.InitCustomFigure(data);
			figure.Viewer.Anim.enabled = true;

			Figure = figure;
			Viewer.Figure = figure.Viewer;
			Model = data;

			// The PreserveAnimatorOnDisable and the pelvis collider are looked up only while still
			// unset, so later calls keep the first ones found.
			if (Viewer.PreserveAnim == null)
			{
				Viewer.PreserveAnim = figure.GetComponent<PreserveAnimatorOnDisable>();
			}

			if (FigureCollider == null )
			{
				FigureCollider = figure.Pelvis.GetComponent<Collider>();
			}

			FigureCollider.enabled = true;

			IsSubstitute = false;
			IsTogether = false;
		}
		#region CALLBACK
		/// <summary>
		/// Opens the profile popup with this player's current simulation stamina. An open popup is
		/// closed first so that Show starts fresh for this player, and then the camera follows this
		/// transform.
		/// </summary>
		public void OnClickPlayer()
		{
			int staminaCurrent = GHController.Simulation.Player[Model.PlayerID].Stamina;

			EventDelegate.Callback callbackHandler = GHController.VisualUI.OnClosePopupProfile;
			GHPlayerFocus playerFocus = GHController.VisualUI.PlayerFocus;
			if (playerFocus.IsShow)
			{
				playerFocus.Close();
			}

			playerFocus.Show(this, staminaCurrent, callbackHandler);

			GHController.GHCamera.FollowTarget(transform);
			Info.DisableLineupLabel();
		}
		#endregion

		#region PANDA_TASK
		[Task]
		public bool IsPlayMode()
		{
			return GHController.PellanoState == EnumPellano.PlayMode;
		}

		[Task]
		public bool IsWalkNeeded()
		{
			return _walkCount < 1;
		}

		[Task]
		public bool IsPlayerTogether()
		{
			return IsTogether;
		}

		[Task]
		public bool IsPlayerSubstitute()
		{
			return IsSubstitute;
		}

		/// <summary>
		/// Ends a visit after waiting out the finish animation. If no walk has finished since the
		/// last resource use, it counts a walk. Otherwise a together visit applies a resource and
		/// clears its flag, and any other visit applies a resource directly. It always reports
		/// success.
		/// </summary>
		[Task]
		public bool SucceedTask()
		{
			WaitFinishAnimation();

			if (IsWalkNeeded())
			{
				SucceedWalk();
			}
			else if (IsPlayerTogether())
			{
				SucceedTogether();
			}
			else
			{
				SucceedNeeds();
			}

			return true;
		}

		/// <summary>
		/// Counts the walk, frees the claimed waypoint, grounds the transform at y = 0 and turns
		/// off root motion.
		/// </summary>
		[Task]
		public bool SucceedWalk()
		{
			_walkCount++;
			Move.ResetDestination(true);
			Viewer.Figure.DisableRootMotion();

			// Substitute handshake, repeated in SucceedNeeds and SucceedTogether. While
			// MemberController holds DataReady, the first old substitute to get here flags itself
			// and moves the state to AddNewPlayer, so other players no longer match.
			if (Controller.SubsState == MemberController.SubstituteState.DataReady)
			{
				if(Controller.IsOldSubsPlayer(Model.PlayerID))
				{
					IsSubstitute = true;
					Controller.SubsState = MemberController.SubstituteState.AddNewPlayer;
				}
			}


			return true;
		}

		/// <summary>
		/// Applies one randomly chosen valid resource of the destination furniture to the
		/// simulation. It reads Move.FurnitureDestination, so that read has to happen before
		/// ResetDestination below clears it.
		/// </summary>
		[Task]
		public bool SucceedNeeds()
		{
			var validResources = Move.FurnitureDestination.Data.Resources.GetValidResourcesType();
			int rand = UnityEngine.Random.Range(0, validResources.Count);
			string need = validResources[rand];
			// Each case replaces the raw furniture amount with the value the simulation returns,
			// and that value is the one reported and displayed afterwards.
			int simulationDelta = Move.FurnitureDestination.Data.Resources[need];

			switch (need)
			{
				case "Stamina" :
					simulationDelta = GHController.Simulation.Player[Model.PlayerID].ModifyStamina(simulationDelta);
					break;

				case "Synergy" :
					simulationDelta = GHController.Simulation.Chara.ModifySynergy(simulationDelta);
					break;

				case "Exp" :
					{
						if (!Model.IsMaxLevel())
						{
							simulationDelta = GHController.Simulation.Player[Model.PlayerID].AddExp(simulationDelta);
						}
						else
						{
							// At max level no experience is added and the delta becomes 0, which
							// also suppresses the sound and the notifier below.
							simulationDelta = 0;
						}
					} 
					break;

				case "Cash" :
					simulationDelta = GHController.Simulation.Chara.ModifyCash(simulationDelta);
					break;

				case "Coin" :
					simulationDelta = GHController.Simulation.Chara.ModifyCoin(simulationDelta);
					break;

				default :
					// An unrecognised key only logs; the raw furniture amount still reaches
					// ModifyDeltaSimulation.
					Debug.LogError("Cannot found player need.(" + need + ")");
					break;
			}

			GHController.ModifyDeltaSimulation(need, simulationDelta, Model.PlayerID);

			GHPlayerFocus focus = GHController.VisualUI.PlayerFocus;
			// Refreshes the focus popup's stamina only when the popup is showing this player.
			if (focus.CurrentPlayerID.Equals(Model.PlayerID))
			{
				int staminaValue = GHController.Simulation.Player[Model.PlayerID].Stamina;
				GHController.VisualUI.PlayerFocus.UpdateStamina(staminaValue);
			}

			if (simulationDelta != 0)
			{
				MainLoader.PlaySFX(UtilSound.GetInstance().GetAudio(UtilSound.SFXType.UseItemInPellano));
				Info.DisplayNotifier(ConstPlayerNeed.GetType(need), simulationDelta);
			}

			Move.ResetDestination(true);
			Viewer.Figure.DisableRootMotion();
			// Resetting the count here makes the next SucceedTask count a walk again.
			_walkCount = 0;

			if (Controller.SubsState == MemberController.SubstituteState.DataReady)
			{
				if(Controller.IsOldSubsPlayer(Model.PlayerID))
				{
					IsSubstitute = true;
					Controller.SubsState = MemberController.SubstituteState.AddNewPlayer;
				}
			}


			return true;
		}

		[Task]
		public bool SucceedTogether()
		{
			// The flag is cleared before SucceedNeeds so that the next visit is not treated as
			// together again.
			IsTogether = false;
			SucceedNeeds();

			Debug.Log(string.Format("{0} succeed playing together.", gameObject.name));

			if (Controller.SubsState == MemberController.SubstituteState.DataReady)
			{
				if(Controller.IsOldSubsPlayer(Model.PlayerID))
				{
					IsSubstitute = true;
					Controller.SubsState = MemberController.SubstituteState.AddNewPlayer;
				}
			}


			return true;
		}

		[Task]
		public bool SucceedSubstitute()
		{
			Controller.SubsState = MemberController.SubstituteState.Finish;
			return true;
		}

		/// <summary>
		/// Chooses furniture for Need.CurrentNeeds, which GetNeeds or SetNeeds must have set: the
		/// stamina list, the synergy list or the others list. Only one random entry is tried, so an
		/// empty list or a furniture with no free waypoint fails the task.
		/// </summary>
		[Task]
		public bool GetValidFurniture()
		{
			EnumNeeds need = Need.CurrentNeeds;
			int random = 0;
			int count = 0;

			FurnitureModel furnitureModel;

			if (need == EnumNeeds.Stamina)
			{
				count = GHModel.FurnitureValidStamina.Count;
				// Random.Range with int bounds excludes the maximum, so a count of 3 yields 0 to
				// 2. For a count of 0 the result goes unused because of the early return.
				random = UnityEngine.Random.Range(0, count);
				if (count == 0)
				{
					return false;
				}

				furnitureModel = GHModel.FurnitureValidStamina[random];
			} 
			else if (need == EnumNeeds.Synergy)
			{
				count = GHModel.FurnitureValidSynergy.Count;
				random = UnityEngine.Random.Range(0, count);
				if (count == 0)
				{
					return false;
				}

				furnitureModel = GHModel.FurnitureValidSynergy[random];
			}
			else 
			{
				count = GHModel.FurnitureValidOthers.Count;
				random = UnityEngine.Random.Range(0, count);

				if (count == 0)
				{
					return false;
				}

				furnitureModel = GHModel.FurnitureValidOthers[random];
			}

			return IsThereSlot(furnitureModel);
		}

		/// <summary>
		/// Makes the same single-try pick, from the FurnitureSteril list.
		/// </summary>
		[Task]
		public bool GetSterilFurniture()
		{
			int count = GHModel.FurnitureSteril.Count;
			int random = UnityEngine.Random.Range(0, count);

			if (count == 0)
			{
				return false;
			}

			FurnitureModel furnitureModel = GHModel.FurnitureSteril[random];

			return IsThereSlot(furnitureModel);
		}

		/// <summary>
		/// Not marked [Task]; it makes the same single-try pick from FurnitureTogether.
		/// </summary>
		public bool GetTogetherFurniture()
		{
			int count = GHModel.FurnitureTogether.Count;
			int random = UnityEngine.Random.Range(0, count);

			if (count == 0)
			{
				return false;
			}

			FurnitureModel furnitureModel = GHModel.FurnitureTogether[random];

			return IsThereSlot(furnitureModel);
		}

		/// <summary>
		/// Claims a free waypoint on furModel by marking it IsFull and storing it and the furniture
		/// on Move, where ResetDestination later releases them. It returns false when every
		/// waypoint is full or the furniture has none.
		/// </summary>
		private bool IsThereSlot(FurnitureModel furModel)
		{
			bool result = false;
			int furWayPoints = furModel.WayPoints.Length;

			if (furWayPoints == 1) 
			{
				FurnitureWayPoint check = furModel.WayPoints[0];
				if (!check.IsFull)
				{
					check.IsFull = true;
					Move.WayPoint = check;
					Move.FurnitureDestination = furModel;
					result = true;
				}
			}
			else
			{
				// With several waypoints, a partial Fisher–Yates shuffle tries each one at most
				// once in random order. A full pick is swapped into slot i, outside the range of
				// later draws. With three waypoints, i=2 draws 0, finds it full and indexes
				// becomes [2,1,0]; i=1 then draws only from waypoints 2 and 1.
				int[] indexes = new int[furWayPoints];
				for (int i = 0; i < indexes.Length; i++)
				{
					indexes[i] = i;
				}

				for (int i = indexes.Length - 1; i >= 0; i--)
				{
					int rand = UnityEngine.Random.Range(0, i + 1);
					FurnitureWayPoint furWayPoint = furModel.WayPoints[indexes[rand]];

					if (!furWayPoint.IsFull) 
					{
						furWayPoint.IsFull = true;
						Move.WayPoint = furWayPoint;
						Move.FurnitureDestination = furModel;
						result = true;
						break;
					}
					else 
					{
						int swap = indexes[i];
						indexes[i] = indexes[rand];
						indexes[rand] = swap;
					}
				}
			}

			return result;
		}


		/// <summary>
		/// Waits the furniture's idle animation time. If layer 0 is then moving into one of the
		/// four idle states hashed by UtilPellano, it switches the furniture monitor to a random
		/// material.
		/// </summary>
		[Task]
		public void WaitIdleAnimation()
		{
			float remain = Move.FurnitureDestination.Data.AnimationIdleTime;
			Panda.Wait(remain);

			if (Figure.Viewer.Anim.IsInTransition(0))
			{
				var stateInfo = Figure.Viewer.Anim.GetNextAnimatorStateInfo(0);
				if (stateInfo.fullPathHash == UtilPellano.GetHashPCIdle() ||
				    stateInfo.fullPathHash == UtilPellano.GetHashTVIdle() ||
				    stateInfo.fullPathHash == UtilPellano.GetHashPhotonIdle() ||
				    stateInfo.fullPathHash == UtilPellano.GetHashArcadeIdle() 				    )
				{
					FurnitureMonitorOn();
				}
			}
		}

		[Task]
		public void WaitFinishAnimation()
		{
			float remain = Move.FurnitureDestination.Data.AnimationFinishTime;
			Panda.Wait(remain);
		}

		[Task]
		public bool NotifyWayPointFull()
		{
			// Zeroing the count makes the next SucceedTask count a walk instead of applying a
			// resource.
			_walkCount = 0;

			return true;
		}
		#endregion

		#region FURNITURE
		/// <summary>
		/// Freezes the agent and turns off the figure animation and the player view; ResumeAgent
		/// reverses exactly these three steps.
		/// </summary>
		public void StopAgent()
		{
			Move.AgentAI.canMove = false;
			Viewer.Figure.SetActiveAnim(false);
			Viewer.SetActivePlayer(false);
		}

		public void ResumeAgent()
		{
			Move.AgentAI.canMove = true;
			Viewer.Figure.SetActiveAnim(true);
			Viewer.SetActivePlayer(true);
		}
		#endregion

		/// <summary>
		/// Returns the player to a neutral state without grounding it. The monitor material is
		/// restored first, because ResetDestination clears FurnitureDestination.
		/// </summary>
		public void ResetStatus()
		{
			if (Move.FurnitureDestination != null)
			{
				FurnitureController fur = Move.FurnitureDestination.Controller;
				fur.DefaultMonitorMaterial();
			}

			Viewer.AnimationReset();
			Move.ResetDestination(false);
			_walkCount = 0;

			Info.ClockPlayTween.gameObject.SetActive(false);
			Info.OnFinishedClock();
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
			Info.gameObject.SetActive(isActive);
			Panda.enabled = isActive;
		}

		#region PRIVATE_METHOD

		private void FurnitureMonitorOn()
		{
			FurnitureModel model = Move.FurnitureDestination;

			if (!model.IsMonitorOn)
			{
				model.Controller.RandomizeMonitorMaterial();
			}
		}
		#endregion
	}
}
