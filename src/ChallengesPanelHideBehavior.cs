/*
 * Deactivates the animator's GameObject when the animator leaves the state that holds this
 * behaviour.
 */
using UnityEngine;

public class ChallengesPanelHideBehavior : StateMachineBehaviour
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
