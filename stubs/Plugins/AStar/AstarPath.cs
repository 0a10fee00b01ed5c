// Stands in for the A* Pathfinding Project's AstarPath component (global AstarPath): the active
// pathfinding object, asked for the nearest walkable point and told to rescan after the room
// changes. No obstacles are modelled: the walkable floor is the plane y = 0, all connected.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    /// <summary>The AstarPath that woke last.</summary>
    public static AstarPath active { get; private set; }

    private void Awake()
    {
        active = this;
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
        }
    }

    /// <summary>The floor node nearest to position: the point straight below or above it at y = 0.</summary>
    public NNInfo GetNearest(Vector3 position)
    {
        return new NNInfo(new GraphNode(new Int3(new Vector3(position.x, 0f, position.z))));
    }

    /// <summary>Rebuilds the graphs; the flat floor has nothing to rebuild.</summary>
    public void Scan(NavGraph[] graphsToScan = null)
    {
    }
}
