/*
 * A road graph over a shared list of waypoints. Clone copies each road, so one copy's distances
 * can change without touching another, while the waypoint list stays shared. RandomizeDistance or
 * RecalculateDistance rewrite the road lengths. CacheData then builds the neighbour map that
 * GetListNeighbour reads, so CacheData must run before any lookup and again after lengths change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    [Serializable]
    public class MatchRoute
    {
    	public List<MatchWaypoint> ListWaypoint;
    	public List<MatchRoad> ListRoad;
    
    	public class Neighbour
    	{
    		public MatchWaypoint Point;
    		public float Distance;
    		public bool OneWay;
    
    		/// <summary>
    		/// Point is the road's other end; a source matching neither end gets Point1.
    		/// </summary>
    		public Neighbour(MatchWaypoint source, MatchRoad road)
    		{
    			//get target waypoint
    			if (source == road.Point1)
    			{
    				Point = road.Point2;
    			}
    			else
    			{
    				Point = road.Point1;
    			}
    
    			Distance = road.Distance;
    			OneWay = road.OneWay;
    		}
    	}
    
    	public MatchRoute Clone()
    	{
    		MatchRoute newRoute = new MatchRoute();
    		newRoute.ListWaypoint = ListWaypoint;
    		newRoute.ListRoad = new List<MatchRoad>();
    
    		foreach (MatchRoad road in ListRoad)
    		{
    			newRoute.ListRoad.Add(road.Clone());
    		}
    
    		return newRoute;
    	}
    
    	public void RandomizeDistance()
    	{
    		//do it when initialize it fixed between client
    		foreach (MatchRoad road in ListRoad)
    		{
    			road.RandomizeDistance();
    		}
    	}
    
    	public void RecalculateDistance()
    	{
    		foreach (MatchRoad road in ListRoad)
    		{
    			float dist = UtilMatch.GetRouteDistance(road.Point1.transform.position, road.Point2.transform.position);
    			road.Distance = dist;
    		}
    	}
    
    	private Dictionary<MatchWaypoint, List<Neighbour>> _cache;
    
    	public Dictionary<MatchWaypoint, List<Neighbour>> CacheData()
    	{
    		// Rebuilt from scratch on each call. Point1 always gets a neighbour entry, but Point2
    		// only gets one for two-way roads, so a one-way road can only be walked from Point1 to
    		// Point2. Distances are copied into each Neighbour, so later road changes need another
    		// CacheData.
    		_cache = new Dictionary<MatchWaypoint, List<Neighbour>>();
    		foreach (MatchRoad road in ListRoad)
    		{
    			AddNeighbour(road.Point1, new Neighbour(road.Point1, road));
    
    			if (!road.OneWay)
    			{
    				AddNeighbour(road.Point2, new Neighbour(road.Point2, road));
    			}
    		}
    
    		return _cache;
    	}
    
    	public List<Neighbour> GetListNeighbour(MatchWaypoint point)
    	{
    		// Throws KeyNotFoundException for a waypoint that starts no road in the cache.
    		return _cache[point];
    	}
    
    	private void AddNeighbour(MatchWaypoint point, Neighbour neighbour)
    	{
    		if (!_cache.ContainsKey(point))
    		{
    			_cache.Add(point, new List<Neighbour>());
    		}
    		_cache[point].Add(neighbour);
    	}
    }
}
