/*
 * Built either in code through the full constructor or from deserialized data, where setting
 * RootPositionData converts a list of numbers into RootPosition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO {
	/// <summary>
	/// One pellano expansion step: where the new area sits, its door and what it costs.
	/// </summary>
	public class GamePellanoExpansionData {
		private List<float> _rootPositionData;

		public GamePellanoExpansionData() {
		}

		public GamePellanoExpansionData(Vector3 rootPos, int tileSize, WallTile door, int areaIdx, int cost) {
			this.RootPosition = rootPos;
			this.BaseTileSize = tileSize;
			this.BaseDoor = door;
			this.OutAreaIdx = areaIdx;
			this.UpgradeCost = cost;
		}

		public Vector3 RootPosition {
			get;
			private set;
		}

		/// <summary>
		/// Write-only, so it serves only as input. It needs at least three entries, read as x, y
		/// and z, or the indexing throws.
		/// </summary>
		public List<float> RootPositionData {
			set {
				_rootPositionData = value;
				this.RootPosition = new Vector3(_rootPositionData[0], _rootPositionData[1], _rootPositionData[2]);
			}
		}

		public int BaseTileSize;
		public WallTile BaseDoor;
		public int OutAreaIdx;
		public int UpgradeCost;
		public int UnlockLevel;
	}
}
