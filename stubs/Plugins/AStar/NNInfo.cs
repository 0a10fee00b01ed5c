// Stands in for the A* Pathfinding Project's nearest-node answer (Pathfinding.NNInfo).
namespace Pathfinding
{
    public struct NNInfo
    {
        public readonly GraphNode node;

        public NNInfo(GraphNode node)
        {
            this.node = node;
        }
    }
}
