/*
 * Builds one tile of a room in 3D from child objects addressed by index, and ApplyWalls decides
 * which of them appear from neighbouring tiles in the room and in the base grid. Directions 0 to 3
 * are top (y − 1), right (x + 1), bottom (y + 1) and left (x − 1). The code treats child 0 as the
 * floor, 1 to 4 as the walls for those directions, 5 to 8 as outer corners and 9 to 12 as inner
 * corners. SetAsPreview appends preview parts from index 13, and more than 13 children means
 * preview mode. Initialize must run first; ApplyWalls then fills flags that ChangeWallVisibility
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
  public class RoomTileController : MonoBehaviour
  {
    private const string PreviewFloorName = "3D Assets/Pellano/Floors/GH_Floor_Build";
    private const string PreviewWallName = "3D Assets/Pellano/Walls/GH_Wall_Build";
    private const string PreviewDoorName = "3D Assets/Pellano/Doors/Build_Door";

    /// <summary>
    /// Coordinates of this tile inside its room's tile grid.
    /// </summary>
    public TilePositionData Position { get; private set; }
    public TilePositionData BasePosition
    {
      get
      {
        // Room offset plus local position; a room at (4, 2) and a tile at (1, 3) give the base
        // position (5, 5).
        return new TilePositionData(_room.Data.Position.X + Position.X, _room.Data.Position.Y + Position.Y);
      }
    }

    RoomModel _room;
    /// <summary>
    /// Starts true so ApplyWalls shows wall sub-child 3 on open sides before ChangeWallVisibility
    /// has run.
    /// </summary>
    bool[] _isDirVisibles = new bool[] { true, true, true, true };
    /// <summary>
    /// Filled by ApplyWalls in normal mode and read by ChangeWallVisibility to keep door sides
    /// open.
    /// </summary>
    bool[] _isDirHaveDoors = new bool[4];
    /// <summary>
    /// Whether the tile sits on the base border for each direction; set at the start of ApplyWalls.
    /// </summary>
    bool[] _isDirOnEdges = new bool[4];

    public void Initialize(RoomModel room, int x, int y)
    {
      _room = room;
      Position = new TilePositionData(x, y);
      
      string floorName = "3D Assets/Pellano/Floors/GH_Floor_01";
      string wallName = "3D Assets/Pellano/Walls/GH_Wall_00";
      string cornerWallName = "3D Assets/Pellano/Walls/GH_Corner_Middle_00";
      string innerCormerName = "3D Assets/Pellano/Walls/GH_Corner_Middle_Inside_00";
      // Creation order fixes the child indices used throughout this class, so adding or reordering
      // objects here shifts every GetChild call.
      UtilGeneral.InstantiateObject(floorName, transform, Vector3.zero);
      GameObject wall;
      // Walls at 180, 270, 0 and 90 degrees become children 1 to 4, for the top, right, bottom and
      // left directions.
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(wallName));
      wall.transform.SetParent(transform, false);
      //change layer to 3d environment
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 180, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(wallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 270, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(wallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 0, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(wallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 90, 0)));

      // Outer corners become children 5 to 8, which ApplyWalls pairs with top-right, bottom-right,
      // bottom-left and top-left.
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(cornerWallName));
      wall.transform.SetParent(transform, false);
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 270, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(cornerWallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 0, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(cornerWallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 90, 0)));
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(cornerWallName));
      wall.transform.SetParent(transform, false);
      wall.layer = LayerMask.NameToLayer("3D Environment");
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 180, 0)));

      // Inner corners become children 9 to 12 and start hidden; ApplyWalls enables them per tile.
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(innerCormerName));
      wall.transform.SetParent(transform, false);
      wall.transform.localPosition = new Vector3(0,0,3);
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 0, 0)));
      wall.SetActive(false);
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(innerCormerName));
      wall.transform.SetParent(transform, false);
      wall.transform.localPosition = new Vector3(0, 0, -3);
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, -90, 0)));
      wall.SetActive(false);
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(innerCormerName));
      wall.transform.SetParent(transform, false);
      wall.transform.localPosition = new Vector3(0, 0, -3);
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 180, 0)));
      wall.SetActive(false);
      wall = (GameObject)Instantiate(Resources.Load<GameObject>(innerCormerName));
      wall.transform.SetParent(transform, false);
      wall.transform.localPosition = new Vector3(0, 0, 3);
      wall.transform.rotation = Quaternion.Euler((new Vector3(0, 90, 0)));
      wall.SetActive(false);
    }

    public void SetAsPreview()
    {
      // Raised by 0.001 so the preview floor does not share a plane with the regular floor.
      UtilGeneral.InstantiateObject(PreviewFloorName, transform, Vector3.up * 0.001f);

      GameObject wall = UtilGeneral.InstantiateObject(PreviewWallName, transform, Vector3.zero);
      wall.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
      // Each preview wall, children 14 to 17, copies the current active state of regular wall 1 to
      // 4.
      wall.SetActive(transform.GetChild(1).gameObject.activeSelf);

      wall = UtilGeneral.InstantiateObject(PreviewWallName, transform, Vector3.zero);
      wall.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
      wall.SetActive(transform.GetChild(2).gameObject.activeSelf);

      wall = UtilGeneral.InstantiateObject(PreviewWallName, transform, Vector3.zero);
      wall.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
      wall.SetActive(transform.GetChild(3).gameObject.activeSelf);

      wall = UtilGeneral.InstantiateObject(PreviewWallName, transform, Vector3.zero);
      wall.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
      wall.SetActive(transform.GetChild(4).gameObject.activeSelf);

      // Preview doors become children 18 to 21, with the same rotations as the walls.
      GameObject door = UtilGeneral.InstantiateObject(PreviewDoorName, transform, Vector3.zero);
      door.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
      door = UtilGeneral.InstantiateObject(PreviewDoorName, transform, Vector3.zero);
      door.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
      door = UtilGeneral.InstantiateObject(PreviewDoorName, transform, Vector3.zero);
      door.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
      door = UtilGeneral.InstantiateObject(PreviewDoorName, transform, Vector3.zero);
      door.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));

      // A side shows a door if either the room data (local coordinates) or the container (base
      // coordinates) has one there.
      for (int i = 0; i < 4; i++)
        transform.GetChild(18 + i).gameObject.SetActive(_room.Data.IsHaveDoor(Position.X, Position.Y, i)
          || _room.Container.IsHaveDoor(BasePosition.X, BasePosition.Y, i));

      // The regular children are hidden last, because the preview walls above read their active
      // state.
      for (int i = 0; i < 13; i++)
        transform.GetChild(i).gameObject.SetActive(false);
    }

    public void CancelPreview()
    {
      if (transform.childCount > 13)
      {
        // Removing from the end keeps lower indices valid, and DestroyImmediate lowers childCount
        // at once, so a following ApplyWalls sees normal mode.
        for (int i = transform.childCount - 1; i >= 13; i--)
        {
          DestroyImmediate(transform.GetChild(i).gameObject);
        }
      }
    }

    /// <summary>
    /// Sets which parts of this tile show and returns the wall sides that face empty room cells.
    /// Each side is paired with the matching side of the neighbour tile when that neighbour lies
    /// inside the room grid. isCutHalf switches on the cut-half rules for wall sub-children and
    /// outer corners.
    /// </summary>
    public List<WallTile> ApplyWalls(bool isCutHalf)
    {
      List<WallTile> insideWalls = new List<WallTile>();

      int localX = Position.X;
      int globalX = BasePosition.X;
      int localY = Position.Y;
      int globalY = BasePosition.Y;

      // Example: with a BaseTileWidth of 10, only a globalX of 9 marks the right side as an edge.
      _isDirOnEdges[0] = globalY == 0;
      _isDirOnEdges[1] = globalX == _room.Container.BaseTileWidth - 1;
      _isDirOnEdges[2] = globalY == _room.Container.BaseTileHeight - 1;
      _isDirOnEdges[3] = globalX == 0;

      bool[] isDirEmptyCells = new bool[4];
      // The room's children are rows by y, and their children are tiles by x. A side counts as
      // empty when it leaves the room grid or the neighbour is inactive. The bounds test comes
      // first, so GetChild is not reached out of range.
      isDirEmptyCells[0] = (localY == 0) || !_room.transform.GetChild(localY - 1).GetChild(localX).gameObject.activeInHierarchy;
      isDirEmptyCells[1] = (localX == _room.Data.Tiles.GetLength(0) - 1) || !_room.transform.GetChild(localY).GetChild(localX + 1).gameObject.activeInHierarchy;
      isDirEmptyCells[2] = (localY == _room.Data.Tiles.GetLength(1) - 1) || !_room.transform.GetChild(localY + 1).GetChild(localX).gameObject.activeInHierarchy;
      isDirEmptyCells[3] = (localX == 0) || !_room.transform.GetChild(localY).GetChild(localX - 1).gameObject.activeInHierarchy;

      for (int i = 0; i < 4; i++)
      {
        if (isDirEmptyCells[i])
        {
          // Example: tile (2, 3) in a room 5 wide with an empty right side adds (2, 3, 1) and,
          // since (3, 3) is in range, the neighbour's left side (3, 3, 3).
          insideWalls.Add(new WallTile(localX, localY, i));

          if (i == 0 && localY > 0)
            insideWalls.Add(new WallTile(localX, localY - 1, 2));
          else if (i == 1 && localX < _room.Data.Tiles.GetLength(0) - 1)
            insideWalls.Add(new WallTile(localX + 1, localY, 3));
          else if (i == 2 && localY < _room.Data.Tiles.GetLength(1) - 1)
            insideWalls.Add(new WallTile(localX, localY + 1, 0));
          else if (i == 3 && localX > 0)
            insideWalls.Add(new WallTile(localX - 1, localY, 1));
        }

        bool isOutsideEmptyCell;
        // True only when the base cell beyond this side exists and GetBaseTile returns 0; on the
        // base border it is false.
        if (i == 0)
          isOutsideEmptyCell = (globalY > 0 && _room.Container.GetBaseTile(globalX, globalY - 1) == 0);
        else if (i == 1)
          isOutsideEmptyCell = (globalX < _room.Container.BaseTileWidth - 1 && _room.Container.GetBaseTile(globalX + 1, globalY) == 0);
        else if (i == 2)
          isOutsideEmptyCell = (globalY < _room.Container.BaseTileHeight - 1 && _room.Container.GetBaseTile(globalX, globalY + 1) == 0);
        else
          isOutsideEmptyCell = (globalX > 0 && _room.Container.GetBaseTile(globalX - 1, globalY) == 0);

        // The regular floor shows only outside preview mode.
        transform.GetChild(0).gameObject.SetActive(transform.childCount <= 13);
        if (transform.childCount <= 13)
        {
          transform.GetChild(i + 1).gameObject.SetActive(isDirEmptyCells[i]);
          if (isDirEmptyCells[i])
          {
            // Sub-children 1 and 3 start on for an open side, and 3 also follows the side's
            // visibility flag.
            transform.GetChild(i + 1).GetChild(1).gameObject.SetActive(true);
            transform.GetChild(i + 1).GetChild(3).gameObject.SetActive(_isDirVisibles[i]);

            // In cut-half mode, sub-children 4 to 7 appear only when the base cell beyond is not
            // empty, which includes the base border; 6 and 7 also need the side to be visible.
            if (isCutHalf)
            {
              transform.GetChild(i + 1).GetChild(4).gameObject.SetActive(!isOutsideEmptyCell);
              transform.GetChild(i + 1).GetChild(5).gameObject.SetActive(!isOutsideEmptyCell);
              transform.GetChild(i + 1).GetChild(6).gameObject.SetActive(!isOutsideEmptyCell && _isDirVisibles[i]);
              transform.GetChild(i + 1).GetChild(7).gameObject.SetActive(!isOutsideEmptyCell && _isDirVisibles[i]);
            }

            // Door sides hide sub-children 1, 3, 5 and 7.
            _isDirHaveDoors[i] = _room.Data.IsHaveDoor(localX, localY, i) || _room.Container.IsHaveDoor(globalX, globalY, i);
            if (_isDirHaveDoors[i])
            {
              transform.GetChild(i + 1).GetChild(1).gameObject.SetActive(false);
              transform.GetChild(i + 1).GetChild(3).gameObject.SetActive(false);

              transform.GetChild(i + 1).GetChild(5).gameObject.SetActive(false);
              transform.GetChild(i + 1).GetChild(7).gameObject.SetActive(false);
            }
          }
        }
        else
        {
          // In preview mode only the preview wall (i + 14) and the preview door (i + 18) for this
          // side are updated.
          transform.GetChild(i + 14).gameObject.SetActive(isDirEmptyCells[i]);
          transform.GetChild(i + 18).gameObject.SetActive(isDirEmptyCells[i]
           && (_room.Data.IsHaveDoor(localX, localY, i) || _room.Container.IsHaveDoor(globalX, globalY, i)));
        }
      }

      if (transform.childCount <= 13)
      {
        // A corner counts as outside when the tile sits on that base corner, or when both base
        // neighbours meeting there are non-zero; top-right, for example, needs the right and top
        // cells set.
        bool isOutsideTopRight = (globalX == _room.Container.BaseTileWidth - 1 && globalY == 0)
            || (globalX < _room.Container.BaseTileWidth - 1 && globalY > 0
              && _room.Container.GetBaseTile(globalX + 1, globalY) != 0
              && _room.Container.GetBaseTile(globalX, globalY - 1) != 0);

        bool isOutsideBottomRight = (globalX == _room.Container.BaseTileWidth - 1 && globalY == _room.Container.BaseTileHeight - 1)
            || (globalX < _room.Container.BaseTileWidth - 1 && globalY < _room.Container.BaseTileHeight - 1
              && _room.Container.GetBaseTile(globalX + 1, globalY) != 0
                && _room.Container.GetBaseTile(globalX, globalY + 1) != 0);

        bool isOutsideBottomLeft = (globalX == 0 && globalY == _room.Container.BaseTileHeight - 1)
            || (globalX > 0 && globalY < _room.Container.BaseTileHeight - 1
              && _room.Container.GetBaseTile(globalX - 1, globalY) != 0
              && _room.Container.GetBaseTile(globalX, globalY + 1) != 0);

        bool isOutsideTopLeft = (globalX == 0 && globalY == 0)
            || (globalX > 0 && globalY > 0
              && _room.Container.GetBaseTile(globalX - 1, globalY) != 0
              && _room.Container.GetBaseTile(globalX, globalY - 1) != 0);

        // An outer corner shows when both of its sides are open and, in cut-half mode, its outside
        // test holds.
        transform.GetChild(5).gameObject.SetActive(isDirEmptyCells[0] && isDirEmptyCells[1] && (!isCutHalf || isOutsideTopRight));
        transform.GetChild(6).gameObject.SetActive(isDirEmptyCells[1] && isDirEmptyCells[2] && (!isCutHalf || isOutsideBottomRight));
        transform.GetChild(7).gameObject.SetActive(isDirEmptyCells[2] && isDirEmptyCells[3] && (!isCutHalf || isOutsideBottomLeft));
        transform.GetChild(8).gameObject.SetActive(isDirEmptyCells[3] && isDirEmptyCells[0] && (!isCutHalf || isOutsideTopLeft));

        // Inner corners are reset first, then re-enabled from the walls of the diagonal tiles.
        transform.GetChild(9).gameObject.SetActive(false);
        transform.GetChild(10).gameObject.SetActive(false);
        transform.GetChild(11).gameObject.SetActive(false);
        transform.GetChild(12).gameObject.SetActive(false);

        if (transform.GetChild(1).gameObject.activeSelf)
        {
          // Example: with the top wall shown, a right wall on the up-left diagonal tile enables
          // child 12, the top-left inner corner.
          if (_room.IsHaveWall(localX - 1, localY - 1, 1))
            transform.GetChild(12).gameObject.SetActive(true);
          if (_room.IsHaveWall(localX + 1, localY - 1, 3))
            transform.GetChild(9).gameObject.SetActive(true);
        }
        if (transform.GetChild(2).gameObject.activeSelf)
        {
          if (_room.IsHaveWall(localX + 1, localY - 1, 2))
            transform.GetChild(9).gameObject.SetActive(true);
          if (_room.IsHaveWall(localX + 1, localY + 1, 0))
            transform.GetChild(10).gameObject.SetActive(true);
        }
        if (transform.GetChild(3).gameObject.activeSelf)
        {
          if (_room.IsHaveWall(localX - 1, localY + 1, 1))
            transform.GetChild(11).gameObject.SetActive(true);
          if (_room.IsHaveWall(localX + 1, localY + 1, 3))
            transform.GetChild(10).gameObject.SetActive(true);
        }
        if (transform.GetChild(4).gameObject.activeSelf)
        {
          if (_room.IsHaveWall(localX - 1, localY - 1, 2))
            transform.GetChild(12).gameObject.SetActive(true);
          if (_room.IsHaveWall(localX - 1, localY + 1, 0))
            transform.GetChild(11).gameObject.SetActive(true);
        }
      }

      return insideWalls;
    }

    public void ChangeWallpaper(Material insideMat)
    {
      // Starts at 1 to skip the floor and also reaches preview children; renderers whose object
      // name contains "Out" are left for ChangeOutsideWallpaper.
      for (int i = 1; i < transform.childCount; i++)
      {
        Renderer[] childRenderers = transform.GetChild(i).GetComponentsInChildren<Renderer>();
        foreach (Renderer r in childRenderers)
        {
          if (r.material != null)
          {
            if (r.gameObject.name.Contains("Out"))
            {
              continue;
            }
            r.material = insideMat;
          }
        }
      }
    }

    public void ChangeOutsideWallpaper(Material outsideMat)
    {
      for (int i = 1; i < transform.childCount; i++)
      {
        Renderer[] childRenderers = transform.GetChild(i).GetComponentsInChildren<Renderer>();
        foreach (Renderer r in childRenderers)
        {
          // The inverse of the filter in ChangeWallpaper: only renderers with "Out" in their
          // object name change.
          if (r.material != null && r.gameObject.name.Contains("Out"))
          {
            r.material = outsideMat;
          }
        }
      }
    }

    public void ChangeFloorTile(Material newTile)
    {
      // Only child 0 is recoloured, so a preview floor at index 13 keeps its material.
      Renderer[] childRenderers = transform.GetChild(0).GetComponentsInChildren<Renderer>();
      foreach (Renderer r in childRenderers)
      {
        if (r.material != null)
        {
          r.material = newTile;
        }
      }
    }

    /// <summary>
    /// Changes the wall visibility.
    /// </summary>
    /// <param name="angleIdx"> Wall will be presented based on the following number :
    /// | 7 |  0 |  1 |
    /// | 6 | -1 |  2 |
    /// | 5 |  4 |  3 |
    /// </param>
    public void ChangeWallVisibility(int angleIdx)
    {
      // An angleIdx of -1 shows every side. Otherwise a side stays visible only if it is on the
      // base edge and the angle is not one of the three on that side of the grid above. Example:
      // angle 2 on the base's top-right tile keeps the top visible but hides the right.
      _isDirVisibles[0] = (angleIdx == -1);
      _isDirVisibles[1] = (angleIdx == -1);
      _isDirVisibles[2] = (angleIdx == -1);
      _isDirVisibles[3] = (angleIdx == -1);

      _isDirVisibles[0] |= _isDirOnEdges[0] && (angleIdx != 7 && angleIdx != 0 && angleIdx != 1);
      _isDirVisibles[1] |= _isDirOnEdges[1] && (angleIdx != 1 && angleIdx != 2 && angleIdx != 3);
      _isDirVisibles[2] |= _isDirOnEdges[2] && (angleIdx != 3 && angleIdx != 4 && angleIdx != 5);
      _isDirVisibles[3] |= _isDirOnEdges[3] && (angleIdx != 5 && angleIdx != 6 && angleIdx != 7);

      for (int i = 0; i < _isDirVisibles.Length; i++)
      {
        // Uses regular walls 1 to 4, and the door checks depend on _isDirHaveDoors from the last
        // ApplyWalls.
        Transform t = transform.GetChild(i + 1);

        t.GetChild(2).gameObject.SetActive(_isDirVisibles[i]);
        t.GetChild(3).gameObject.SetActive(_isDirVisibles[i] && !_isDirHaveDoors[i]);

        // Sub-children 6 and 7 follow 4 and 5, so they stay off wherever ApplyWalls turned those
        // off.
        t.GetChild(6).gameObject.SetActive(_isDirVisibles[i] && t.GetChild(4).gameObject.activeSelf);
        t.GetChild(7).gameObject.SetActive(_isDirVisibles[i] && !_isDirHaveDoors[i] && t.GetChild(5).gameObject.activeSelf);
      }

      // Sub-child 1 of each outer and inner corner needs both adjacent sides to be visible.
      transform.GetChild(5).GetChild(1).gameObject.SetActive(_isDirVisibles[0] && _isDirVisibles[1]);
      transform.GetChild(6).GetChild(1).gameObject.SetActive(_isDirVisibles[1] && _isDirVisibles[2]);
      transform.GetChild(7).GetChild(1).gameObject.SetActive(_isDirVisibles[2] && _isDirVisibles[3]);
      transform.GetChild(8).GetChild(1).gameObject.SetActive(_isDirVisibles[3] && _isDirVisibles[0]);
      
      transform.GetChild(9).GetChild(1).gameObject.SetActive(_isDirVisibles[0] && _isDirVisibles[1]);
      transform.GetChild(10).GetChild(1).gameObject.SetActive(_isDirVisibles[1] && _isDirVisibles[2]);
      transform.GetChild(11).GetChild(1).gameObject.SetActive(_isDirVisibles[2] && _isDirVisibles[3]);
      transform.GetChild(12).GetChild(1).gameObject.SetActive(_isDirVisibles[3] && _isDirVisibles[0]);
    }

    void OnClick()
    {
      // Input messages on this tile go to the owning room, and the drag start passes this tile's
      // local coordinates.
      _room.OnClick();
    }

    void OnDragStart()
    {
      _room.OnDragStart(Position.X, Position.Y);
    }

    void OnDrag(Vector2 delta)
    {
      _room.OnDrag(delta);
    }

    void OnDragEnd()
    {
      _room.OnDragEnd();
    }
  }
}
