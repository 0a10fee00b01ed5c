using UnityEngine;

/// <summary>
/// Picks a random follow-up idle animation each time the state ends.
/// </summary>
public class PellanoOutside1Event : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Range with int bounds excludes 5, so values are 0 to 4: trigger D and S each fire 1
        // time in 5, and 3 times in 5 no trigger is set.
        int trigger = Random.Range(0, 5);
        switch(trigger) {
            case 0 :
                animator.SetTrigger("D");
                break;
            case 1 :
                animator.SetTrigger("S");
                break;
        }
    }

}
