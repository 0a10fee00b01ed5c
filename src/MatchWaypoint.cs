/*
 * A graph node placed in the scene. Area is set by MatchArea.MarkArea, and a Connection pairs a
 * target waypoint with a distance, two-way by default.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
public class MatchWaypoint : MonoBehaviour
{
	public MatchArea Area;

	[Serializable]
	public class Connection
	{
		public MatchWaypoint Point;
		public float Distance;
		public bool OneWay;

		public Connection(MatchWaypoint point, float dist)
		{
			Point = point;
			Distance = dist;
			OneWay = false;
		}
	}	
}

}
