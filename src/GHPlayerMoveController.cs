/*
 * Moves the player's RichAI agent for the behaviour tree. Its [Task] methods pick a destination
 * (the spawn point, a random reachable point, or the entrance of the waypoint claimed by
 * GHPlayerController), wait for arrival, then slide the transform onto the waypoint's start pose.
 * SetDestination is the shared step that marks the player as moving and hands the target to the
 * agent. ResetDestination releases the waypoint and the furniture.
 */
using UnityEngine;

using Panda;

using System;
using System.Collections;

namespace TELVILIO
{
	public class GHPlayerMoveController : MonoBehaviour
	{
		public GHPlayerController Controller;

		public Pathfinding.RichAI AgentAI;
		public FurnitureModel FurnitureDestination;
		public FurnitureWayPoint WayPoint;

		public Vector3 Destination;

		[Task]
		public bool SetDestinationSpawnPoint()
		{
			// An unreachable spawn point throws instead of failing the task.
			Vector3 dst = Controller.GHModel.Spawn.position;
			if (!UtilPellano.IsPathPossible(transform.position, dst))
			{
				throw new Exception("There is no possible path to spawn point.");
			}

			SetDestination(dst);

			return true;
		}

		/// <summary>
		/// Samples up to five random points inside the room bounds, each snapped to the nearest
		/// graph node. On a sixth sample it marks the current task succeeded through Task.current
		/// and returns false without setting a destination.
		/// </summary>
		[Task]
		public bool SetDestinationRandom()
		{
			Vector3 dst;
			int failSafe = 0;

			do
			{
				Vector3 min = Controller.GHController.RoomContainer.MinPellanoPosition;
				Vector3 max = Controller.GHController.RoomContainer.MaxPellanoPosition;

				float valX = UnityEngine.Random.Range(min.x, max.x);
				float valZ = UnityEngine.Random.Range(min.z, max.z);

				dst = new Vector3(valX, 0, valZ);
				UtilPellano.GetValidPositionInGraph(ref dst);

				failSafe++;

				if (failSafe > 5)
				{
					Task.current.Succeed();
					return false;
				}
			}
			while (!UtilPellano.IsPathPossible(transform.position, dst));

			SetDestination(dst);

			return true;
		}

		[Task]
		private bool SetDestinationEntrancePoint()
		{
			Destination = WayPoint.Entrance.position;
			SetDestination(Destination);

			// Needs WayPoint from IsThereSlot; MemberController is told which furniture this
			// player took.
			Controller.Controller.NotifyWhenGetFurniture(Controller, FurnitureDestination);

			return true;
		}

		[Task]
		private void WaitForArrival()
		{
			Task t = Task.current;

			float diff = (Destination - transform.position).magnitude;
			// The distance is floored to one decimal, so 0.57 is compared as 0.5 against
			// endReachedDistance. The task keeps running until then. On arrival the agent is
			// disabled, and MoveToStartPoint then moves the transform directly.
			diff = Mathf.Floor(diff * 10) / 10;

			if (diff <= AgentAI.endReachedDistance)
			{
				Controller.Viewer.Figure.SetSpeed(0);
				AgentAI.enabled = false;
				t.Succeed();
			}

			if (Task.isInspected)
			{
				t.debugInfo = string.Format("distance = {0:0.00}", diff);
			}
		}

		[Task]
		private void MoveToStartPoint()
		{
			Destination = WayPoint.Start.position;

			Vector3 pos = transform.position;
			// Height is left out of the distance; the final snap copies the exact start position
			// and rotation.
			pos.y = WayPoint.Start.position.y;

			float dist = (pos - WayPoint.Start.position).magnitude;
			dist = Mathf.Floor(dist * 10) / 10;
			float angle = Quaternion.Angle(transform.rotation, WayPoint.Start.rotation);

			//.. Compariation with exact number is danger
			if (dist <= AgentAI.endReachedDistance && angle <= 0.5f)
			{
				Controller.Viewer.Figure.SetSpeed(0);
				transform.position = WayPoint.Start.position;
				transform.rotation = WayPoint.Start.rotation;
				Task.current.Succeed();
			}
			else
			{
				transform.position = Vector3.MoveTowards(transform.position, WayPoint.Start.position, 10f * Time.deltaTime);
				// Moves at 10 units per second, but rotates up to 20 degrees per call whatever the
				// frame time.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, WayPoint.Start.rotation, 20);
			}

			if (Task.isInspected)
			{
				Task.current.debugInfo = string.Format("distance: {0:0.00} angle: {1:0.00}", dist, angle);
			}
		}

		[Task]
		private bool PrepareToMove()
		{
			return true;
		}

		/// <summary>
		/// Frees the claimed waypoint so another player can claim it. With isResetPlayerPosition
		/// set, the transform is dropped to y = 0.
		/// </summary>
		public void ResetDestination(bool isResetPlayerPosition)
		{
			if (WayPoint != null)
			{
				WayPoint.IsFull = false;
				WayPoint = null;
			}

			if (isResetPlayerPosition)
			{
				Vector3 pos = transform.position;
				pos.y = 0;
				transform.position = pos;
			}

			Destination = Vector3.zero;
			FurnitureDestination = null;
		}


		#region PRIVATE_METHOD
		private bool SetDestination(Vector3 dst)
		{
			Controller.State = GHPlayerController.GHPlayerState.Move;
			Destination = dst;
			AgentAI.enabled = true;
			AgentAI.destination = Destination;
			return true;
		}

		private bool IsRandomIdle()
		{
			Debug.Log("IDLE!");
			return UnityEngine.Random.Range(0f, 1f) > 0.5f;
		}

		IEnumerator SuccessTask(float time)
		{
			yield return new WaitForSeconds(time);
			Task.current.Succeed();
		}

		private bool IsPathPossible(Vector3 target)
		{
			AstarPath path = AstarPath.active;
			var node1 = path.GetNearest(transform.position).node;
			var node2 = path.GetNearest(target).node;
			return Pathfinding.PathUtilities.IsPathPossible(node1, node2);
		}
		#endregion
	}
}
