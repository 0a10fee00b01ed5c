/*
 * Editor helper that, from its context menu, computes a route from this object's position to
 * TargetArea over the map's route data and stores the points in RouteResult for inspection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class HelperRoute : MonoBehaviour 
    {
        public DataMap Map;
        public MatchArea TargetArea;
        public List<Vector3> RouteResult;

        [ContextMenu("Calculate Route")]
        public void CalculateRoute()
        {
            RouteResult = UtilMatch.GetAreaRoute(transform.position, TargetArea, Map.Route);
        }
    }
}
