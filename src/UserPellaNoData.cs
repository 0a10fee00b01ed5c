/*
 * Holds serializable data for a user's game house: its progress values and its rooms, each with a
 * position, a pivot, a tile grid, door wall tiles, and floor and wall IDs. A room can be built
 * from a GamePellanoRoomData with the default floor and wall, compared with another room through
 * IsChanged, checked for doors, and copied with Clone.
 */
using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// User game house data.
	/// </summary>
	public class UserPellaNoData
	{
		public int CurrentPoint;
		public int Level;
		public int MaxLevel;
	}

	/// <summary>
	/// Class that hold data for the spawned game house room.
	/// </summary>
	public class UserPellaNoRoomData
	{
		public const string DefaultFloorID = "OBL0001";
		public const string DefaultWallID = "OBW0001";

		public string RoomID;
		/// <summary>
		/// Initialized here so a room built with the parameterless constructor has non-null
		/// positions for IsChanged and Clone.
		/// </summary>
		public TilePositionData Position = new TilePositionData();
		public TilePositionData PivotTile = new TilePositionData();
		public int[,] Tiles;
		public WallTile[] Doors;
		public string FloorID;
		public string WallID;

		public UserPellaNoRoomData()
		{
		}

		/// <summary>
		/// Doors are rebuilt as new WallTile objects from the source's door positions and
		/// directions.
		/// </summary>
		public UserPellaNoRoomData (GamePellanoRoomData fromData)
		{
			this.RoomID = fromData.DataID;
			this.Tiles = fromData.BaseTiles;
			this.PivotTile = fromData.PivotTile;
			this.Doors = new WallTile[fromData.Doors.Length];
			for (int i = 0; i < fromData.Doors.Length; i++)
			{
				this.Doors[i] = new WallTile(fromData.Doors[i].Position.X, fromData.Doors[i].Position.Y, fromData.Doors[i].DirectionIdx);
			}
			this.FloorID = DefaultFloorID;
			this.WallID = DefaultWallID;
		}

		/// <summary>
		/// Compares the scalar fields and the array sizes first, so the element loops below run
		/// only when both rooms have the same door count and grid size. For example, a 4x5 grid
		/// against a 4x6 grid returns true before any tile is read.
		/// </summary>
		public static bool IsChanged(UserPellaNoRoomData before, UserPellaNoRoomData after)
		{
			if (before.RoomID != after.RoomID
			        || before.FloorID != after.FloorID
			        || before.WallID != after.WallID
			        || before.Position.X != after.Position.X
			        || before.Position.Y != after.Position.Y
			        || before.PivotTile.X != after.PivotTile.X
			        || before.PivotTile.Y != after.PivotTile.Y
			        || before.Tiles.GetLength(0) != after.Tiles.GetLength(0)
			        || before.Tiles.GetLength(1) != after.Tiles.GetLength(1)
			        || before.Doors.GetLength(0) != after.Doors.GetLength(0))
			{
				return true;
			}

			// Check Doors
			for (int i = 0; i < after.Doors.Length; i++)
			{
				// Doors are compared by index, so the same doors in a different order count as a
				// change.
				if (after.Doors[i].Position.X != before.Doors[i].Position.X
				    || after.Doors[i].Position.Y != before.Doors[i].Position.Y
				    || after.Doors[i].DirectionIdx != before.Doors[i].DirectionIdx)
				{
					return true;
				}
			}

			// Check Base Tiles
			for (int i = 0; i < after.Tiles.GetLength(0); i++)
			{
				for (int j = 0; j < after.Tiles.GetLength(1); j++)
				{
					if (after.Tiles[i, j] != before.Tiles[i, j])
					{
						return true; // base tiles are different
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether this instance is having door the specified tileX tileY directionIdx.
		/// </summary>
		/// <returns><c>true</c> if this instance is having door the specified tileX tileY directionIdx; otherwise, <c>false</c>.</returns>
		/// <param name="tileX">Tile x.</param>
		/// <param name="tileY">Tile y.</param>
		/// <param name="directionIdx">Direction index.</param>
		public bool IsHaveDoor(int tileX, int tileY, int directionIdx)
		{
			// A null or empty door array means there is no door.
			if (this.Doors != null && this.Doors.Length > 0)
			{
				for (int i = 0; i < this.Doors.Length; i++)
				{
					if (tileX == Doors[i].Position.X
					    && tileY == Doors[i].Position.Y
					    && directionIdx == Doors[i].DirectionIdx)
					{
						return true;
					}
				}
			}
			return false;
		}

		public UserPellaNoRoomData Clone()
		{
			var userRoomDatum = ((UserPellaNoRoomData) this.MemberwiseClone());
			userRoomDatum.Position = new TilePositionData(this.Position.X, this.Position.Y);
			userRoomDatum.PivotTile = new TilePositionData(this.PivotTile.X, this.PivotTile.Y);
			// Cloning an int[,] copies its values, so tile edits in the copy leave the original
			// unchanged.
			userRoomDatum.Tiles = this.Tiles.Clone() as int[,];
			userRoomDatum.Doors = this.Doors.Clone() as WallTile[];
			
			return userRoomDatum;
		}
	}

	public class WallTile
	{
		public TilePositionData Position;
		public int DirectionIdx;

		public WallTile()
		{
			this.Position = new TilePositionData(0, 0);
		}

		public WallTile(int x, int y, int directionIdx)
		{
			this.Position = new TilePositionData(x, y);
			this.DirectionIdx = directionIdx;
		}
	}
}
