/*
 * Scene component pairing a map with a list of waypoints and a color.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO
{
public class DataRoute : MonoBehaviour
{
	
	public DataMap Map ;
	public List<MatchWaypoint> RouteStep ;
	public Color RouteColor ;
	
}

}
