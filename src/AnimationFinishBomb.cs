/*
 * When the animator leaves this state, hides the object and parks it at (0, -2, 0).
 */
using UnityEngine;

public class AnimationFinishBomb : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.SetActive(false);
        animator.gameObject.transform.position = new Vector3(0, -2, 0);
    }
}
