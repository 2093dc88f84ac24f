/*
 * Deactivates the animator's GameObject whenever the state this is attached to is exited.
 */
using UnityEngine;

public class CashProjectorBehavior : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
