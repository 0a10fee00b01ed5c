/*
 * Builds and edits one room of a tile grid. Initialize stores the room data and container, then
 * SpawnTiles creates one child row per Y with one tile per X, so transform.GetChild(y).GetChild(x)
 * addresses tile (x, y) throughout. Grid edits (expand, shrink, rotate) build a new int array,
 * shift the door records to match, and pass the array to ApplyNewTiles. ApplyNewTiles creates
 * missing tile objects, hides surplus ones and reruns ApplyWalls. ApplyWalls refreshes the _walls
 * list that door moves search, while the paint, highlight, collider and drag handlers walk the
 * same child hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class RoomModel : MonoBehaviour
    {
        public string OwnedID;

        /// <summary>
        /// Passed inverted to each tile's ApplyWalls; it is set only through Initialize.
        /// </summary>
        public bool IsBase { get; private set; }

        /// <summary>
        /// Index 0: North, 1: East, 2: South, 3: West
        /// </summary>
        public bool IsHaveWall(int tileX, int tileY, int directionIdx)
        {
            // A side has a wall when it lies on the grid edge or the neighbouring tile holds a
            // different value. For example, Tiles[2,3] = 1 and Tiles[2,2] = 0 give a North wall
            // for (2,3). Out-of-range coordinates, or a direction outside 0..3, return false.
            if (tileX >= 0 && tileX < Data.Tiles.GetLength(0)
                && tileY >= 0 && tileY < Data.Tiles.GetLength(1))
            {
                //North
                if (directionIdx == 0)
                {
                    // The tileY == 0 test comes first, so the tileY - 1 index is never read on the
                    // top row; the other three sides guard their edge the same way.
                    return tileY == 0 || Data.Tiles[tileX, tileY] != Data.Tiles[tileX, tileY - 1];
                }
                //East
                else if (directionIdx == 1)
                { 
                    return tileX == Data.Tiles.GetLength(0) - 1 || Data.Tiles[tileX, tileY] != Data.Tiles[tileX + 1, tileY];
                }
                //South
                else if (directionIdx == 2)
                {
                    return tileY == Data.Tiles.GetLength(1) - 1 || Data.Tiles[tileX, tileY] != Data.Tiles[tileX, tileY + 1];
                }
                //West
                else if (directionIdx == 3)
                {
                    return tileX == 0 || Data.Tiles[tileX, tileY] != Data.Tiles[tileX - 1, tileY];
                }
            }
            return false;
        }
        public RoomContainer Container { get; private set; }
        public UserPellaNoRoomData Data { get; private set; }
        /// <summary>
        /// Filled by ApplyWalls from the active tiles and searched by GetNeighboringDoor, so door
        /// moves see the walls of the most recent ApplyWalls pass.
        /// </summary>
        private List<WallTile> _walls = new List<WallTile>();
        /// <summary>
        /// Materials saved by HighlightTiles, keyed by the renderer GameObject's instance ID, and
        /// emptied by RevertHighlights; a new dictionary is created on each Initialize.
        /// </summary>
        private Dictionary<int, Material> _originalMaterials;

        /// <summary>
        /// Must run before any other member, because Data and Container are read everywhere; the
        /// material dictionary exists before SpawnTiles builds the tile hierarchy.
        /// </summary>
        public void Initialize(UserPellaNoRoomData data, RoomContainer container, bool isBase)
        {
            Data = data;
            _originalMaterials = new Dictionary<int, Material>();
            Container = container;
            IsBase = isBase;
            SpawnTiles();
        }

        /// <summary>
        /// Uses only the first door, so Data.Doors needs at least one entry. The door offset is
        /// added to the room position in tile units, converted by the container, then shifted by
        /// the container's world position.
        /// </summary>
        public Vector3 GetDoorRealPosition()
        {
            var doorRealPosition = Container.TileToRealPosition(Data.Position.X + Data.Doors[0].Position.X, Data.Position.Y + Data.Doors[0].Position.Y);
            doorRealPosition += Container.transform.position;
            return doorRealPosition;
        }

        public void SpawnTiles()
        {
            // Children are destroyed from the last index down, because DestroyImmediate removes
            // each one at once and would shift the indices of a forward loop.
            for (int i = transform.childCount - 1; i >= 0; i--)
                DestroyImmediate(transform.GetChild(i).gameObject);
            var tileCountX = Data.Tiles.GetLength(0);
            var tileCountY = Data.Tiles.GetLength(1);
            // Each row is named by its Y index with two digits ("00", "01", ...). Every grid cell
            // gets a tile, even cells with value 0, which are only hidden, so child indices match
            // grid coordinates.
            for (int i = 0; i < tileCountY; i++)
            {
                var rootTileRow = new GameObject(i.ToString("D2"));
                rootTileRow.transform.SetParent(transform);
                rootTileRow.transform.localPosition = Vector3.zero;
                rootTileRow.layer = gameObject.layer;
                for (int j = 0; j < tileCountX; j++)
                {
                    var tilePrefab = InstantiateRoomTile(rootTileRow.transform, j, i, Data.Position);
                    tilePrefab.gameObject.SetActive(Data.Tiles[j, i] != 0);
                }
            }
            // Walls are built only after every row exists, since ApplyWalls reads rows by index.
            ApplyWalls();
        }

        public void SetPreview(bool isPreview)
        {
            // Toggles preview on every tile object, including those in hidden rows and hidden
            // tiles.
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                for (int j = 0; j < tileRow.childCount; j++)
                {
                    if (isPreview) tileRow.GetChild(j).GetComponent<RoomTileController>().SetAsPreview();
                    else tileRow.GetChild(j).GetComponent<RoomTileController>().CancelPreview();
                }
            }
        }

        public void ApplyWalls()
        {
            // The list is rebuilt from scratch; loops stop at the current grid size, so surplus
            // rows or columns left inactive by a shrink add no walls.
            _walls.Clear();
            for (int i = 0; i < Data.Tiles.GetLength(1); i++)
            {
                var tileRow = transform.GetChild(i);
                if (tileRow.gameObject.activeInHierarchy)
                {
                    for (int j = 0; j < Data.Tiles.GetLength(0); j++)
                    {
                        var tile = tileRow.GetChild(j).GetComponent<RoomTileController>();
                        if (tile.gameObject.activeInHierarchy)
                            _walls.AddRange(tile.ApplyWalls(!IsBase));
                    }
                }
            }
        }

        public void SetActiveTile(int tileX, int tileY, bool isActive, bool isUsePositionValue = false)
        {
            // With isUsePositionValue, the room's Data.Position is added to both indices first;
            // for example, (1,2) with Position (3,0) targets row 2, tile 4. Indices past the
            // existing rows or tiles are ignored.
            tileX += isUsePositionValue ? Data.Position.X : 0;
            tileY += isUsePositionValue ? Data.Position.Y : 0;
            if (tileY < transform.childCount && tileX < transform.GetChild(tileY).childCount)
                transform.GetChild(tileY).GetChild(tileX).gameObject.SetActive(isActive);
        }

        public void OnClick()
        {
            //Do nothing outside edit mode or when this is already selected room
            if (Container.GHController.PellanoState != EnumPellano.EditMode || (Container.RoomSelected != null && Container.RoomSelected.gameObject.GetInstanceID() == gameObject.GetInstanceID())) return;
            // In Wall or Floor edit mode, a click repaints the room only when the selected paint
            // differs from its current wall or floor ID, then notifies the paint editor; any other
            // mode hides the shop and selects this room.
            if (Container.GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Wall)
            {
                // Wallpaper Edit Mode
                if (Data.WallID != Container.PaintSelected.FurnitureID)
                {
                    Container.ChangeRoomPaint(this);
                    Container.GHController.FurnishController.PaintEditorObject.OnRoomPaintChanged();
                }
            }
            else if (Container.GHController.FurnishController.CurrentEditMode == FurnishController.EditMode.Floor)
            {
                // Floor Edit Mode
                if (Data.FloorID != Container.PaintSelected.FurnitureID)
                {
                    Container.ChangeRoomPaint(this);
                    Container.GHController.FurnishController.PaintEditorObject.OnRoomPaintChanged();
                }
            }
            else
            {
                Container.GHController.ShopController.HideShop();
                Container.SelectRoom(this, FurnishController.EditSource.FromPellano);
            }
        }

        public void OnDragStart(int tileX, int tileY)
        {
            // Turns every tile collider off, then back on for just the grabbed tile, which stays
            // the only enabled collider until OnDragEnd restores all of them.
            SetActiveCollider(false);
            transform.GetChild(tileY).GetChild(tileX).GetComponent<BoxCollider>().enabled = true;
        }

        public void OnDrag(Vector2 delta)
        {
            // Dragging a room that isn't selected pans the camera instead, with the delta scaled
            // by 1/50, and only while fewer than two touches are active.
            if (Container.RoomSelected != this)
            {
                if (UICamera.activeTouches.Count < 2)
                    Container.GHController.GHCamera.Move(delta / 50);
                return;
            }

            var point = Vector3.zero;
            UICamera.MouseOrTouch touch = UICamera.currentTouch;

            RaycastHit hit;
            // Casts from the current touch position onto the "Pellano Floor" layer; the hit point
            // is flattened to y = 0 before the tile search.
            if (Physics.Raycast(Container.GHController.GHCamera.Camera3D.ScreenPointToRay(touch.pos), out hit, Mathf.Infinity, LayerMask.GetMask("Pellano Floor")))
            {
                point = hit.point;
                // When the ray misses the floor layer, the drag event is ignored and the room
                // stays where it is.
                point.y = 0;
            }
            else
                return;

            // The room moves only when the nearest tile's position differs from the room's current
            // position, so a drag that stays over the same tile does nothing.
            var nearestTile = GetNearestTile(point);
            if (nearestTile != null)
            {
                if (nearestTile.Position.X != Data.Position.X || nearestTile.Position.Y != Data.Position.Y)
                {
                    Container.MoveSelectedRoom(nearestTile.Position.X, nearestTile.Position.Y);
                }
            }
        }

        public void OnDragEnd()
        {
            SetActiveCollider(true);
        }

        private TileModel GetNearestTile(Vector3 position)
        {
            // Searches a cube 3 units wide (half extents of 1.5) around the point on the "Clicked
            // 3D Pellano Object" layer; ExtDebug.DrawBox draws the same box in red.
            var colliders = Physics.OverlapBox(position, Vector3.one * 3 * 0.5f, Quaternion.identity, LayerMask.GetMask("Clicked 3D Pellano Object"));
            ExtDebug.DrawBox(position, Vector3.one * 3 * 0.5f, Quaternion.identity, Color.red);
            if (colliders.Length > 0)
            {
                // index starts at -1, so the first collider carrying a TileModel is taken whatever
                // its distance; later ones replace it only when strictly closer. Returns null when
                // no collider carries a TileModel.
                int index = -1;
                float distance = 0;
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].GetComponent<TileModel>())
                    {
                        var dist = Vector3.Distance(position, colliders[i].transform.position);
                        if (dist < distance || index < 0)
                        {
                            distance = dist;
                            index = i;
                        }
                    }
                }
                if (index >= 0)
                    return colliders[index].GetComponent<TileModel>();
            }
            return null;
        }

        public void ChangeWallpaper(string insideId)
        {
            // The wall ID is stored in Data, then the material is pushed to every tile object,
            // hidden ones included.
            var matInside = Container.GetPaintMaterial((int)ConstFurniture.Types.Wallpaper, insideId);
            Data.WallID = insideId;
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                for (int j = 0; j < tileRow.childCount; j++)
                {
                    tileRow.GetChild(j).GetComponent<RoomTileController>().ChangeWallpaper(matInside);
                }
            }
        }

        /// <summary>
        /// Unlike ChangeWallpaper, this takes a ready material and records nothing in Data.
        /// </summary>
        public void ChangeOutsideWallpaper(Material outsideMat)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                for (int j = 0; j < tileRow.childCount; j++)
                {
                    tileRow.GetChild(j).GetComponent<RoomTileController>().ChangeOutsideWallpaper(outsideMat);
                }
            }
        }

        public void ChangeFloorTile(string id)
        {
            // Same flow as ChangeWallpaper, applied to the floor: it stores FloorID, then applies
            // the material to every tile object.
            var mat = Container.GetPaintMaterial((int)ConstFurniture.Types.Floor, id);
            Data.FloorID = id;
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                for (int j = 0; j < tileRow.childCount; j++)
                {
                    tileRow.GetChild(j).GetComponent<RoomTileController>().ChangeFloorTile(mat);
                }
            }
        }

        /// <summary>
        /// Walks each tile's direct children and every renderer below them. For each renderer it
        /// saves the current material, swaps in newMaterial and carries over the original main
        /// texture.
        /// </summary>
        public void HighlightTiles(Material newMaterial)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    var rootTile = transform.GetChild(i).GetChild(j);
                    foreach (Transform obj in rootTile)
                    {
                        var renderers = obj.GetComponentsInChildren<Renderer>();
                        foreach (var item in renderers)
                        {
                            if (item.material == null) continue;
                            // Dictionary.Add throws on a key already present, so each
                            // HighlightTiles call needs a RevertHighlights before the next one.
                            _originalMaterials.Add(item.gameObject.GetInstanceID(), item.material);
                            var tex = item.material.mainTexture;
                            item.material = newMaterial;
                            item.material.mainTexture = tex;
                        }
                    }
                }
            }
        }

        public void RevertHighlights()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    var rootTile = transform.GetChild(i).GetChild(j);
                    foreach (Transform obj in rootTile)
                    {
                        var renderers = obj.GetComponentsInChildren<Renderer>();
                        foreach (var item in renderers)
                        {
                            if (item.material == null) continue;

                            // Renderers without a saved entry keep their material; restored ones
                            // receive the main texture the highlight material had at this point.
                            if (_originalMaterials.ContainsKey(item.gameObject.GetInstanceID()))
                            {
                                var tex = item.material.mainTexture;
                                item.material = _originalMaterials[item.gameObject.GetInstanceID()];
                                item.material.mainTexture = tex;
                            }
                        }
                    }
                }
            }
            // Clearing lets the next HighlightTiles add the same instance IDs again.
            _originalMaterials.Clear();
        }

        public void ExpandTop()
        {
            // Adds a row at index 0: old row r moves to r + 1 and the new row 0 copies the old top
            // row, so rows [A,B] become [A,A,B].
            int originalHeight = Data.Tiles.GetLength(1);
            int newHeight = originalHeight + 1;
            int width = Data.Tiles.GetLength(0);
            int[,] newTiles = new int[width, newHeight];
            for (int i = 1; i < newHeight; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i - 1];
                }
            }
            for (int i = 0; i < width; i++)
                newTiles[i, 0] = Data.Tiles[i, 0];
            // Door offsets are updated before the tiles so they match the shifted grid;
            // ExpandDoors shifts every door but the North ones with the top edge.
            ExpandDoors(1, 0, 0, 0);
            ApplyNewTiles(newTiles);
        }

        public void ShrinkTop()
        {
            // Drops row 0 and moves every remaining row up one, so rows [A,B,C] become [B,C];
            // doors not on the North edge get Y - 1.
            int originalHeight = Data.Tiles.GetLength(1);
            int newHeight = originalHeight - 1;
            int width = Data.Tiles.GetLength(0);
            int[,] newTiles = new int[width, newHeight];
            for (int i = 0; i < newHeight; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i + 1];
                }
            }

            ExpandDoors(-1, 0, 0, 0);
            ApplyNewTiles(newTiles);
        }

        public void ExpandRight()
        {
            // Appends a column that copies the old last column, so columns [A,B] become [A,B,B];
            // only East-facing doors move out to the new edge.
            int originalWidth = Data.Tiles.GetLength(0);
            int newWidth = originalWidth + 1;
            int height = Data.Tiles.GetLength(1);
            int[,] newTiles = new int[newWidth, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < originalWidth; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i];
                }
            }
            for (int i = 0; i < height; i++)
                newTiles[newWidth - 1, i] = Data.Tiles[originalWidth - 1, i];

            ExpandDoors(0, 1, 0, 0);
            ApplyNewTiles(newTiles);
        }

        public void ShrinkRight()
        {
            // Keeps columns 0 to width - 2, dropping the last one; East-facing doors move X - 1
            // with the edge.
            int originalWidth = Data.Tiles.GetLength(0);
            int newWidth = originalWidth - 1;
            int height = Data.Tiles.GetLength(1);
            int[,] newTiles = new int[newWidth, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < newWidth; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i];
                }
            }

            ExpandDoors(0, -1, 0, 0);
            ApplyNewTiles(newTiles);
        }

        public void ExpandBottom()
        {
            // Appends a row copying the old last row (index newHeight - 2 equals originalHeight -
            // 1); South-facing doors move Y + 1.
            int originalHeight = Data.Tiles.GetLength(1);
            int newHeight = originalHeight + 1;
            int width = Data.Tiles.GetLength(0);
            int[,] newTiles = new int[width, newHeight];
            for (int i = 0; i < originalHeight; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i];
                }
            }
            for (int i = 0; i < width; i++)
                newTiles[i, newHeight - 1] = Data.Tiles[i, newHeight - 2];

            ExpandDoors(0, 0, 1, 0);
            ApplyNewTiles(newTiles);
        }

        public void ShrinkBottom()
        {
            // Drops the last row; only South-facing doors move up one.
            int originalHeight = Data.Tiles.GetLength(1);
            int newHeight = originalHeight - 1;
            int width = Data.Tiles.GetLength(0);
            int[,] newTiles = new int[width, newHeight];
            for (int i = 0; i < newHeight; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    newTiles[j, i] = Data.Tiles[j, i];
                }
            }

            ExpandDoors(0, 0, -1, 0);
            ApplyNewTiles(newTiles);
        }

        public void ExpandLeft()
        {
            // Inserts a new column 0 as a copy of the old column 0 and shifts the rest right, so
            // [A,B] becomes [A,A,B]; doors not facing West get X + 1.
            int originalWidth = Data.Tiles.GetLength(0);
            int newWidth = originalWidth + 1;
            int height = Data.Tiles.GetLength(1);
            int[,] newTiles = new int[newWidth, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 1; j < newWidth; j++)
                {
                    newTiles[j, i] = Data.Tiles[j - 1, i];
                }
            }
            for (int i = 0; i < height; i++)
                newTiles[0, i] = Data.Tiles[0, i];

            ExpandDoors(0, 0, 0, 1);
            ApplyNewTiles(newTiles);
        }

        public void ShrinkLeft()
        {
            // Drops column 0 and shifts the rest left; doors not facing West get X - 1.
            int originalWidth = Data.Tiles.GetLength(0);
            int newWidth = originalWidth - 1;
            int height = Data.Tiles.GetLength(1);
            int[,] newTiles = new int[newWidth, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < newWidth; j++)
                {
                    newTiles[j, i] = Data.Tiles[j + 1, i];
                }
            }

            ExpandDoors(0, 0, 0, -1);
            ApplyNewTiles(newTiles);
        }

        /// <summary>
        /// Arguments are added as offsets (+1 grow, -1 shrink); top and left shift every door but the
        /// ones on that edge, while right and bottom only move doors facing East (1) on X and South (2) on Y.
        /// </summary>
        public void ExpandDoors(int top, int right, int bottom, int left)
        {
            // An East door at (2,1) becomes (3,1) after ExpandLeft and also after ExpandRight. A
            // North door at (1,0) keeps Y = 0 after ExpandTop.
            for (int i = 0; i < Data.Doors.Length; i++)
            {
                //Top and left move every door off that edge: all but North (0) on Y, all but West (3) on X
                if (Data.Doors[i].DirectionIdx != 0)
                    Data.Doors[i].Position.Y += top;
                if (Data.Doors[i].DirectionIdx != 3)
                    Data.Doors[i].Position.X += left;
                //If Right
                if (Data.Doors[i].DirectionIdx == 1)
                {
                    if (right != 0)
                        Data.Doors[i].Position.X += right;
                    //If top or bottom
                }
                else if (Data.Doors[i].DirectionIdx == 2)
                {
                    if (bottom != 0)
                        Data.Doors[i].Position.Y += bottom;
                }
            }
        }

        public void RotateDoors()
        {
            // Reads the tile width after Rotate has stored the turned grid, so that width is the
            // old height H. A door at (x, y) goes to (H - 1 - y, x), and its direction steps once,
            // from North to East and from West back to North.
            for (int i = 0; i < Data.Doors.Length; i++)
            {
                var tempPosX = Data.Doors[i].Position.X;
                //currentPosX = lastPosY
                Data.Doors[i].Position.X = (Data.Tiles.GetLength(0) - 1) - Data.Doors[i].Position.Y;
                //currentPosY = tempPosX
                Data.Doors[i].Position.Y = tempPosX;
                Data.Doors[i].DirectionIdx++;
                if (Data.Doors[i].DirectionIdx > 3)
                    Data.Doors[i].DirectionIdx = 0;
            }
        }

        /// <summary>
        /// Never destroys tile objects: missing rows and tiles are created and marked as preview,
        /// and surplus ones are only hidden, so the hierarchy can be larger than the grid.
        /// </summary>
        public void ApplyNewTiles(int[,] newTiles)
        {
            var width = newTiles.GetLength(0);
            var height = newTiles.GetLength(1);
            for (int i = 0; i < height; i++)
            {
                GameObject rootTile;
                if (i >= transform.childCount)
                {
                    rootTile = new GameObject(i.ToString("D2"));
                    rootTile.transform.SetParent(transform);
                    rootTile.transform.localPosition = Vector3.zero;
                    rootTile.layer = gameObject.layer;
                }
                else
                    rootTile = transform.GetChild(i).gameObject;

                for (int j = 0; j < width; j++)
                {
                    if (j >= rootTile.transform.childCount)
                    {
                        var tile = InstantiateRoomTile(rootTile.transform, j, i, Data.Position);
                        tile.SetAsPreview();
                    }
                }
            }
            // Data.Tiles is replaced only after every needed child exists, because the visibility
            // pass and ApplyWalls index children by the new grid size.
            Data.Tiles = newTiles;
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                // Rows past the new height are hidden as a whole. A tile in a visible row shows
                // only if it is inside the new width and non-zero; for example, width 3 hides tile
                // index 4 of a reused row.
                tileRow.gameObject.SetActive(i < height);
                if (tileRow.gameObject.activeSelf)
                    for (int j = 0; j < tileRow.childCount; j++)
                    {
                        transform.GetChild(i).GetChild(j).gameObject.SetActive(j < width && newTiles[j, i] != 0);
                    }
            }

            ApplyWalls();
        }

        public void Rotate()
        {
            // For an old size W x H, finalTiles is H x W with finalTiles[j, i] = Tiles[i, H - 1 -
            // j]; for example, W = 2, H = 3 gives finalTiles[0, 0] = Tiles[0, 2].
            int originalWidth = Data.Tiles.GetLength(0);
            int originalHeight = Data.Tiles.GetLength(1);

            int[,] transposedTiles = new int[originalHeight,originalWidth];
            int[,] finalTiles = new int[originalHeight,originalWidth];

            // From here on, originalWidth and originalHeight hold the transposed sizes H and W, so
            // the loops below cover the new grid.
            originalWidth = transposedTiles.GetLength(0);
            originalHeight = transposedTiles.GetLength(1);

            //Transpose the data
            for (int i = 0; i < originalHeight; i++)
            {
                for (int j = 0; j < originalWidth; j++)
                {
                    transposedTiles[j, i] = Data.Tiles[i, j];
                }
            }

            for (int i = 0; i < originalHeight; i++)
            {
                for (int j = 0; j < originalWidth; j++)
                {
                    finalTiles[j, i] = transposedTiles[originalWidth - 1 - j, i];
                }
            }

            // Doors are rotated after ApplyNewTiles because RotateDoors reads the new width from
            // Data.Tiles; ApplyWalls then runs again once the door data has changed.
            ApplyNewTiles(finalTiles);
            RotateDoors();
            ApplyWalls();
        }

        public void Move(int byX, int byY)
        {
            // Shifts the room by whole tiles, then places every tile object, hidden ones included,
            // at the new Position plus its column and row index.
            Data.Position.X += byX;
            Data.Position.Y += byY;
            for (int i = 0; i < transform.childCount; i++)
            {
                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    transform.GetChild(i).GetChild(j).localPosition = Container.TileToRealPosition(Data.Position.X + j, Data.Position.Y + i);
                }
            }

            ApplyWalls();
        }

        public void MoveDoor(int doorIdx, int moveDirection)
        {
            var currentDoor = Data.Doors[doorIdx];
            //We need to know if the neighbour of the current door is from the other side
            //Ex:
            // |D-
            // |
            // |-
            //dDetected 
            //-----|
            // Door
            //Can't left from updated door position, so need to get the other side of wall (the others D)
            var nextDoor = GetNeighboringDoor(currentDoor, moveDirection);
            //Can't move, with detected door, so we get the opossite
            if (nextDoor == null)
            {
                // Fallback: the door is looked up from the other side of its wall with the move
                // sign flipped (zero becomes 1), and the result is inverted back to this side.
                var invertedWall = UtilPellano.InvertWall(currentDoor.Position.X, currentDoor.Position.Y, currentDoor.DirectionIdx);
                nextDoor = GetNeighboringDoor(invertedWall, moveDirection <= 0 ? 1 : -1);
                nextDoor = UtilPellano.InvertWall(nextDoor.Position.X, nextDoor.Position.Y, nextDoor.DirectionIdx);
            }
            // The entry is replaced by a new WallTile built from the found wall's coordinates and
            // direction; ApplyWalls then refreshes _walls for the next move.
            Data.Doors[doorIdx] = new WallTile(nextDoor.Position.X, nextDoor.Position.Y, nextDoor.DirectionIdx);
            ApplyWalls();
        }

        /// <summary>
        /// Searches _walls for the next wall along the room edge: either the same-facing wall on
        /// the adjacent tile or, around the corner, a wall on the same tile. A positive move steps
        /// +X on North, +Y on East, -X on South and -Y on West. Find returns the first match; a
        /// zero move, an unknown direction or no match gives null.
        /// </summary>
        private WallTile GetNeighboringDoor(WallTile door, int moveDirection)
        {
            WallTile nextDoor = null;
            //Due Up
            if (door.DirectionIdx == 0)
            {
                //to right
                if (moveDirection > 0)
                {
                    //also can be vice versa
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X + 1 && w.Position.Y == door.Position.Y && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 1)));
                    //to left
                }
                else if (moveDirection < 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X - 1 && w.Position.Y == door.Position.Y && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 3)));
                }
            }
            //Due Right
            else if (door.DirectionIdx == 1)
            {
                //to up
                if (moveDirection > 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X && w.Position.Y == door.Position.Y + 1 && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 2)));
                    //to down
                }
                else if (moveDirection < 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X && w.Position.Y == door.Position.Y - 1 && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 0)));
                }
            }
            //Due Down
            else if (door.DirectionIdx == 2)
            {
                //to right
                if (moveDirection > 0)
                {
                    // South mirrors North: a positive move goes to X - 1 or turns onto the West
                    // side, keeping one turning sense around the room.
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X - 1 && w.Position.Y == door.Position.Y && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 3)));
                    //to left
                }
                else if (moveDirection < 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X + 1 && w.Position.Y == door.Position.Y && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 1)));
                }
            }
            //Due LEFT
            else if (door.DirectionIdx == 3)
            {
                //to up
                if (moveDirection > 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X && w.Position.Y == door.Position.Y - 1 && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 0)));
                    //to down
                }
                else if (moveDirection < 0)
                {
                    nextDoor = _walls.Find(w => ((w.Position.X == door.Position.X && w.Position.Y == door.Position.Y + 1 && w.DirectionIdx == door.DirectionIdx) ||
                                                (w.Position.X == door.Position.X && w.Position.Y == door.Position.Y && w.DirectionIdx == 2)));
                }
            }

            return nextDoor;
        }

        private RoomTileController InstantiateRoomTile(Transform root, int x, int y, TilePositionData tilePos)
        {
            // World placement uses the grid index plus the room position, while the tile is named
            // and initialised with its local grid index, for example "03x01" for x = 3, y = 1.
            var position = Container.TileToRealPosition(x + tilePos.X, y + tilePos.Y);
            var roomTile = UtilGeneral.InstantiateObject(Container.RoomTilePrefab, root, position);
            roomTile.name = x.ToString("D2") + "x" + y.ToString("D2");

            var obj = roomTile.GetComponent<RoomTileController>();
            obj.Initialize(this, x, y);
            return obj;
        }

        public void SetActiveCollider(bool isEnabled)
        {
            // Covers every tile object, hidden ones too, so OnDragEnd re-enables every collider
            // that OnDragStart turned off.
            for (int i = 0; i < transform.childCount; i++)
            {
                for (int j = 0; j < transform.GetChild(i).childCount; j++)
                {
                    transform.GetChild(i).GetChild(j).GetComponent<BoxCollider>().enabled = isEnabled;
                }
            }
        }

        public void ChangeWallVisibility(int angleIdx)
        {
            // Only tiles active in the hierarchy are updated; hidden tiles keep their previous
            // wall visibility until this runs again while they are shown.
            for (int i = 0; i < transform.childCount; i++)
            {
                var tileRow = transform.GetChild(i);
                for (int j = 0; j < tileRow.childCount; j++)
                {
                    if (tileRow.GetChild(j).gameObject.activeInHierarchy)
                        tileRow.GetChild(j).GetComponent<RoomTileController>().ChangeWallVisibility(angleIdx);
                }
            }
        }
    }
}
