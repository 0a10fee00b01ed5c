/*
 * Every frame, steers the assigned navigation agent toward the target transform's current
 * position.
 */
using UnityEngine;
using UnityEngine.AI;

namespace TELVILIO
{
    public class GHTest : MonoBehaviour
    {
        public NavMeshAgent Agent;
        public Transform Target;

        private void Update()
        {
            Agent.SetDestination(Target.position);
        }
    }
}
