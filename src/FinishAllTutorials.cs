/*
 * On exiting this state, hides the animated object's parent, which hides the object too.
 */
using UnityEngine;

public class FinishAllTutorials : StateMachineBehaviour {
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.transform.parent.gameObject.SetActive(false);
    }
}
