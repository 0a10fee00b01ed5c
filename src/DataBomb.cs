/*
 * Serialized data for one bomb site: its center waypoint, camp spots, neighbouring areas, skirmish
 * points, each side's initial routes and a defend zone.
 */
using System.Collections.Generic;
using TELVILIO;
using UnityEngine;

namespace TELVILIO
{
    public class DataBomb : MonoBehaviour
    {
        public MatchWaypoint BombCenter;
        public List<SpotCamp> BombCampSpots;
        public List<MatchArea> NeighbourAreas;
        public List<MatchWaypoint> BombSkirmishPoint;
        public List<DataRoute> TerroristInitialRoutes;
        public List<DataRoute> CounterInitialRoutes;

        public GameObject ZoneDefend;
    }
}
