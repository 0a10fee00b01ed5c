/*
 * Scene component grouping waypoints under a named area. Its MarkArea context-menu action sets
 * Area on every listed waypoint and on MainWaypoint.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
public class MatchArea : MonoBehaviour
{
	public string AreaName;
	public MatchWaypoint MainWaypoint;

	public List<MatchWaypoint> AllWaypoint;
	public List<MatchWaypoint> ConnectWaypoint;


	[ContextMenu("MarkArea")]
	public void MarkArea()
	{
		foreach (var point in AllWaypoint)
		{
			point.Area = this;
		}
		MainWaypoint.Area = this;
	}
}
}
