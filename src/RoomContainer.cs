/*
 * Keeps a square grid of base tiles in which 1 marks a free cell and 0 a cell taken by a user
 * room, and builds the base room, the clickable tile objects and the user rooms under two scene
 * roots. Doors of all rooms are kept in one list in absolute grid coordinates, with the base
 * room's door always at index 0. Selecting a room snapshots its position, tiles and doors, and can
 * lift it off the grid. Each later move, rotate, resize or door change calls
 * OnSelectedRoomUpdated, which checks the room against the grid, the doors and a path from the
 * entrance, then places the edit anchors and flags clashing furniture. A separate paint mode
 * records each repainted room with its old paint id so single changes can be undone. Initialize
 * must run before anything that uses the room or paint lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
    public class RoomContainer : MonoBehaviour
    {
        /// <summary>
        /// One message per RoomPlacementErrors value, listed in the same order as the enum.
        /// </summary>
        public static readonly string[] RoomPlacementErrorMessages = new string[]
        {
            "Invalid positioning",
            "Covered other room's door",
            "Invalid door positioning",
            "Path to room is unreachable"
        };

        public enum RoomPlacementErrors
        {
            InvalidPosition,
            CoveredDoor,
            InvalidDoor,
            InvalidPath
        }

        /// <summary>
        /// Gives access to the camera, entrance, shop and furniture containers that selection and
        /// validation call into.
        /// </summary>
        public PellanoController GHController;
        [SerializeField] private GameObject _tilePrefab;
        public GameObject RoomTilePrefab;
        [SerializeField] private Transform _tilesRoot;
        [SerializeField] private Transform _roomsRoot;
        /// <summary>
        /// Instance of _redMaterialRef made in Initialize, used to tint the tiles of an invalid
        /// room placement.
        /// </summary>
        private Material _redMatInstance;
        [SerializeField] private Material _redMaterialRef;
        private RoomModel _baseRoom;
        public Material BaseRoomWallMaterial;
        public Material BaseRoomFloorMaterial;
        /// <summary>
        /// Rooms placed by the user; the base room is kept apart in _baseRoom and is never in this
        /// list.
        /// </summary>
        private List<RoomModel> _userRooms;

        /// <summary>
        /// Every door as an absolute grid position plus side, stored from both sides of its wall
        /// (see AddDoor); index 0 is the base room's door.
        /// </summary>
        private List<WallTile> _doors = new List<WallTile>();
        /// <summary>
        /// Base grid indexed [x, y]; 1 means free and 0 means covered by a user room.
        /// </summary>
        private int[,] _baseTiles;
        /// <summary>
        /// Returns -1 for any cell outside the grid, so callers can probe neighbours without
        /// checking bounds first.
        /// </summary>
        public int GetBaseTile(int x, int y)
        {
            if (x >= 0 && x < _baseTiles.GetLength(0) && y >= 0 && y < _baseTiles.GetLength(1))
            {
                return _baseTiles[x, y];
            }

            return -1;
        }
        public int BaseTileWidth { get { return _baseTiles.GetLength(0); } }
        public int BaseTileHeight { get { return _baseTiles.GetLength(1); } }
        public Vector3 MinPellanoPosition { get; private set; }
        public Vector3 MaxPellanoPosition { get; private set; }
        public RoomPlacementErrors SelectedPlacementError { get; private set; }
        public int SelectedDoorIdx { get; private set; }
        [HideInInspector]
        public RoomModel RoomSelected;
        public TilePositionData OriginalSelectedPosition { get; private set; }
        /// <summary>
        /// Room size taken at selection time; the Shrink methods never go below it.
        /// </summary>
        private int _minRoomWidth;
        private int _minRoomHeight;
        /// <summary>
        /// Snapshot of the tiles array taken at selection time, used for undo and for the scaled
        /// check.
        /// </summary>
        private int[,] _originalSelectedTiles;
        /// <summary>
        /// Copy of the selected room's doors made at selection time, restored by
        /// RevertSelectedRoom.
        /// </summary>
        private WallTile[] _originalSelectedDoors;
        /// <summary>
        /// True while the selected room differs from its snapshot: moved, resized, or turned one to
        /// three quarter turns.
        /// </summary>
        public bool IsSelectedChanged
        {
            get
            {
                return _isSelectedMoved || _isSelectedScaled || _selectedRotateCount > 0;
            }
        }
        private Material _originalSelectedPaint;
        /// <summary>
        /// Result of TestTilesOnBase for the selected room; any 0 in it is a clash or an
        /// out-of-grid cell.
        /// </summary>
        private int[,] _roomSelectedTileStats;
        private bool _isSelectedMoved;
        private int _selectedRotateCount;
        private bool _isSelectedScaled;

        /// <summary>
        /// Four anchors for the top, right, bottom and left sides of the selected room, in that
        /// order, placed by OnSelectedRoomUpdated.
        /// </summary>
        [SerializeField]
        private Transform[] _roomSelectedAnchors;

        [HideInInspector]
        public GameFurnitureData PaintSelected;
        public List<RoomModel> ChangedRooms { get; private set; }
        /// <summary>
        /// Same length and order as ChangedRooms: entry i is the paint id room i had before its
        /// first change in this paint session.
        /// </summary>
        private List<string> _changedRoomOriginalPaintIds;
        /// <summary>
        /// Paint materials by furniture id, each loaded and copied once.
        /// </summary>
        private Dictionary<string, Material> _paintMatPool = new Dictionary<string, Material>();
        /// <summary>
        /// SpawnBaseRoom puts the base room first under _roomsRoot, so subtracting one leaves the
        /// user rooms.
        /// </summary>
        public int RoomCount
        {
            get
            {
                return _roomsRoot.childCount - 1;
            }
        }

        public void Initialize()
        {
            // Works on a copy so tinting never alters the shared material asset.
            _redMatInstance = Object.Instantiate(_redMaterialRef);
            _userRooms = new List<RoomModel>();
            ChangedRooms = new List<RoomModel>();
            _changedRoomOriginalPaintIds = new List<string>();
        }

        /// <summary>
        /// Rebuilds the base grid, the tile objects and the base room for a tileSize by tileSize
        /// grid. Every cell is reset to free, so callers that keep user rooms must restore the
        /// occupancy afterwards, as ExpandBaseRoom does.
        /// </summary>
        public void SpawnBaseRoom(int tileSize, WallTile door)
        {
            _baseTiles = new int[tileSize, tileSize];
            // The grid is square, so width and height are the same here.
            for (int j = 0; j < BaseTileWidth; j++)
            {
                for (int i = 0; i < BaseTileHeight; i++)
                {
                    _baseTiles[i, j] = 1;
                }
            }

            // Destroys from the last child down so removing children does not shift the ones still
            // to visit.
            if (_tilesRoot.childCount > 0)
            {
                for (int i = _tilesRoot.childCount - 1; i >= 0; i--)
                {
                    DestroyImmediate(_tilesRoot.GetChild(i).gameObject);
                }
            }

            // One row object per y, stepped 3 units along -z; tiles in a row step 3 units along
            // +x, matching TileToRealPosition.
            for (int j = 0; j < BaseTileHeight; j++)
            {
                GameObject row = new GameObject(j.ToString());
                row.transform.SetParent(_tilesRoot);
                row.transform.localPosition = new Vector3(0f, 0f, j * -3);
                row.layer = _tilesRoot.gameObject.layer;

                for (int i = 0; i < BaseTileWidth; i++)
                {
                    GameObject tile = UtilGeneral.InstantiateObject(_tilePrefab, row.transform);
                    // Names use two digits per axis, so tile (3, 7) is named "03x07".
                    tile.name = i.ToString("D2") + "x" + j.ToString("D2");
                    tile.transform.localPosition = new Vector3(i * 3, 0f, 0f);
                    tile.GetComponent<TileModel>().Position = new TilePositionData(i, j);
                    // Trigger collider covering the 3 by 3 tile footprint.
                    BoxCollider boxCol = tile.AddComponent<BoxCollider>();
                    boxCol.size = new Vector3(3f, 1f, 3f);
                    boxCol.isTrigger = true;
                    tile.SetActive(true);
                }
            }

            // An older base room is replaced; its door sits at index 0 of _doors and is dropped so
            // the new door can take that slot.
            if (_baseRoom != null)
            {
                DestroyImmediate(_baseRoom.gameObject);
                _doors.RemoveAt(0);
            }

            UserPellaNoRoomData data = new UserPellaNoRoomData();
            data.Position = new TilePositionData(0, 0);
            data.Tiles = _baseTiles;
            data.Doors = new WallTile[] { door };
            // Inserted first so index 0 always holds the base door, which ExpandBaseRoom skips
            // when shifting doors.
            _doors.Insert(0, door);
            _baseRoom = SpawnRoom(data, true);
            _baseRoom.OwnedID = "BASE";
            // Keeps the base room at child 0, which RoomCount and SetActiveColliders rely on when
            // they skip that child.
            _baseRoom.transform.SetAsFirstSibling();
            _baseRoom.SetActiveCollider(false);
        }

        /// <summary>
        /// Outer corners of the whole grid in world space: the centres of the first and last tiles
        /// pushed half a tile (1.5 units) outward. On a 10 by 10 grid the local corners are (-1.5,
        /// 0, 1.5) and (28.5, 0, -28.5) before the transform is applied.
        /// </summary>
        public void CalculateMinMaxPosition()
        {
            MinPellanoPosition = transform.TransformPoint(TileToRealPosition(0, 0) + new Vector3(-0.5f, 0f, 0.5f) * 3f);
            MaxPellanoPosition = transform.TransformPoint(TileToRealPosition(BaseTileWidth - 1, BaseTileHeight - 1) + new Vector3(0.5f, 0f, -0.5f) * 3f);
        }

        /// <summary>
        /// Creates the room object at the origin of _roomsRoot and lets RoomModel place itself from
        /// the data. The room is not added to _userRooms or marked on the grid here; AddRoomToBase
        /// does that.
        /// </summary>
        public RoomModel SpawnRoom(UserPellaNoRoomData room, bool isBase = false)
        {
            GameObject roomPref = new GameObject("Room " + room.RoomID);
            roomPref.transform.SetParent(_roomsRoot.transform);
            roomPref.layer = _roomsRoot.gameObject.layer;
            roomPref.transform.localPosition = Vector3.zero;

            RoomModel roomModel = roomPref.AddComponent<RoomModel>();
            roomModel.Initialize(room, this, isBase);

            return roomModel;
        }

        /// <summary>
        /// Passes the camera angle index to the base room and every user room.
        /// </summary>
        public void ChangeWallVisibility(int angleIdx)
        {
            _baseRoom.ChangeWallVisibility(angleIdx);
            for (int i = 0; i < _userRooms.Count; i++)
            {
                _userRooms[i].ChangeWallVisibility(angleIdx);
            }
        }

        /// <summary>
        /// Type 7 is passed so GetPaintMaterial looks in the wallpaper folder; the material is kept
        /// because user rooms also use it on their outside walls.
        /// </summary>
        public void ChangeBaseRoomWall(string wallID)
        {
            BaseRoomWallMaterial = GetPaintMaterial(7, wallID);

            _baseRoom.ChangeWallpaper(wallID);
            _baseRoom.ChangeOutsideWallpaper(BaseRoomWallMaterial);
        }

        public void ChangeBaseRoomFloor(string floorID)
        {
            // Type 6 makes GetPaintMaterial look in the tile folder.
            BaseRoomFloorMaterial = GetPaintMaterial(6, floorID);
            _baseRoom.ChangeFloorTile(floorID);
        }

        /// <summary>
        /// Grows the grid to newSize and keeps every user room where it was relative to the old
        /// grid. The old grid is centred along x and flush with the high-y edge. From 8 to 10: xPos
        /// = floor(2 * 0.5) = 1 and yPos = 2, so old cell (0, 0) becomes (1, 2).
        /// </summary>
        public void ExpandBaseRoom(int newSize, WallTile newDoorPos)
        {
            int[,] newTiles = new int[newSize, newSize];

            for (int j = 0; j < newTiles.GetLength(1); j++)
            {
                for (int i = 0; i < newTiles.GetLength(0); i++)
                {
                    newTiles[i, j] = 1;
                }
            }

            int xPos = Mathf.FloorToInt((newSize - BaseTileWidth) * 0.5f);
            int yPos = newSize - BaseTileHeight;

            for (int j = 0; j < BaseTileHeight; j++)
            {
                for (int i = 0; i < BaseTileWidth; i++)
                {
                    newTiles[i + xPos, j + yPos] = _baseTiles[i, j];
                }
            }

            // Must come before the assignment below, because SpawnBaseRoom resets _baseTiles to
            // all free and rebuilds the tile objects and the base door.
            SpawnBaseRoom(newSize, newDoorPos);
            _baseTiles = newTiles;

            // Starts at 1 because index 0 is the new base door, already in new coordinates.
            for (int i = 1; i < _doors.Count; i++)
            {
                _doors[i].Position.X += xPos;
                _doors[i].Position.Y += yPos;
            }

            for (int i = 0; i < _userRooms.Count; i++)
            {
                _userRooms[i].Move(xPos, yPos);
            }
        }

        /// <summary>
        /// Maps each cell the room covers (value 1) to the base cell under it, or to 0 when that
        /// cell lies outside the grid. Cells the room leaves empty become 1, so any 0 in the result
        /// marks a clash. A 2 by 2 room at (9, 0) on a 10 by 10 grid gets 0 in its right column,
        /// since x = 10 is off the grid.
        /// </summary>
        public int[,] TestTilesOnBase(int[,] testTiles, TilePositionData tilePosition)
        {
            int[,] calculatedTiles = new int[testTiles.GetLength(0), testTiles.GetLength(1)];
            for (int j = 0; j < testTiles.GetLength(1); j++)
            {
                for (int i = 0; i < testTiles.GetLength(0); i++)
                {
                    if (testTiles[i, j] == 1)
                    {
                        int basePosX = i + tilePosition.X;
                        int basePosY = j + tilePosition.Y;

                        if (basePosX >= 0 && basePosX < BaseTileWidth
                            && basePosY >= 0 && basePosY < BaseTileHeight)
                        {
                            calculatedTiles[i, j] = _baseTiles[basePosX, basePosY];
                        }
                        else
                        {
                            calculatedTiles[i, j] = 0;
                        }
                    }
                    else
                    {
                        calculatedTiles[i, j] = 1;
                    }
                }
            }

            return calculatedTiles;
        }

        /// <summary>
        /// Runs the checks in order (tiles, covered doors, doors facing the grid edge, path from
        /// the entrance) and stops at the first failure. Each failure records its reason in
        /// SelectedPlacementError; returning false for null stats leaves the old reason in place.
        /// </summary>
        public bool IsSelectedRoomValid
        {
            get
            {
                if (_roomSelectedTileStats == null)
                {
                    return false;
                }

                for (int j = 0; j < _roomSelectedTileStats.GetLength(1); j++)
                {
                    for (int i = 0; i < _roomSelectedTileStats.GetLength(0); i++)
                    {
                        if (_roomSelectedTileStats[i, j] == 0)
                        {
                            SelectedPlacementError = RoomPlacementErrors.InvalidPosition;
                            return false;                            
                        }
                    }
                }

                for (int i = 0; i < RoomSelected.Data.Doors.Length; i++)
                {
                    // Door positions are relative to the room, so the room position is added to
                    // compare them with the absolute entries in _doors.
                    if (IsHaveDoor(
                        RoomSelected.Data.Position.X + RoomSelected.Data.Doors[i].Position.X,
                        RoomSelected.Data.Position.Y + RoomSelected.Data.Doors[i].Position.Y,
                        RoomSelected.Data.Doors[i].DirectionIdx))
                    {
                        SelectedPlacementError = RoomPlacementErrors.CoveredDoor;
                        return false;
                    }

                    // Side 0 opens toward lower y, 1 toward higher x, 2 toward higher y and 3
                    // toward lower x (the same offsets RemoveDoor uses), so a door on the grid's
                    // edge on that side would lead off the grid.
                    if (RoomSelected.Data.Doors[i].DirectionIdx == 0)
                    {
                        if (RoomSelected.Data.Position.Y + RoomSelected.Data.Doors[i].Position.Y == 0)
                        {
                            SelectedPlacementError = RoomPlacementErrors.InvalidDoor;
                            return false;
                        }
                    }
                    else if (RoomSelected.Data.Doors[i].DirectionIdx == 1)
                    {
                        if (RoomSelected.Data.Position.X + RoomSelected.Data.Doors[i].Position.X == BaseTileWidth - 1)
                        {
                            SelectedPlacementError = RoomPlacementErrors.InvalidDoor;
                            return false;
                        }
                    }
                    else if (RoomSelected.Data.Doors[i].DirectionIdx == 2)
                    {
                        if (RoomSelected.Data.Position.Y + RoomSelected.Data.Doors[i].Position.Y == BaseTileHeight - 1)
                        {
                            SelectedPlacementError = RoomPlacementErrors.InvalidDoor;
                            return false;
                        }
                    }
                    else if (RoomSelected.Data.Doors[i].DirectionIdx == 3)
                    {
                        if (RoomSelected.Data.Position.X + RoomSelected.Data.Doors[i].Position.X == 0)
                        {
                            SelectedPlacementError = RoomPlacementErrors.InvalidDoor;
                            return false;
                        }
                    }
                }

                // Checked last because a path search costs more than the grid and door checks.
                Vector3 startPos = GHController.Model.Entrance.position;
                Vector3 endPos = RoomSelected.GetDoorRealPosition();
                if (!UtilPellano.IsPathPossible(startPos, endPos))
                {
                    SelectedPlacementError = RoomPlacementErrors.InvalidPath;
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Marks the room's covered cells as taken and registers its doors in absolute coordinates.
        /// There is no bounds check, so the room must lie fully on the grid. Pass false for
        /// isAddToRoom when the room is already in _userRooms, as for one lifted out temporarily
        /// while being edited.
        /// </summary>
        public void AddRoomToBase(RoomModel room, bool isAddToRoom)
        {
            if (isAddToRoom)
            {
                _userRooms.Add(room);
            }          

            for (int j = 0; j < room.Data.Tiles.GetLength(1); j++)
            {
                for (int i = 0; i < room.Data.Tiles.GetLength(0); i++)
                {
                    if (room.Data.Tiles[i, j] == 1)
                    {
                        _baseTiles[i + room.Data.Position.X, j + room.Data.Position.Y] = 0;
                    }
                }
            }

            for (int i = 0; i < room.Data.Doors.Length; i++)
            {
                AddDoor(
                    room.Data.Position.X + room.Data.Doors[i].Position.X,
                    room.Data.Position.Y + room.Data.Doors[i].Position.Y,
                    room.Data.Doors[i].DirectionIdx);
            }
        }

        /// <summary>
        /// Undoes AddRoomToBase: drops the room's doors and frees the cells of its tiles array.
        /// With isTemporary set, the room stays in _userRooms so it can be put back later.
        /// </summary>
        public void RemoveRoomFromBase(RoomModel room, bool isTemporary)
        {
            for (int i = 0; i < room.Data.Doors.Length; i++)
            {
                RemoveDoor(
                    room.Data.Position.X + room.Data.Doors[i].Position.X,
                    room.Data.Position.Y + room.Data.Doors[i].Position.Y,
                    room.Data.Doors[i].DirectionIdx);
            }

            for (int j = 0; j < room.Data.Tiles.GetLength(1); j++)
            {
                for (int i = 0; i < room.Data.Tiles.GetLength(0); i++)
                {
                    _baseTiles[i + room.Data.Position.X, j + room.Data.Position.Y] = 1;
                }
            }

            if (!isTemporary)
            {
                _userRooms.Remove(room);
            }
        }

        /// <summary>
        /// Shows a base tile only where its cell is free; with false every tile is hidden.
        /// </summary>
        public void SetActiveTiles(bool isActive)
        {
            for (int j = 0; j < BaseTileWidth; j++)
            {
                for (int i = 0; i < BaseTileHeight; i++)
                {
                    _baseRoom.SetActiveTile(i, j, isActive && _baseTiles[i, j] == 1, false);
                }
            }
        }

        /// <summary>
        /// Walls are rebuilt first, then visibility is set again for the current camera angle so
        /// the rebuilt walls follow it.
        /// </summary>
        public void FinalizeRooms()
        {
            for (int i = 0; i < _userRooms.Count; i++)
            {
                _userRooms[i].ApplyWalls();
            }

            GHController.ChangeWallVisibility(GHController.GHCamera.CameraAngleIdx);
        }

        /// <summary>
        /// Linear search for an exact match of cell and side.
        /// </summary>
        public bool IsHaveDoor(int tileX, int tileY, int directionIdx)
        {
            if (_doors != null && _doors.Count > 0)
            {
                for (int i = 0; i < _doors.Count; i++)
                {
                    if (tileX == _doors[i].Position.X
                    && tileY == _doors[i].Position.Y
                    && directionIdx == _doors[i].DirectionIdx)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the door and also its other face: the neighbouring cell on the far side of the
        /// same wall, facing back. A later door on either face of that wall then counts as already
        /// present. If the exact door is found, the method returns before checking its other face.
        /// </summary>
        public void AddDoor(int x, int y, int dirIdx)
        {
            if (IsHaveDoor(x, y, dirIdx))
            {
                return;
            }

            _doors.Add(new WallTile(x, y, dirIdx));
            WallTile invert = UtilPellano.InvertWall(x, y, dirIdx);
            if (IsHaveDoor(invert.Position.X, invert.Position.Y, invert.DirectionIdx))
            {
                return;
            }
            _doors.Add(invert);
        }

        public void RemoveDoor(int x, int y, int dirIdx)
        {
            // Opposite sides pair as 0 and 2, 1 and 3; the neighbour is one step toward the door's
            // side. A door at (4, 5) on side 1 has its other face at (5, 5) on side 3.
            int invertDirectionIdx = dirIdx == 0 ? 2 : dirIdx == 1 ? 3 : dirIdx == 2 ? 0 : 1;
            int invertTileX = x;
            if (dirIdx == 1) invertTileX += 1;
            else if (dirIdx == 3) invertTileX -= 1;
            int invertTileY = y;
            if (dirIdx == 0) invertTileY -= 1;
            else if (dirIdx == 2) invertTileY += 1;

            // Each face is removed once, the first match only; a face that is missing is skipped.
            int wDoorIdx = _doors.FindIndex(d => d.Position.X == x
                                && d.Position.Y == y
                                && d.DirectionIdx == dirIdx);
            if (wDoorIdx >= 0)
            {
                _doors.RemoveAt(wDoorIdx);
            }
            wDoorIdx = _doors.FindIndex(d => d.Position.X == invertTileX
                                && d.Position.Y == invertTileY
                                && d.DirectionIdx == invertDirectionIdx);
            if (wDoorIdx >= 0)
            {
                _doors.RemoveAt(wDoorIdx);
            }
        }

        /// <summary>
        /// Starts editing a room. Any earlier selection is cleared first, which turns room
        /// colliders back on, so they are turned off after it. The room size at this moment becomes
        /// the minimum for shrinking. Does nothing while the shop is waiting to show.
        /// </summary>
        public void SelectRoom(RoomModel room, FurnishController.EditSource source)
        {
            if (GHController.ShopController.IsWaitingShopShow)
            {
                return;
            }

            ClearSelectedRoom();

            SetActiveColliders(false);
            GHController.FurContainer.SetActiveFurniturePlaneCollider(true);

            RoomSelected = room;

            _minRoomWidth = room.Data.Tiles.GetLength(0);
            _minRoomHeight = room.Data.Tiles.GetLength(1);
            SelectedDoorIdx = 0;

            // The tiles array is kept as a reference, while each door is copied into a new
            // WallTile so the snapshot has its own door objects.
            _originalSelectedTiles = RoomSelected.Data.Tiles;
            _originalSelectedDoors = new WallTile[RoomSelected.Data.Doors.Length];
            for (int i = 0; i < _originalSelectedDoors.Length; i++)
            {
                _originalSelectedDoors[i] = new WallTile(RoomSelected.Data.Doors[i].Position.X, RoomSelected.Data.Doors[i].Position.Y, RoomSelected.Data.Doors[i].DirectionIdx);
            }

            OriginalSelectedPosition = new TilePositionData(RoomSelected.Data.Position.X, RoomSelected.Data.Position.Y);

            // A room picked from the scene is lifted off the grid, freeing its cells and doors, so
            // validation does not see it clashing with itself.
            if (source == FurnishController.EditSource.FromPellano)
            {
                RemoveRoomFromBase(room, true);
                SetActiveTiles(true);
                FinalizeRooms();
            }
            
            RoomSelected.SetPreview(true);
            RoomSelected.SetActiveCollider(true);

            // Runs validation once now, so highlights, anchors and clashing furniture are right
            // before the first edit.
            OnSelectedRoomUpdated();

            _tilesRoot.gameObject.SetActive(true);
            GHController.FurnishController.ShowRoomEditor(room, source);
            
            // Centres the camera between the first and last tile of the room. A 4 by 2 room at (2,
            // 3) gives tile points (6, 0, -9) and (15, 0, -12), so the centre is (10.5, 0, -10.5).
            Vector3 topLeftPos = TileToRealPosition(room.Data.Position.X, room.Data.Position.Y);
            Vector3 bottomRightPos = TileToRealPosition(room.Data.Position.X + room.Data.Tiles.GetLength(0) - 1, room.Data.Position.Y + room.Data.Tiles.GetLength(1) - 1);
            Vector3 center = (topLeftPos + bottomRightPos) / 2f;
            center.y = topLeftPos.y;
            GHController.GHCamera.MoveCamera3DToPosition(center + transform.localPosition);
        }

        /// <summary>
        /// Enters paint mode and turns on colliders for all user rooms and the base room.
        /// </summary>
        public void SelectPaint(GameFurnitureData paint)
        {
            PaintSelected = paint;
            GHController.FurnishController.ShowPaintEditor(PaintSelected);
            SetActiveColliders(true);
            SetActiveBaseColliders(true);
        }

        /// <summary>
        /// Each room is recorded only once per paint session, so its stored id stays the one it had
        /// before the session.
        /// </summary>
        public void ChangeRoomPaint(RoomModel room)
        {
            if (ChangedRooms.Contains(room))
            {
                return;
            }

            // Type 6 is floor tile; any other type is treated as wallpaper.
            if (PaintSelected.Type == 6)
            {
                _changedRoomOriginalPaintIds.Add(room.Data.FloorID);
                room.ChangeFloorTile(PaintSelected.FurnitureID);
            }
            else
            {
                _changedRoomOriginalPaintIds.Add(room.Data.WallID);
                room.ChangeWallpaper(PaintSelected.FurnitureID);

                // The base room's wallpaper is also the outside face of every user room, so they
                // all get the new material.
                if (room.IsBase)
                {
                    BaseRoomWallMaterial = GetPaintMaterial(7, PaintSelected.FurnitureID);
                    room.ChangeOutsideWallpaper(BaseRoomWallMaterial);
                    for (int i = 0; i < _userRooms.Count; i++)
                    {
                        _userRooms[i].ChangeOutsideWallpaper(BaseRoomWallMaterial);
                    }
                }
            }

            ChangedRooms.Add(room);
        }

        /// <summary>
        /// Undoes the change at idx and removes it from both parallel lists; indexes out of range
        /// are ignored. The selected paint's type decides whether the floor or the wall is reset,
        /// so it must be the same paint that made the change.
        /// </summary>
        public void RevertRoomPaint(int idx)
        {
            if (idx >= 0 && idx < ChangedRooms.Count)
            {
                if (PaintSelected.Type == 6)
                {
                    ChangedRooms[idx].ChangeFloorTile(_changedRoomOriginalPaintIds[idx]);
                }
                else
                {
                    ChangedRooms[idx].ChangeWallpaper(_changedRoomOriginalPaintIds[idx]);
                    if (ChangedRooms[idx].IsBase)
                    {
                        BaseRoomWallMaterial = GetPaintMaterial(7, _changedRoomOriginalPaintIds[idx]);
                        ChangedRooms[idx].ChangeOutsideWallpaper(BaseRoomWallMaterial);
                        for (int i = 0; i < _userRooms.Count; i++)
                        {
                            _userRooms[i].ChangeOutsideWallpaper(BaseRoomWallMaterial);
                        }
                    }
                }            

                ChangedRooms.RemoveAt(idx);
                _changedRoomOriginalPaintIds.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Ends the session without restoring anything, so every recorded change stays.
        /// </summary>
        public void ClearSelectedPaint()
        {
            PaintSelected = null;
            ChangedRooms.Clear();
            _changedRoomOriginalPaintIds.Clear();
        }

        /// <summary>
        /// Takes an absolute target and moves by the difference: from (3, 4) to (5, 4) moves by (2,
        /// 0). The moved flag is measured from the snapshot, so moving back to it clears the flag.
        /// </summary>
        public void MoveSelectedRoom(int toX, int toY)
        {
            RoomSelected.Move(toX - RoomSelected.Data.Position.X, toY - RoomSelected.Data.Position.Y);
            _isSelectedMoved = !(OriginalSelectedPosition.X == toX) || !(OriginalSelectedPosition.Y == toY);

            OnSelectedRoomUpdated();
        }

        /// <summary>
        /// Counts quarter turns modulo 4, so after four turns the count is 0 again and rotation
        /// alone no longer marks the room as changed.
        /// </summary>
        public void RotateSelectedRoom()
        {
            _selectedRotateCount++;
            if (_selectedRotateCount > 3)
            {
                _selectedRotateCount = 0;
            }

            RoomSelected.Rotate();
            OnSelectedRoomUpdated();
        }

        /// <summary>
        /// The new row goes on the low-y side, so the room origin moves up by one to keep the
        /// existing cells in place.
        /// </summary>
        public void ExpandSelectedRoomTop()
        {
            RoomSelected.ExpandTop();
            RoomSelected.Move(0, -1);
            // Scaled means the size differs from the snapshot; returning to the original size
            // clears it.
            _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
            OnSelectedRoomUpdated();
        }

        /// <summary>
        /// Returns false and changes nothing when the height is already at the minimum.
        /// </summary>
        public bool ShrinkSelectedRoomTop()
        {
            if (RoomSelected.Data.Tiles.GetLength(1) > _minRoomHeight)
            {
                RoomSelected.ShrinkTop();
                // Removing the low-y row moves the origin down by one so the remaining cells stay
                // put.
                RoomSelected.Move(0, 1);
                _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
                OnSelectedRoomUpdated();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The new column is added at the far x side, so the origin does not move.
        /// </summary>
        public void ExpandSelectedRoomRight()
        {
            RoomSelected.ExpandRight();
            _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
            OnSelectedRoomUpdated();
        }

        public bool ShrinkSelectedRoomRight()
        {
            if (RoomSelected.Data.Tiles.GetLength(0) > _minRoomWidth)
            {
                RoomSelected.ShrinkRight();
                _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
                OnSelectedRoomUpdated();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The new row is added at the far y side, so the origin does not move.
        /// </summary>
        public void ExpandSelectedRoomBottom()
        {
            RoomSelected.ExpandBottom();
            _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
            OnSelectedRoomUpdated();
        }

        public bool ShrinkSelectedRoomBottom()
        {
            if (RoomSelected.Data.Tiles.GetLength(1) > _minRoomHeight)
            {
                RoomSelected.ShrinkBottom();
                _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
                OnSelectedRoomUpdated();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The new column goes on the low-x side, so the origin moves left by one.
        /// </summary>
        public void ExpandSelectedRoomLeft()
        {
            RoomSelected.ExpandLeft();
            RoomSelected.Move(-1, 0);
            _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
            OnSelectedRoomUpdated();
        }

        public bool ShrinkSelectedRoomLeft()
        {
            if (RoomSelected.Data.Tiles.GetLength(0) > _minRoomWidth)
            {
                RoomSelected.ShrinkLeft();
                // Removing the low-x column moves the origin right by one.
                RoomSelected.Move(1, 0);
                _isSelectedScaled = !(_originalSelectedTiles.GetLength(0) == RoomSelected.Data.Tiles.GetLength(0)) || !(_originalSelectedTiles.GetLength(1) == RoomSelected.Data.Tiles.GetLength(1));
                OnSelectedRoomUpdated();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cycles through the room's doors and wraps to 0 after the last one.
        /// </summary>
        public void ChangeSelectedDoor()
        {
            SelectedDoorIdx += 1;
            if (SelectedDoorIdx >= RoomSelected.Data.Doors.Length)
            {
                SelectedDoorIdx = 0;
            }
        }

        public void MoveSelectedDoor(int moveDirection)
        {
            RoomSelected.MoveDoor(SelectedDoorIdx, moveDirection);
            OnSelectedRoomUpdated();
        }

        /// <summary>
        /// Restores position, tiles and doors from the snapshots taken in SelectRoom; the edit
        /// flags are left as they are.
        /// </summary>
        public void RevertSelectedRoom()
        {
            RoomSelected.Move(OriginalSelectedPosition.X - RoomSelected.Data.Position.X, OriginalSelectedPosition.Y - RoomSelected.Data.Position.Y);
            RoomSelected.Data.Tiles = _originalSelectedTiles;
            RoomSelected.Data.Doors = _originalSelectedDoors;
            RoomSelected.ApplyNewTiles(_originalSelectedTiles);
        }

        /// <summary>
        /// Recomputes everything that depends on the selected room's shape and place: validation
        /// with its red tint, the edit anchors, and the list of furniture that no longer fits.
        /// </summary>
        public void OnSelectedRoomUpdated()
        {
            RoomSelected.RevertHighlights();
            GHController.FurContainer.ClearCollidedFurnitures();

            _roomSelectedTileStats = TestTilesOnBase(RoomSelected.Data.Tiles, RoomSelected.Data.Position);
            if (!IsSelectedRoomValid)
            {
                RoomSelected.HighlightTiles(_redMatInstance);
            }
            else
            {
                RoomSelected.RevertHighlights();
            }

            // The four outer corners of the room, each half a tile out from the corner tile's
            // centre and raised 1.5 units.
            Vector3 topRightPos = TileToRealPosition(RoomSelected.Data.Position.X + RoomSelected.Data.Tiles.GetLength(0) - 1, RoomSelected.Data.Position.Y)
                + (new Vector3(1f, 1f, 1f) * 3 / 2f);
            Vector3 rightBottomPos = TileToRealPosition(RoomSelected.Data.Position.X + RoomSelected.Data.Tiles.GetLength(0) - 1, RoomSelected.Data.Position.Y + RoomSelected.Data.Tiles.GetLength(1) - 1)
                + (new Vector3(1f, 1f, -1f) * 3 / 2f);
            Vector3 bottomLeftPos = TileToRealPosition(RoomSelected.Data.Position.X, RoomSelected.Data.Position.Y + RoomSelected.Data.Tiles.GetLength(1) - 1)
                + (new Vector3(-1f, 1f, -1f) * 3 / 2f);
            Vector3 leftTopPos = TileToRealPosition(RoomSelected.Data.Position.X, RoomSelected.Data.Position.Y)
                + (new Vector3(-1f, 1f, 1f) * 3 / 2f);

            // Each anchor sits at the middle of one side, pushed 0.75 units outward. A 2 by 1 room
            // at (0, 0) has corners (-1.5, 1.5, 1.5) and (4.5, 1.5, 1.5) on its top side, so
            // anchor 0 is at (1.5, 1.5, 2.25).
            _roomSelectedAnchors[0].localPosition = (leftTopPos + topRightPos) / 2f + Vector3.forward * 3 / 4;
            _roomSelectedAnchors[1].localPosition = (topRightPos + rightBottomPos) / 2f + Vector3.right * 3 / 4;
            _roomSelectedAnchors[2].localPosition = (rightBottomPos + bottomLeftPos) / 2f + Vector3.back * 3 / 4;
            _roomSelectedAnchors[3].localPosition = (bottomLeftPos + leftTopPos) / 2f + Vector3.left * 3 / 4;
            for (int i = 0; i < _roomSelectedAnchors.Length; i++)
            {
                GHController.ShopController.RoomObjectContainer.SetRoomAnchors(i, _roomSelectedAnchors[i]);
            }

            // Furniture whose placement is no longer valid after the change is collected again
            // from scratch, since the list was cleared above.
            FurnitureController[] furnitureControllers =
                GHController.FurContainer.GetComponentsInChildren<FurnitureController>();
            for (int i = 0; i < furnitureControllers.Length; i++)
            {
                if (!furnitureControllers[i].IsPlacementValid)
                {
                    GHController.FurContainer.AddCollidedFurnitures(furnitureControllers[i]);
                }
            }
        }

        /// <summary>
        /// Can be called with no room selected. Ends preview mode, rebuilds the room's walls,
        /// resets the edit flags and hides the tile grid. It does not put the room back on the base
        /// grid.
        /// </summary>
        public void ClearSelectedRoom()
        {
            if (RoomSelected != null)
            {
                RoomSelected.SetPreview(false);
                RoomSelected.ApplyWalls();

                RoomSelected.RevertHighlights();
            }

            RoomSelected = null;
            _isSelectedMoved = false;
            _selectedRotateCount = 0;
            _isSelectedScaled = false;

            SetActiveTiles(true);
            SetActiveColliders(true);
            GHController.FurContainer.SetActiveFurniturePlaneCollider(false);
            _tilesRoot.gameObject.SetActive(false);
            GHController.FurnishController.DeselectAll();
        }

        /// <summary>
        /// Drops the selected room's doors and destroys its object at once; RoomSelected is not
        /// cleared here.
        /// </summary>
        public void DestroySelectedRoom()
        {
            SetActiveTiles(true);
            for (int i = 0; i < RoomSelected.Data.Doors.Length; i++)
            {
                RemoveDoor(
                    RoomSelected.Data.Position.X + RoomSelected.Data.Doors[i].Position.X,
                    RoomSelected.Data.Position.Y + RoomSelected.Data.Doors[i].Position.Y,
                    RoomSelected.Data.Doors[i].DirectionIdx);
            }

            DestroyImmediate(RoomSelected.gameObject);
        }

        /// <summary>
        /// Starts at child 1 to skip the base room, and expects every other child of _roomsRoot to
        /// carry a RoomModel.
        /// </summary>
        public void SetActiveColliders(bool isEnabled)
        {
            if (_roomsRoot.childCount > 1)
            {
                for (int i = 1; i < _roomsRoot.childCount; i++)
                {
                    _roomsRoot.GetChild(i).GetComponent<RoomModel>().SetActiveCollider(isEnabled);
                }
            }
        }

        public void SetActiveBaseColliders(bool isEnabled)
        {
            _baseRoom.SetActiveCollider(isEnabled);
        }

        /// <summary>
        /// Converts a grid cell to a local position 3 units per cell, with y growing along -z: cell
        /// (2, 3) gives (6, 0, -9).
        /// </summary>
        public Vector3 TileToRealPosition(int x, int y)
        {
            Vector3 realPosition = new Vector3(x, 0f, -y);
            realPosition *= 3f;
            return realPosition;
        }

        /// <summary>
        /// Loads from the "Tile" folder for type 6 and from "Wallpaper" for any other type, then
        /// caches a copy so changes never reach the asset. The cache key is the id alone, so a
        /// later request for the same id returns the cached material whatever the type. If the
        /// asset is missing, Resources.Load returns null and Instantiate throws, and nothing is
        /// cached.
        /// </summary>
        public Material GetPaintMaterial(int paintType, string furID)
        {
            if (!_paintMatPool.ContainsKey(furID))
            {
                Material mat = Resources.Load<Material>(
                    string.Format("3D Assets/Pellano/{0}/{1}", paintType == 6 ? "Tile" : "Wallpaper", furID));

                _paintMatPool.Add(
                    furID,
                    Object.Instantiate(mat));
            }

            return _paintMatPool[furID];
        }
    }
}
