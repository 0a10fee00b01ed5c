// Stands in for the A* Pathfinding Project's RichAI agent (Pathfinding.RichAI), the movement
// component on a clubhouse member; all it does here comes from AIBase.
namespace Pathfinding
{
    public class RichAI : AIBase
    {
    }
}
