/*
 * Scene component that holds a map's areas, hotspots, start and camera positions, route and bomb
 * sites. On Awake it gathers each site's center area and registers itself with MatchController.
 */
using System.Collections.Generic;
using TELVILIO;
using UnityEngine;

namespace TELVILIO
{
    public class DataMap : MonoBehaviour
    {
        public bool BombEnabled;
        public List<NavMeshLink> NavMeshLinkList;

        public List<MatchArea> AreaList;
        public List<Hotspot> HotspotList;
        public List<Transform> TRStartPositions;
        public List<Transform> CTStartPositions;
        public List<Transform> SpawnCamPositions;
        
        public MatchRoute Route;

        [Header("Bomb Data")]
        public DataBomb BombA;
        public DataBomb BombB;
        public List<DataBomb> BombList;
        public MatchWaypoint TerroristWaypoint;

        /// <summary>
        /// Not serialized and filled in Awake, so it lists the center areas of BombList in BombList
        /// order.
        /// </summary>
        [System.NonSerialized]
        public List<MatchArea> BombAreaList;
        
        private void Awake()
        {
            this.BombAreaList = new List<MatchArea>();
            foreach (DataBomb bomb in this.BombList) {
                this.BombAreaList.Add(bomb.BombCenter.Area);
            }
            
            MatchController.Instance.SetMap(this);
        }

        /// <summary>
        /// Side 0 returns BombA, and any other value, including a negative one, returns BombB.
        /// </summary>
        public DataBomb GetDataBomb(int side)
        {
            if (side == 0) {
                return this.BombA;
            } else {
                return this.BombB;
            }
        }
        
        /// <summary>
        /// Editor context-menu action that recalculates the route distances.
        /// </summary>
        [ContextMenu("RecalculateRoadDistance")]
        public void RecalculateRoadDistance()
        {
            this.Route.RecalculateDistance(); 
            Debug.Log("Recalculate Completed!");
        }
    }
}
