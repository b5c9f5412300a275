/*
 * Hides the feedback object once its animator exits this state.
 */
using UnityEngine;

public class BuyFeedBackFinish : StateMachineBehaviour {
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.SetActive(false);
    }
}
