// Stands in for the A* Pathfinding Project's graph base (Pathfinding.NavGraph); src only names it
// as the type of AstarPath.Scan's parameter.
namespace Pathfinding
{
    public abstract class NavGraph
    {
    }
}
