// Stands in for the A* Pathfinding Project's path queries (Pathfinding.PathUtilities). The floor
// is one connected area, so any two floor nodes are joined.
namespace Pathfinding
{
    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode node1, GraphNode node2)
        {
            return node1 != null && node2 != null;
        }
    }
}
