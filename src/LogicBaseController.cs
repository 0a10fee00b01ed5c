using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// parent class of all logic (same team control)
namespace TELVILIO {
	[Serializable]
	public abstract class LogicBaseController {
		protected GroupController Group;

		// properties of a moving team
		private bool _moveActive;
		private MatchWaypoint _moveTarget;
		private List<MatchWaypoint> _moveStep;
		private Vector3 _moveDetail;
		private float _moveSpeed;

		private Vector3 _moveLastCorner;
		private PlayerController _moveLeader;
		private List<PlayerController> _moveFollower;
		private PlayerController _moveLastPlayer;

		private HashSet<Hotspot> _moveCheckedHotspot;
		private List<Hotspot> _moveQueuedHotspot;
		private Dictionary<PlayerController, Hotspot> _moveAssignedHotspot;
		private Dictionary<PlayerController, float> _moveStareHotspot;
		private List<PlayerController> _moveNonassignedPlayer;
		private List<PlayerController> _moveHotspotPriority;
		private float _moveTimeCount;
		private float _moveCheckSplit;

		//===================================
		// inheritable utility
		//===================================
		// initialize logic
		protected abstract void CoreStart();
		
		// FSM of logic, should be called once per update
		protected abstract void CoreUpdate();
		
		// logic pause and resume (if any, to avoid unwanted behavior)
		protected abstract void CorePause();
		protected abstract void CoreResume(bool chaseOnly);
		
		//===================================
		// public access
		//===================================
		protected void LogicStart() {
			SetPlayerSensing();
			CoreStart();
		}
		
		/// <summary>
		/// Route updates run before the subclass state machine, so it sees this frame's hotspot and
		/// split changes.
		/// </summary>
		public virtual void LogicUpdate() {
			TeamUpdateRoute();
			CoreUpdate();
		}
		
		public void LogicPause() {
			CorePause();
		}
		
		public void LogicResume(bool chaseOnly) {
			SetPlayerSensing();
			CoreResume(chaseOnly);
		}
		
		// utility checkers, open inheritance
		public virtual GameObject GetDefendArea() {
			return null;
		}
		
		//===================================
		// main utility
		//===================================
		// setup player to check opponents during idle and move tasks
		protected virtual void SetPlayerSensing() {
			foreach(PlayerController player in Group.PlayerList) {
				player.ReactController.SetSenseChecking(OnSenseOpponent, GetOpponents);
			}
		}
		
		// delegate to process player sensing
		private bool OnSenseOpponent(PlayerController spotter, PlayerController opponent, bool triggerTrait) {
			// Sensing is cleared for the whole group before the battle starts, so one sighting
			// ends sensing and other members cannot report again.
			foreach(PlayerController player in Group.PlayerList) {
				player.ReactController.ClearSenseChecking();
			}
			
			// The ambush reaction only happens when the spotter is not already in the opponent
			// team's battle tag list.
			if(triggerTrait && !spotter.Team.OppTeam.BattleTagKey.Contains(spotter)) {
				spotter.ReactController.AmbushReact(opponent);
			}
			
			Group.Team.InitiateBattle(spotter, opponent);
			return true; // accepted player as target
		}
		
		// delegate to get possible opponents for sensing, current team's opponent
		protected List<PlayerController> GetOpponents() {
			return Group.Team.OppTeam.PlayerList;
		}
		
		// check if the moving group has reached the last corner
		protected bool IsTeamMoveReach(float reachValue) {
			return _moveLeader.MoveController.IsCurrentTarget(_moveLastCorner) 
				&& _moveLeader.MoveController.GetDistLeft() < reachValue;
		}
		protected bool IsTeamMoveReach() {
			return IsTeamMoveReach(0.5f);
		}
		
		// return true if team reached target waypoint
		protected bool IsTeamMoveComplete() {
			if(IsTeamMoveReach())
				return true;
			
			// The move also counts as done once the rearmost member stands in the target area,
			// even if the leader has not reached the last corner.
			return _moveLastPlayer.MoveArea == _moveTarget.Area;
		}
		
		// manually clear flag for external condition
		protected void TeamMoveDisableNotif() {
			_moveActive = false;
		}
		
		//===================================
		// team utility
		//===================================
		// initialize hotspot checking list for moving group
		private void TeamInitHotspot() {
			_moveCheckedHotspot = new HashSet<Hotspot>();
			_moveQueuedHotspot = new List<Hotspot>();
			_moveAssignedHotspot = new Dictionary<PlayerController, Hotspot>();
			_moveStareHotspot = new Dictionary<PlayerController, float>();
			_moveNonassignedPlayer = new List<PlayerController>(Group.PlayerList);
			_moveHotspotPriority = new List<PlayerController>(Group.PlayerList);
			UtilGeneral.Shuffle(_moveHotspotPriority, UtilRandom.Range);
		}
		
		// process team hotspot checking list during moving
		// called in every logic controller frame frame
		protected void TeamUpdateRoute() {
			if(!_moveActive)
				return;
			
			// remove (unassigned) hotspot queue if not in 8 meter range
			int hotspotIndex;
			Vector3 queueVector;
			for(hotspotIndex = 0; hotspotIndex < _moveQueuedHotspot.Count; hotspotIndex++) {
				queueVector = _moveQueuedHotspot[hotspotIndex].transform.position - _moveLeader.MovePosition;
				// 64 is the squared distance, so a hotspot is dropped once it is 8 meters or more
				// from the leader (8 * 8 = 64); the index steps back so the element shifted into
				// this slot is not skipped.
				if(queueVector.sqrMagnitude >= 64) {
					_moveQueuedHotspot.RemoveAt(hotspotIndex--);
				}
			}
			
			// remove assigned hotspot queue if not in 8 meter range
			// if 8 meter, player checks cone vision for a short amount of time
			// remove when leaves 8 meter or staring for too long
			List<PlayerController> assignedKeys = new List<PlayerController>(_moveAssignedHotspot.Keys);
			foreach(PlayerController player in assignedKeys) {
				Vector3 assignedVector;
				bool removeHotspot;
				bool inSight;
					
				assignedVector = _moveAssignedHotspot[player].transform.position - _moveLeader.MovePosition;
				removeHotspot = assignedVector.sqrMagnitude >= 64;
				if(!removeHotspot) {
					inSight = player.IsInSight(_moveAssignedHotspot[player].transform.position);
					// Stare time only grows while the hotspot is in sight, so a value above zero
					// means the player already looked and then lost sight; a player who has not
					// yet turned to it is kept.
					if(!inSight && _moveStareHotspot[player] > 0) {
						removeHotspot = true;
					} else if (inSight) {
						// Each logic frame adds 0.03, so a continuous stare ends after 34 frames
						// (34 * 0.03 = 1.02 > 1).
						_moveStareHotspot[player] += ConstMatch.SecondsPerTick;
						removeHotspot = _moveStareHotspot[player] > 1f;
					}
				}
				
				if(removeHotspot) {
					// hotspot no longer valid
					_moveAssignedHotspot.Remove(player);
					_moveStareHotspot.Remove(player);
					_moveNonassignedPlayer.Add(player);
					player.FaceController.FacingHotspot = null;
				}
			}
			
			// register new queued hotspot if in 8 meter range of group leader
			foreach(Hotspot hotspot in MatchController.Instance.Map.HotspotList) {
				if(_moveCheckedHotspot.Contains(hotspot))
					continue;
				
				if((hotspot.transform.position - _moveLeader.MovePosition).sqrMagnitude < 64) {
					float ignoreChance;
					
					// A hotspot is marked as checked before the ignore roll, so each hotspot gets
					// one roll per route and an ignored one is not queued again while still in
					// range.
					_moveCheckedHotspot.Add(hotspot);
					ignoreChance = Group.Team.TacticValue.ChanceIgnoreHotspot;
					// With ChanceIgnoreHotspot 0.3 about 70% of hotspots that come into range are
					// queued; at 1 none are.
					if(UtilRandom.Range(0f, 1f) > ignoreChance) {
						_moveQueuedHotspot.Add(hotspot);
					}
				}
			}
			
			// assign unassigned player to unassigned hotspot by priority list [probablity = compute if more to assign]
			if(_moveQueuedHotspot.Count > 0 && _moveNonassignedPlayer.Count > 0) {
				// Players are walked in the shuffled priority order, and players who already hold a
				// hotspot are skipped.
				for(int index = 0; index < _moveHotspotPriority.Count; ++index) {
					if(_moveQueuedHotspot.Count <= 0 || _moveNonassignedPlayer.Count <= 0)
						break;
					
					PlayerController playerAssign = _moveHotspotPriority[index];
					if(!_moveNonassignedPlayer.Contains(playerAssign))
						continue;
					
					// Queued hotspots are handed out in the order they came into range.
					Hotspot hotspotAssign = _moveQueuedHotspot[0];
					_moveQueuedHotspot.RemoveAt(0);
					// A Range result never exceeds 1, so this branch is always taken and the
					// hotspot already removed from the queue is always assigned.
					if(UtilRandom.Range(0f, 1f) <= 1f) {
						_moveAssignedHotspot.Add(playerAssign, hotspotAssign);
						_moveStareHotspot.Add(playerAssign, 0);
						_moveNonassignedPlayer.Remove(playerAssign);
						playerAssign.FaceController.FacingHotspot = hotspotAssign;
					}
				}
			}
			
			// process split attempt [due after 5 seconds when 2.5 interval is complete]
			_moveTimeCount += ConstMatch.SecondsPerTick;
			// No split is tried in the first 5 seconds of the match; after that one roll per
			// follower happens each time the counter passes the next 2.5 step (2.5, 5.0, 7.5 ...).
			if(MatchController.Instance.TimeCount > 5f && _moveTimeCount > _moveCheckSplit) {
				_moveCheckSplit += 2.5f;
				List<PlayerController> splitList = new List<PlayerController>();
				for(int index = 0; index < _moveFollower.Count; index++) {
					PlayerController player;
					bool groupSplit;
					
					player = _moveFollower[index];
					// A bomb carrier always stays with the group.
					if(player.Model.HaveBomb)
						continue; // skip if has bomb
					
					groupSplit = UtilRandom.Range(0f, 1f) < player.TacticValue.ChanceGroupSplit;
					if(groupSplit) {
						splitList.Add(player);
						// The follower is removed from every hotspot structure so later frames
						// neither track nor assign a player who has left the group.
						_moveFollower.Remove(player);
						_moveAssignedHotspot.Remove(player); // remove from hotspot checking
						_moveStareHotspot.Remove(player); // remove from hotspot checking
						_moveNonassignedPlayer.Remove(player); // remove from hotspot checking
						_moveHotspotPriority.Remove(player); // remove from hotspot checking
						player.FaceController.FacingHotspot = null; // reset face
						// Stepping back keeps the next follower, shifted into this index, from
						// being skipped.
						index--;
					}
				}
				
				// split off if any
				if(splitList.Count > 0) {
					Group.Team.SplitMove(Group, splitList);
					
					// reset target
					TeamMoveSetLast();
				}
			}
		}
		
		// move team to detail and start route
		protected void TeamMoveDetail(Vector3 pos) {
			float modSpeedMin;
			float modSpeedMax;
			float speedMod;
			
			modSpeedMin = Group.Team.TacticValue.ModSpeedMin;
			modSpeedMax = Group.Team.TacticValue.ModSpeedMax;
			speedMod = UtilRandom.Range(modSpeedMin, modSpeedMax);
			TeamMoveDetail(pos, speedMod);
		}
		protected void TeamMoveDetail(Vector3 pos, float speedMod) {
			_moveActive = true;
			_moveTarget = null;
			_moveStep = null;
			_moveDetail = pos;
			
			Group.RearrangeFormation();
			_moveLeader = Group.GetLeader();
			_moveFollower = Group.GetFollowers();
			
			_moveSpeed = speedMod;
			
			TeamInitHotspot();
			TeamMoveSetLast();
			TeamStartRoute();
		}
		
		// move team to target and start route
		protected void TeamMoveRoute(MatchWaypoint target) {
			float modSpeedMin;
			float modSpeedMax;
			float speedMod;
			
			modSpeedMin = Group.Team.TacticValue.ModSpeedMin;
			modSpeedMax = Group.Team.TacticValue.ModSpeedMax;
			speedMod = UtilRandom.Range(modSpeedMin, modSpeedMax);
			TeamMoveRoute(target, speedMod);
		}
		protected void TeamMoveRoute(MatchWaypoint target, float speedMod) {
			_moveActive = true;
			_moveTarget = target;
			_moveStep = null;
			_moveDetail = Vector3.zero;
			
			Group.RearrangeFormation();
			_moveLeader = Group.GetLeader();
			_moveFollower = Group.GetFollowers();
			
			_moveSpeed = speedMod;
			
			TeamInitHotspot();
			TeamMoveSetLast();
			TeamStartRoute();
		}
		
		// move team to target (with important chain link) and start route
		protected void TeamMoveChain(MatchWaypoint target, List<MatchWaypoint> step) {
			_moveActive = true;
			_moveTarget = target;
			_moveStep = step;
			_moveDetail = Vector3.zero;
			
			Group.RearrangeFormation();
			_moveLeader = Group.GetLeader();
			_moveFollower = Group.GetFollowers();
			
			float modSpeedMin;
			float modSpeedMax;
			float speedMod;
			
			modSpeedMin = Group.Team.TacticValue.ModSpeedMin;
			modSpeedMax = Group.Team.TacticValue.ModSpeedMax;
			speedMod = UtilRandom.Range(modSpeedMin, modSpeedMax);
			_moveSpeed = speedMod;
			
			TeamInitHotspot();
			TeamMoveSetLast();
			TeamStartRoute();
		}
		
		// resume previous route task
		protected void TeamResumeRoute() {
			_moveActive = true;
			
			Group.RearrangeFormation();
			_moveLeader = Group.GetLeader();
			_moveFollower = Group.GetFollowers();
			
			TeamMoveSetLast();
			TeamStartRoute();
		}
		
		// team and split off by chance
		protected void TeamSplitCamp() {
			TeamSplitCamp(null);
		}
		protected void TeamSplitCamp(PlayerController excludePlayer) {
			// A player who splits off leaves the group list, so the index steps back to reach the
			// player who moves into this slot.
			for(int index = 0; index < Group.PlayerList.Count; index++) {
				PlayerController player = Group.PlayerList[index];
				if(player == excludePlayer)
					continue;
				
				float splitChance = player.TacticValue.ChanceCampSplit;
				// Using <= means a chance of 1 always splits and a chance of 0 can still split on
				// an exact 0 roll.
				if(UtilRandom.Range(0f, 1f) <= splitChance) {
					// player split off
					Group.Team.SplitSkirmish(player);
					index--;
				}
			}
		}
		
		//===================================
		// internal utility
		//===================================
		// TRANSITIONAL = process team move detail
		private void TeamStartRoute() {
			List<Vector3> vecRoute;
			
			if(_moveStep != null) {
				// approach given target (with important step link)
				vecRoute = UtilMatch.GetAreaRouteChain(_moveLeader.MoveTarget, _moveTarget, _moveStep, Group.Team.Route);
				// The chain steps are cleared after one use, so a later resume routes directly to
				// the target.
				_moveStep = null; // move approach was consumed
			} else if(_moveDetail != Vector3.zero) {
				vecRoute = UtilMatch.GetAreaRouteDetail(_moveLeader.MoveTarget, _moveDetail, Group.Team.Route);
			} else {
				// approach given target
				vecRoute = UtilMatch.GetAreaRoute(_moveLeader.MoveTarget, _moveTarget, Group.Team.Route);
			}
			
			// skip first and last waypoint [first waypoint behind, last waypoint end our detail]
			List<Vector3> vecProcess = new List<Vector3>(vecRoute);
			// The leader's current move target is put at the front so that ShiftCorners treats it
			// as the route's start.
			vecProcess.Insert(0, _moveLeader.MoveTarget);
			UtilMatch.ShiftCorners(ref vecProcess);
			_moveLastCorner = vecProcess.Last();
			
			// set leader and follower move
			_moveLeader.AddTask(new PlayerTaskTeamMove(vecProcess, _moveSpeed));
			
			// (EXPERIMENTAL) position rotation against leader (must in formation length from leader)
			float[] relativeAngle = { 15f, -17f, 19f, -21f };
			PlayerController playerPath = _moveLeader;
			for(int index = 0; index < _moveFollower.Count; index++) {
				PlayerController player = _moveFollower[index];
				// Only four angles exist, so more than four followers would index past the end of
				// the array.
				float targetRotate = relativeAngle[index];
				
				player.AddTask(new PlayerTaskTeamMove(vecProcess, _moveSpeed, playerPath, targetRotate));
				// Each follower trails the member placed just before it, forming a chain behind
				// the leader.
				playerPath = player;
			}
			
			// restart timer and hotspot check
			_moveTimeCount = 0f;
			// The first split check is due once the counter passes 2.5.
			_moveCheckSplit = 2.5f;
			// Hotspot state is reset here again, so after a resume earlier assignments and checked
			// hotspots are cleared too.
			TeamInitHotspot();
		}
		
		// [TRANSITIONAL] for checking if team reach
		private void TeamMoveSetLast() {
			// A group with no followers uses the leader for the completion check.
			if(_moveFollower.Count > 0) {
				_moveLastPlayer = _moveFollower[_moveFollower.Count - 1];
			} else {
				_moveLastPlayer = _moveLeader;
			}
		}
	}
}
