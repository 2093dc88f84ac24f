/*
 * Deactivates the animator's whole object once its attached animation state exits.
 */
using UnityEngine;

public class PreGamePanelHideBehavior : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.gameObject.SetActive(false);
	}
}
