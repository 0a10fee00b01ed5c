/*
 * Holds the active outside area, placed and loaded furniture grouped by category, level, remaining
 * points, unlocked rooms and player limits.
 */
using UnityEngine;
using System.Collections.Generic;
namespace TELVILIO
{
	public class PellanoModel: MonoBehaviour
	{

        public UnityEngine.GameObject[] OutsideAreaPrefabs;

        [HideInInspector]
        public PellanoOutAreaModel CurrentOutsideArea;

        public UnityEngine.GameObject FurnitureContainer;

	    public List<FurnitureModel> FurnitureModelPlaced;
	    public int CurrentLevel;
	    public int CurrentRemainingPoint;
	    public List<string> RoomUnlockedID;
	    public int MaxPlayerInPellano;
	    public int MaxOwnedPlayer;
        public Dictionary<string, FurnitureModel> FurnitureLoaded;

        public List<FurnitureModel> FurnitureValidStamina;
        public List<FurnitureModel> FurnitureValidSynergy;
        public List<FurnitureModel> FurnitureValidOthers;
        public List<FurnitureModel> FurnitureSteril;
        public List<FurnitureModel> FurnitureTogether;

        /// <summary>
        /// Both properties read CurrentOutsideArea, so it must be set before they are used.
        /// </summary>
        public Transform Entrance { get { return CurrentOutsideArea.Entrance; } }
		public Transform Spawn { get { return CurrentOutsideArea.SpawnPoint; } }

	}

}
