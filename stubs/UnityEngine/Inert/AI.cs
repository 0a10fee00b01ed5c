// Stands in for Unity's UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshHit, NavMeshPath). There is no
// baked NavMesh headless, so queries are answered as if the whole world were one open, flat mesh:
// paths are straight lines, rays never meet an edge and every point samples to itself.
namespace UnityEngine.AI
{
    /// <summary>Straight-line NavMesh queries.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The path is the straight segment [source, target]; always found.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path != null)
            {
                path.corners = new Vector3[] { sourcePosition, targetPosition };
            }
            return true;
        }

        /// <summary>No edge lies in the way: false, with the hit at the target.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }

        /// <summary>Every point lies on the mesh: true, with the same point.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    /// <summary>Result of a NavMesh query.</summary>
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    /// <summary>A path's corner points; empty until CalculatePath fills it.</summary>
    public class NavMeshPath
    {
        public NavMeshPath()
        {
            corners = new Vector3[0];
        }

        public Vector3[] corners { get; internal set; }
    }

    /// <summary>Agent that accepts a destination; it does not move.</summary>
    public class NavMeshAgent : Behaviour
    {
        public NavMeshAgent()
        {
        }

        public bool SetDestination(Vector3 target)
        {
            return true;
        }
    }
}
