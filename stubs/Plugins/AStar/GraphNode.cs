// Stands in for the A* Pathfinding Project's graph node (Pathfinding.GraphNode): a point of the
// walkable floor.
namespace Pathfinding
{
    public class GraphNode
    {
        public Int3 position;

        public GraphNode(Int3 position)
        {
            this.position = position;
        }
    }
}
