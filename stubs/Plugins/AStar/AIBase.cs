// Stands in for the A* Pathfinding Project's movement script base (Pathfinding.AIBase), the part
// of RichAI that src drives. Each frame, while enabled, canMove and not isStopped, the agent moves
// its transform in a straight line toward destination at maxSpeed and turns to face the way it
// walks; no obstacles are modelled.
using UnityEngine;

namespace Pathfinding
{
    public abstract class AIBase : MonoBehaviour
    {
        /// <summary>Distance to destination at which the agent counts as arrived.</summary>
        public float endReachedDistance = 0.2f;

        /// <summary>Walking speed in world units a second.</summary>
        public float maxSpeed = 1f;

        public bool canMove = true;

        public bool isStopped;

        private Vector3 _destination;
        private bool _hasDestination;

        public Vector3 destination
        {
            get { return _destination; }
            set
            {
                _destination = value;
                _hasDestination = true;
            }
        }

        /// <summary>True when a destination is set and the agent is within endReachedDistance of it.</summary>
        public bool reachedDestination
        {
            get { return _hasDestination && (_destination - transform.position).magnitude <= endReachedDistance; }
        }

        /// <summary>Puts the agent at newPosition at once; clearPath drops the destination.</summary>
        public void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            transform.position = newPosition;
            if (clearPath)
            {
                _hasDestination = false;
            }
        }

        private void Update()
        {
            if (!canMove || isStopped || !_hasDestination)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 step = _destination - position;
            step.y = 0f;
            if (step.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.LookRotation(step);
            }
            transform.position = Vector3.MoveTowards(position, _destination, maxSpeed * Time.deltaTime);
        }
    }
}
