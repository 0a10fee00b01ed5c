/*
 * Builds and runs the home scene. InitData wires the camera events, initializes the containers and
 * rebuilds rooms, furniture and the pathfinding grid from saved user data; HomeStart then
 * snapshots currency and player stats and applies pending external changes. ChangeState switches
 * between play and edit mode by swapping the UpdateController delegate that Update calls every
 * frame. In play mode, gameplay changes add up in DeltaSimulation, and once more than 10 s have
 * passed SendRequestData queues a copy, zeroes the delta, applies the oldest queued delta to user
 * data and retakes the Simulation backup. Simulation and DeltaSimulation are both keyed by player
 * ID and gain or lose entries together.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
	public class PellanoController : MonoBehaviour
	{
		// Class
		public PellanoModel Model;
		public RoomContainer RoomContainer;
		public HomeScreen VisualUI;
		public ShopController ShopController;
		public FurnishController FurnishController;
		public FurnitureContainer FurContainer;
		public MemberController Member;
        public EnumPellano PellanoState;
		public CollectionFurnitures SystemFurniture;
		public PellanoCamera GHCamera;
		public Transform OutsideAreaRoot;
		public AstarPath Astar;

		public GameObject TutorialObject;

		/// <summary>
		/// Absolute values taken from user data by CreateBackUpSimulation: GCash, BCoins, Synergy,
		/// and Stamina and Exp per player in the pellano. AddStaminaPlayer changes it directly.
		/// </summary>
		public PellanoRequestHandler.PellanoSimulationActionData Simulation;
		/// <summary>
		/// FIFO of delta copies filled by SendRequestData and GetDelta. Each ApplyBackupToRealData
		/// call consumes the oldest entry.
		/// </summary>
		public Queue<PellanoRequestHandler.PellanoSimulationActionData> RequestQueue = new Queue<PellanoRequestHandler.PellanoSimulationActionData>();
		/// <summary>
		/// Changes made since the last send. ResetDeltaSimulation zeroes its values but keeps the
		/// player keys.
		/// </summary>
		public PellanoRequestHandler.PellanoSimulationActionData DeltaSimulation { get; private set; }

		private delegate void UpdateControllerAction ();
		/// <summary>
		/// Holds PlayModeUpdate, EditModeUpdate or null. Null stops the timer and all per-frame
		/// mode work.
		/// </summary>
		private UpdateControllerAction UpdateController;

		// Fields
		private float _timer;
		private const float _sendRequestSimulationDataTime = 10f;
		/// <summary>
		/// While true, SendRequestData queues nothing and PlayModeUpdate stops the send timer until
		/// the level-up request goes out.
		/// </summary>
		private bool _isPlayerLevelUp = false;
		
		// Properties
		public int AddedGCash { get; set; }

		public int AddedBCoins { get; set; }

		public int AddedGems { get; set; }

		/// <summary>
		/// Furnish item IDs collected while editing; SaveShopFurniturePersistent stores them and
		/// then starts a new empty set.
		/// </summary>
		public HashSet<string> RevealedFurnishItem { get; set; }

		// Functions
		private void Awake()
		{
			RevealedFurnishItem = new HashSet<string>();
		}

		private void Update ()
		{
			if (UpdateController != null) {
				UpdateController ();
			}
		}

		public void Pause ()
		{
			Member.StopPlayers();
			// Play updates resume only through Resume, one second later and only if the state is
			// still PlayMode.
			UpdateController = null;
		}

		public void Resume ()
		{
			DelayPlayMode();
			Member.ResumePlayers ();
		}

		public void InitData ()
		{
			// Plain assignment replaces any earlier listener. Containers are initialized before
			// InitializeModel spawns into them, and camera input stays off until the scene is
			// built.
			GHCamera.OnZoomSet = this.ChangeCameraZoom;
			GHCamera.OnAngleIdxChanged = this.ChangeWallVisibility; 
			ShopController.Initialize ();
			if (RoomContainer != null) {
				RoomContainer.Initialize ();
			}
			FurContainer.Initialize ();
			InitializeModel ();
			Member.Initialize ();
			GHCamera.IsZoomAndRotatable = true;
		}

		public void HomeStart ()
		{
			// Backup and delta both list the players present at this moment; CheckExternalChange
			// runs after them.
			CreateBackUpSimulation ();  // create backup simulation
			InitializeDeltaSimulation ();
			CheckExternalChange ();
		}

		public void CreateBackUpSimulation ()
		{
			// A new object on each call, so players that have left the pellano drop out of the
			// backup.
			Simulation = new PellanoRequestHandler.PellanoSimulationActionData ();

			Simulation.Chara.GCash = SelfUserData.GetInstance().UserCharData.GCash;
			Simulation.Chara.BCoins = SelfUserData.GetInstance().UserCharData.BCoins;
			Simulation.Chara.Synergy = SelfUserData.GetInstance().UserCharData.Synergy;
			
			foreach(GHPlayerController playerController in Member.PlayersInPellano)
			{
				string playerID = playerController.Model.PlayerID;

				Simulation.Player[playerID] = new PellanoRequestHandler.PellanoPlayerActionData();
				Simulation.Player[playerID].Stamina = playerController.Model.Stamina;
				Simulation.Player[playerID].Exp = playerController.Model.Exp;
			}
		}

		private void InitializeDeltaSimulation()
		{
			// Every present player gets a zeroed entry, so Stamina and Exp changes for them find a
			// key.
			DeltaSimulation = new PellanoRequestHandler.PellanoSimulationActionData ();
			foreach(GHPlayerController playerController in Member.PlayersInPellano)
			{
				DeltaSimulation.Player[playerController.Model.PlayerID] = new PellanoRequestHandler.PellanoPlayerActionData();
			}
		}

		private void CheckExternalChange()
		{
			HomeAdditionalInfo info = HomeAdditionalInfo.GetInstance();
			var dismissedPlayerList = info.PlayerDismissList;
			var gachaedPlayerList = info.PlayerGachaList;
			// Contains here is a substring test: a costume entry is dropped when any dismissed ID
			// occurs inside it. The query is lazy, but it runs before the lists are replaced
			// below.
			var costumeChangedPlayerList = info.PlayerCostumeUpdateList.Where(x=>!dismissedPlayerList.Exists(y=>x.Contains(y)));

			if (dismissedPlayerList.Count > 0)
			{
				foreach(string tempID in dismissedPlayerList)
				{
					// Only players still in PlayerList with a model are removed.
					bool isThere = Member.PlayerList.Exists(delegate (GHPlayerController obj) {
                        return obj.Model != null && obj.Model.PlayerID.Equals(tempID);
                    });
					if (isThere) {
						Member.AdjustDeletedPlayer (tempID);
					}
				}
			}

			if(info.IsLineUpChange)
			{
				Member.AdjustLineupPlayer();
			}

			if (gachaedPlayerList.Count > 0) {
				// A single SpawnMorePlayer call, however many gacha entries there are, and only
				// while below the member limit.
				if (!Member.IsMaxMemberInPellano ()) {
					Member.SpawnMorePlayer ();
				}
			}

			if(costumeChangedPlayerList.Count()>0){
				foreach( var playerId in costumeChangedPlayerList)
				{
					var player = Member.GetPlayerController(playerId);
					if(player != null){
						Debug.Log(string.Format("[COSTUME-UPDATE] {0}",player.Model.Name));
						player.FigureContainer.InitCustomFigure(player.Model);
					}
				}
			}

			// Replacing the lists means each external change is handled only once.
			info.PlayerDismissList = new List<string>();
			info.PlayerGachaList = new List<string>();
			info.PlayerCostumeUpdateList = new HashSet<string>();

			info.IsLineUpChange = false;
		}

		/// <summary>
		/// Adds onto the running totals. Unknown reward types are ignored, and the match is
		/// case-sensitive.
		/// </summary>
		public void SetRewardData (List<BaseReward> rewardList)
		{
			foreach (var reward in rewardList) {
				if (reward.RewardType.Equals ("GCash")) {
					AddedGCash += reward.Value;
				} else if (reward.RewardType.Equals ("Gems")) {
					AddedBCoins += reward.Value;
				} else if (reward.RewardType.Equals ("Fans")) {
					AddedGems += reward.Value;
				}
			}
		}

		/// <summary>
		/// Overwrites the totals instead of adding to them.
		/// </summary>
		public void SetRewardData (int addedCash, int addedBCoins, int addedGems)
		{
			AddedGCash = addedCash;
			AddedBCoins = addedBCoins;
			AddedGems = addedGems;
		}
		
		public void ResetRewardData ()
		{
			AddedGCash = 0;
			AddedBCoins = 0;
			AddedGems = 0;
		}

		private void InitializeModel ()
		{
			// Sets Model level and remaining point before the scene is built.
			AdjustPoint ();

			Model.FurnitureModelPlaced = new List <FurnitureModel> ();
			NewUserPellano userPellanoData = SelfUserData.GetInstance ().UserPellano;
			ConfPellano confPellano = BaseInstanceSystem<SystemStatic>.GetInstance ().Pellano;
			// ExpansionLevel starts at 1, so level 1 reads ExpansionData[0].
			var expData = confPellano.ExpansionData [userPellanoData.ExpansionLevel-1];

			// Outside Area
			Model.CurrentOutsideArea = UtilGeneral.InstantiateObject<PellanoOutAreaModel> (
				Model.OutsideAreaPrefabs [expData.OutAreaIdx], OutsideAreaRoot);
			// Base Room
			RoomContainer.SpawnBaseRoom (expData.BaseTileSize, expData.BaseDoor);
			RoomContainer.transform.localPosition = expData.RootPosition;
			// Bounds are recomputed only after the root has moved to its new position.
			RoomContainer.CalculateMinMaxPosition ();

			// Wall Paper
			if (string.IsNullOrEmpty (userPellanoData.BaseRoomWallID)) {
				// Defaults are written back into user data, so later reads such as ExpandPellano
				// get the same IDs.
				userPellanoData.BaseRoomWallID = "OBW0001";
			}
			if (string.IsNullOrEmpty (userPellanoData.BaseRoomFloorID)) {
				userPellanoData.BaseRoomFloorID = "OBL0001";
			}
			RoomContainer.ChangeBaseRoomWall (userPellanoData.BaseRoomWallID);
			RoomContainer.ChangeBaseRoomFloor (userPellanoData.BaseRoomFloorID);

			// Rooms
			var roomDictionary = userPellanoData.RoomList;
			foreach (KeyValuePair<string, UserPellaNoRoomData> kvp in roomDictionary) {
				UserPellaNoRoomData newRoomData = kvp.Value;
				string newOwnedID = kvp.Key;

				var roomModel = RoomContainer.SpawnRoom (newRoomData, false);
				roomModel.OwnedID = newOwnedID;
				roomModel.ChangeFloorTile (roomModel.Data.FloorID);
				roomModel.ChangeWallpaper (roomModel.Data.WallID);
				roomModel.ChangeOutsideWallpaper (RoomContainer.BaseRoomWallMaterial);
				RoomContainer.AddRoomToBase (roomModel, true);
			}
			RoomContainer.SetActiveTiles (true);
			RoomContainer.FinalizeRooms ();
			
			// Walls are hidden for the current camera sector only after all rooms are finalized,
			// and the grid is rescanned before any furniture is spawned.
			ChangeWallVisibility(GHCamera.CameraAngleIdx);

			Astar.Scan (null);

			// Instanciate Furniture
			Dictionary <string, UserFurnitureData> furDictionary = userPellanoData.FurnitureList;
			List <FurnitureModel> attachFurList = new List <FurnitureModel> ();
			List<FurnitureAttachment> attachIDList = new List<FurnitureAttachment>();
			
			foreach (var furnitureData in furDictionary) {
				UserFurnitureData newFurData = furnitureData.Value;
				string newFurID = furnitureData.Key;
				
				// Items saved as not placed get no scene object.
				if (!newFurData.IsPlaced) {
					continue;
				}

				var newFurModel = FurContainer.SpawnNewFurniture (newFurData.FurnitureID).Model;

				newFurModel.gameObject.name = newFurID;
				newFurModel.OwnedID = newFurID;
				// The saved 2D position maps X to x and Y to z, at floor height.
				newFurModel.PositionValue = new Vector3 (newFurData.Position.X, 0.0f, newFurData.Position.Y);
				newFurModel.RotationValue = newFurData.RotationIdx;
				newFurModel.ColorValue = newFurData.ColorIdx;

				newFurModel.Controller.ChangeMaterialColor (newFurModel.ColorValue);
				newFurModel.gameObject.SetActive (true);
				Model.FurnitureModelPlaced.Add (newFurModel);

				// Attachments are resolved in a second pass, because the parent item may not have
				// been spawned yet in this loop.
				if (!string.IsNullOrEmpty (newFurData.AttachedTo.FurnitureGID)) {
					attachFurList.Add (newFurModel);
					attachIDList.Add (new FurnitureAttachment(newFurData.AttachedTo.FurnitureGID,newFurData.AttachedTo.PosIdx));
				}
			}

			for (int i = 0; i < attachFurList.Count; i++) {
				// Both lists share indexes. Find yields null when no placed item has that owned
				// ID.
				FurnitureModel furthingInstance = Model.FurnitureModelPlaced.Find (m => m.OwnedID == attachIDList[i].FurnitureGID);
				attachFurList [i].Controller.AttachSelfTo (furthingInstance, attachIDList[i].PosIdx);
			}

			Model.MaxPlayerInPellano = ConstPellano.DefaultPlayerInPellano [userPellanoData.ExpansionLevel - 1];
			Model.MaxOwnedPlayer = SelfUserData.GetInstance ().UserCharData.Team.MaxMembers;
			Model.RoomUnlockedID = new List<string>();
		}

		public void AdjustPoint ()
		{
			SelfUserCharData selfUserCharData = SelfUserData.GetInstance ().UserCharData;
			NewUserPellano userPellanoData = SelfUserData.GetInstance ().UserPellano;
			int totalPoint = userPellanoData.GetGHPoints ();
			
			// Calculate current level & remaining point based on total point
			selfUserCharData.SetGHPoints (totalPoint);
			
			// SetGHPoints derives level and remaining point from the total, and those values are
			// copied here.
			Model.CurrentLevel = selfUserCharData.PellaNo.Level;
			Model.CurrentRemainingPoint = selfUserCharData.PellaNo.CurrentPoint;
		}

		public void ExpandPellano ()
		{
			int oldExpansionLevel = SelfUserData.GetInstance ().UserPellano.ExpansionLevel;
			NewUserPellano userPellanoData = SelfUserData.GetInstance ().UserPellano;
			ConfPellano confPellano = BaseInstanceSystem<SystemStatic>.GetInstance ().Pellano;
			var expDataBefore = confPellano.ExpansionData [oldExpansionLevel-1];
			// Reads the entry for the next level. For example, at level 2 'before' is [1],
			// 'current' is [2] and the level becomes 3, so a next entry must exist.
			var expDataCurrent = confPellano.ExpansionData [oldExpansionLevel];
			oldExpansionLevel++; //From index to value
			SelfUserData.GetInstance ().UserPellano.ExpansionLevel = oldExpansionLevel;
			
			if (expDataBefore.OutAreaIdx != expDataCurrent.OutAreaIdx) {
				// Outside Area
				Object.DestroyImmediate (Model.CurrentOutsideArea.gameObject);
				Model.CurrentOutsideArea = UtilGeneral.InstantiateObject<PellanoOutAreaModel> (
					Model.OutsideAreaPrefabs [expDataCurrent.OutAreaIdx], OutsideAreaRoot);
			}
			
			// Base Room
			RoomContainer.ExpandBaseRoom (expDataCurrent.BaseTileSize, expDataCurrent.BaseDoor);
			RoomContainer.transform.localPosition = expDataCurrent.RootPosition;
			RoomContainer.CalculateMinMaxPosition ();
			
			RoomContainer.ChangeBaseRoomWall (userPellanoData.BaseRoomWallID);
			RoomContainer.ChangeBaseRoomFloor (userPellanoData.BaseRoomFloorID);
			
			FurnitureController[] fcList = FurContainer.GetComponentsInChildren <FurnitureController> ();
			foreach (var fc in fcList) {
				// Items that became invalid after the expansion are shifted by their rotation: 0
				// moves z+6, 1 moves x+3, 3 moves x-3, and 2 stays put. The new position is saved
				// to user data.
				if (!fc.IsPlacementValid) {
					
					Vector3 pos = fc.Model.PositionValue;
					if (fc.Model.RotationValue == 0) {
						pos.z += 6f;
					} else if (fc.Model.RotationValue == 1){
						pos.x += 3f;
					} else if (fc.Model.RotationValue == 3){
						pos.x -= 3f;
					}
					
					fc.Model.PositionValue = pos;
					SelfUserData.GetInstance().UserPellano.SetDataFromView(fc.Model.OwnedID, fc.Model);
				}
			}

			RoomContainer.SetActiveTiles (true);
			ChangeWallVisibility(GHCamera.CameraAngleIdx);

			// The grid is rescanned after the rooms and furniture have moved.
			Astar.Scan (null);
		}

		public void ResetTimer ()
		{
			_timer = 0.0f;
		}

		private void TimerSimulationData ()
		{
			// Strict > against a timer that is read before adding deltaTime, so the send happens
			// on the first frame after more than 10 s.
			if (_timer > _sendRequestSimulationDataTime) {
				SendRequestData ();
				ResetTimer ();
			}
			_timer += Time.deltaTime;
		}

		/// <summary>
		/// OnZoomSet calls this with the camera's field of view.
		/// </summary>
		public void ChangeCameraZoom (float cameraOrthographicSize)
		{
			UtilPellano.SetScaleContainer (VisualUI.PlayerFocus.ScaleContainer, cameraOrthographicSize);
			foreach (var player in Member.PlayersInPellano) {
				UtilPellano.SetScaleContainer (player.Info.ScaleContainer, cameraOrthographicSize);
			}
		}

		public void ChangeWallVisibility (int angleIdx)
		{
			RoomContainer.ChangeWallVisibility(angleIdx);
		}

		public void SendRequestData ()
		{
			// IsThereModitication is asked of the backup. Order: copy and queue the delta, zero
			// it, apply the oldest queued entry (the new one if the queue was empty), then rebuild
			// the backup from the updated user data. The timer resets in every case.
			if (!_isPlayerLevelUp && Simulation.IsThereModitication()) {
				PellanoRequestHandler.PellanoSimulationActionData simulation = new PellanoRequestHandler.PellanoSimulationActionData(DeltaSimulation);
				RequestQueue.Enqueue(simulation);

				ResetDeltaSimulation();
				ApplyBackupToRealData();
				CreateBackUpSimulation ();

				PellanoRequestHandler.AddBackLoading(simulation);

			}
			ResetTimer();
		}

		public PellanoRequestHandler.PellanoSimulationActionData GetDelta()
		{
			// Queues and zeroes without applying anything, so the entry waits for a later
			// ApplyBackupToRealData and is applied before any delta queued after it.
			PellanoRequestHandler.PellanoSimulationActionData simulation = new PellanoRequestHandler.PellanoSimulationActionData(DeltaSimulation);
			RequestQueue.Enqueue (simulation);
			ResetDeltaSimulation ();

			return simulation;
		}

		private void OnSimulationRequestComplete (string retType, JObject retData, string error)
		{
			Debug.Log (string.Format ("Pellano simulation request complete.\n" +
			                           "RetType: {0}\nRetData: {1}\nError: {2}", retType, retData, error));
			ApplyBackupToRealData ();
			CreateBackUpSimulation ();	// create new backup of our data
		}

		public void ApplyBackupToRealData ()
		{
			// Dequeue throws on an empty queue, so a matching entry must already be queued.
			PellanoRequestHandler.PellanoSimulationActionData sim = RequestQueue.Dequeue();

			// Applies the delta through the Modify calls; Exp is added as pending exp.
			SelfUserData.GetInstance().UserCharData.ModifyGCash(sim.Chara.GCash);
			SelfUserData.GetInstance().UserCharData.ModifyBCoins(sim.Chara.BCoins);
			SelfUserData.GetInstance().UserCharData.ModifySynergy(sim.Chara.Synergy);
			foreach(SelfUserPlayerData playerData in SelfUserData.GetInstance().UserPlayerList)
			{
				// Check whether player is in sim or not (because person can dismiss player)
				if (sim.Player.ContainsKey(playerData.PlayerID))
				{
					var targetPlayerActionData = sim.Player[playerData.PlayerID];
					playerData.ModifyStamina(targetPlayerActionData.Stamina);

					playerData.AddPendingExp(targetPlayerActionData.Exp);
				}
			}
		}

		public void AddSimulationPlayer (SelfUserPlayerData playerData)
		{
			PellanoRequestHandler.PellanoPlayerActionData playerAction = new PellanoRequestHandler.PellanoPlayerActionData ();
			playerAction.Stamina = playerData.Stamina;
			playerAction.Exp = playerData.Exp;
			// The indexer replaces any existing entry, and the delta starts at zero.
			Simulation.Player [playerData.PlayerID] = playerAction;
			DeltaSimulation.Player [playerData.PlayerID] = new PellanoRequestHandler.PellanoPlayerActionData ();
		}

		public void RemoveSimulationPlayer (SelfUserPlayerData playerData)
		{
			// Remove on a missing ID simply returns false.
			Simulation.Player.Remove (playerData.PlayerID);
			DeltaSimulation.Player.Remove (playerData.PlayerID);
		}

		public void CreateNewPlayerInPellano (SelfUserPlayerData playerData)
		{
			string playerID = playerData.PlayerID;
			
			Simulation.Player[playerID] = new PellanoRequestHandler.PellanoPlayerActionData();
			Simulation.Player[playerID].Stamina = playerData.Stamina;
			Simulation.Player[playerID].Exp = playerData.Exp;
			DeltaSimulation.Player[playerID] = new PellanoRequestHandler.PellanoPlayerActionData ();
		}
		
		/// <summary>
		/// Player keys stay, so later Stamina and Exp changes still find their entry.
		/// </summary>
		public void ResetDeltaSimulation ()
		{
			DeltaSimulation.Chara.GCash = 0;
			DeltaSimulation.Chara.BCoins = 0;
			DeltaSimulation.Chara.Synergy = 0;

			foreach (var kvt in DeltaSimulation.Player)
			{
				DeltaSimulation.Player[kvt.Key].Stamina = 0;
				DeltaSimulation.Player[kvt.Key].Exp = 0;
			}
		}
		
		public void ModifyDeltaSimulation (string key, int value, string playerID = "")
		{
			switch (key) {
			case "Cash":
				DeltaSimulation.Chara.GCash += value;
				break;
			case "Coin":
				DeltaSimulation.Chara.BCoins += value;
				break;
			case "Synergy":
				DeltaSimulation.Chara.Synergy += value;
				break;
			case "Stamina":
				// The player must already have a delta entry, or the indexer throws. Entries come
				// from InitializeDeltaSimulation, AddSimulationPlayer and
				// CreateNewPlayerInPellano.
				DeltaSimulation.Player [playerID].Stamina += value;
				break;
			case "Exp":
				DeltaSimulation.Player [playerID].Exp += value;
				break;
			default:
				Debug.LogError ("Cannot found player need.(" + key + ")");
				break;
			}
		}
		
		public void AddStaminaPlayer (string playerID, int added)
		{
			// Changes the backup, not the delta. The notifier needs a live controller, and the
			// focus panel updates only for the focused player.
			if (Simulation.Player.ContainsKey (playerID)) {
				GHPlayerController player = Member.GetPlayerController (playerID);
				Simulation.Player [playerID].ModifyStamina (added);
				if (player != null) {
					player.Info.DisplayNotifier (0, added);
				}
				if (VisualUI.PlayerFocus.CurrentPlayerID.Equals (playerID)) {
					VisualUI.PlayerFocus.UpdateStamina (Simulation.Player[playerID].Stamina);
				}
				MainLoader.PlaySFX (UtilSound.GetInstance ().GetAudio (UtilSound.SFXType.UseItemInPellano));
			}
		}

		public void ChangeToEditMode()
		{
			ChangeState(EnumPellano.EditMode);
		}

		public void ChangeToPlayMode()
		{
			ChangeState(EnumPellano.PlayMode);
		}

		private void CheckValidWayPoints ()
		{
			ResetValidWayPoints (); // clear. previously got the bug non empty list, empty the list.
			foreach (var furnitureLogic in Model.FurnitureModelPlaced) {
				int pathPossibleCount = 0; // how many way point can player walk to from the door
				foreach (var waypoint in furnitureLogic.WayPoints) {
					// A waypoint counts when its entrance can be reached from the pellano
					// entrance.
					if (UtilPellano.IsPathPossible (Model.Entrance.position, waypoint.Entrance.position)) {
						++pathPossibleCount;
					}
				}

				if (pathPossibleCount > 0) {
					// Needs at least five resource values; slots 0 to 4 are read as stamina,
					// synergy, GCash, gems and fans. One item can join several lists, and it
					// counts as sterile only when no value is above zero.
					bool hasStamina = furnitureLogic.Data.Resources [0] > 0;
					bool hasSynergy = furnitureLogic.Data.Resources [1] > 0;
					bool hasGCash = furnitureLogic.Data.Resources [2] > 0;
					bool hasGems = furnitureLogic.Data.Resources [3] > 0;
					bool hasFans = furnitureLogic.Data.Resources [4] > 0;

					if (hasStamina) {
						Model.FurnitureValidStamina.Add (furnitureLogic);
					}
					if (hasSynergy) {
						Model.FurnitureValidSynergy.Add (furnitureLogic);
					}
					if (hasGCash || hasGems || hasFans) {
						Model.FurnitureValidOthers.Add (furnitureLogic);
					}
					if (!hasStamina && !hasSynergy && !hasGCash && !hasGems && !hasFans) {
						Model.FurnitureSteril.Add (furnitureLogic);
					}

					// More than one reachable waypoint marks the item for use by several players
					// together.
					if (pathPossibleCount > 1) {
						Model.FurnitureTogether.Add (furnitureLogic);
					}
				}
			}
		}

		private void SetActivePlayerInfo(bool isActive)
		{
			foreach (var player in Member.PlayersInPellano)
			{
				// Inactive players are skipped, so their info objects keep their current state.
				if (player.gameObject.activeInHierarchy)
				{
					player.Info.gameObject.SetActive(isActive);
				}
			}
		}

		private void ResetValidWayPoints ()
		{
			Model.FurnitureValidStamina.Clear();
			Model.FurnitureValidSynergy.Clear();
			Model.FurnitureValidOthers.Clear();
			Model.FurnitureSteril.Clear();
			Model.FurnitureTogether.Clear();
		}

		public void ChangeState (EnumPellano newState)
		{
			// Exit and enter run even when the new state equals the old one. Music is picked from
			// the target state before the exit step.
			SoundTransition (PellanoState, newState);
			
			OnExitState (PellanoState);
			PellanoState = newState;
			OnEnterState (PellanoState);
		}

		public void DelayPlayMode ()
		{
			// The state is checked when the delay ends, so switching to edit mode within that
			// second keeps EditModeUpdate. Until then UpdateController keeps its previous value.
			UtilGeneral.RunWithSecondDelay (1.0f, () => {
				if (PellanoState == EnumPellano.PlayMode) {
					UpdateController = PlayModeUpdate;
				}
			});
		}
		
		private void SoundTransition (EnumPellano stateBefore, EnumPellano stateAfter)
		{
			AudioClip pellanoBgm = null;
			if (stateAfter == EnumPellano.PlayMode) {
				pellanoBgm = UtilSound.GetInstance ().GetBGM (UtilSound.BGMType.Pellano);
			} else if (stateAfter == EnumPellano.EditMode) {
				pellanoBgm = UtilSound.GetInstance ().GetBGM (UtilSound.BGMType.GHEditMode);
			}
			
			// Null and any state other than play or edit leave the current music playing.
			if (pellanoBgm != null) {
				MainLoader.PlayBGM (pellanoBgm);
			}
		}

		private void OnEnterState (EnumPellano state)
		{
			switch (state)
			{
				case EnumPellano.Null:
					break;
				case EnumPellano.PlayMode:
					DelayPlayMode ();
					CheckValidWayPoints ();

					// Entering play mode always leaves show-all-walls, which restores the kept
					// sector.
					if (GHCamera.CameraAngleIdx == -1) {
						GHCamera.ToggleCameraAngle (false);
					}

					FurContainer.SetActiveCollider (false);
					RoomContainer.SetActiveColliders (false);
					
					Member.ResumePlayers ();
					VisualUI.CheckButtonUnlock ();
					break;
				case EnumPellano.EditMode:
					// Pending changes are sent before editing starts, subject to SendRequestData's
					// own checks.
					SendRequestData();
					VisualUI.EnterEditMode();
					Member.StopPlayers ();
					SetActivePlayerInfo(false);
					FurContainer.SetActiveCollider (false);
					RoomContainer.SetActiveColliders (false);
					
					// Edit updates start at once, unlike the one-second delay before play updates.
					UpdateController = EditModeUpdate;
					break;
			}
		}

		private void OnExitState (EnumPellano state)
		{
			switch (state)
			{
				case EnumPellano.Null:
					break;
				case EnumPellano.PlayMode:
					break;
				case EnumPellano.EditMode:
					SaveShopFurniturePersistent ();
					VisualUI.ExitEditMode ();
					SetActivePlayerInfo(true);
					break;
			}
		}

		public void SaveShopFurniturePersistent ()
		{
			var revealedItem = SystemPersistence.GetInstance ().User.RevealedItem;
			var freshItem = SystemPersistence.GetInstance ().User.FreshItem;
			revealedItem.AddNewSet ("ShopRevealedFurniture", RevealedFurnishItem);
			// Revealed IDs are stored and removed from the fresh set before the set is replaced;
			// both stores are then saved.
			freshItem.Furnish.ExceptWith(RevealedFurnishItem);
			RevealedFurnishItem = new HashSet<string>();
			revealedItem.SaveData ();
			freshItem.SaveData ();
		}

		private void PlayModeUpdate ()
		{
			// While a level-up is pending, the send timer does not advance; the request waits
			// until BlockingManager stops blocking.
			if (_isPlayerLevelUp)
			{
				if( !this.VisualUI.BlockingManager.IsBlocking )
				{
					_isPlayerLevelUp = false;
					Debug.Log ("Send Player Levelup.");
					this.VisualUI.BlockingManager.SendPlayerLevelUpRequest();
				}
			}
			else
			{
				TimerSimulationData();
			}
			VisualUI.UpdatePlayMode ();
			Member.MemberUpdate ();
		}
		
		private void EditModeUpdate ()
		{
			VisualUI.UpdateEditMode ();
		}

		public void PlayerLevelUp ()
		{
			_isPlayerLevelUp = true;
		}

		public void AdjustGHUI ()
		{
			// Points are recomputed before the UI reads them.
			AdjustPoint ();
			VisualUI.AdjustPellanoUI ();
			VisualUI.AdjustTeamData();
		}
	}
}
