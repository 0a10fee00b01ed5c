using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// Room data keyed by RoomID; the tile layout is built when TileConfig is set.
	/// </summary>
	public class GamePellanoRoomData: BaseDataSystem {
		public class TileConfigClass {
			public SizeData Size;
			public List<int> Component;
		}

		public class SizeData {
			public int Width;
			public int Height;
		}

		public string RoomID;
		public string Name;
		public TilePositionData PivotTile;
		public WallTile[] Doors;
		public int LevelUnlock;
		public int Cost;
		public bool IsPremium;

		private TileConfigClass _tileConfig;

		public GamePellanoRoomData() {
			this.PivotTile = new TilePositionData();
		}

		public string DataID {
			get { return RoomID; }
		}

		/// <summary>
		/// Setting this rebuilds BaseTiles from the flat Component list.
		/// </summary>
		public TileConfigClass TileConfig {
			get { return _tileConfig; }
			set {
				this._tileConfig = value;
				this.BaseTiles = new int[value.Size.Width, value.Size.Height];

				// Components fill Width columns row by row: index i goes to x = i % Width, y = i / Width,
				// so e.g. with Width 2 index 5 lands at (1, 2). Width * Height must cover the count,
				// or this throws.
				for(int i = 0; i < value.Component.Count; i++) {
					int nTiletype = value.Component[i];
					int nYPos = Mathf.FloorToInt(i / value.Size.Width);
					int nXPos = i % value.Size.Width;
					this.BaseTiles[nXPos, nYPos] = nTiletype;
				}
			}
		}

		public int[,] BaseTiles {
			get;
			private set;
		}
	}
}
