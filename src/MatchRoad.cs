/*
 * An edge between two waypoints with a length and a one-way flag. Clone copies the fields but
 * shares the waypoint references.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    [Serializable]
    public class MatchRoad
    {
    	public MatchWaypoint Point1;
    	public MatchWaypoint Point2;
    
    	public float Distance;
    	public bool OneWay;

    	public MatchRoad Clone()
    	{
    		MatchRoad newRoad = new MatchRoad();
    		newRoad.Point1 = Point1;
    		newRoad.Point2 = Point2;
    		newRoad.Distance = Distance;
    		newRoad.OneWay = OneWay;
    
    		return newRoad;
    	}
    
    	public void RandomizeDistance()
    	{
    		// Scales Distance by a factor drawn around 1, so a length of 10 becomes roughly 8 to
    		// 12.
    		float distRand = 1 + UtilRandom.Range(-0.2f, 0.2f);
    		Distance = (Distance * distRand);
    	}
    }
}
