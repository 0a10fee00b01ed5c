/*
 * An animator state behaviour. Entering its state shows the podium through ScoutPodium, and
 * leaving the state starts the podium animation on ScoutPodium's GetPlayer.
 */
using UnityEngine;

namespace TELVILIO
{
    public class ShowPodium : StateMachineBehaviour
    {
        public ScoutPodium ScoutPodium = null;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ScoutPodium.ShowPodium();
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ScoutPodium.GetPlayer.PlayPodiumAnimation();
        }
    }
}
