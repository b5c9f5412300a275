/*
 * On exit, triggers the grid's lose explosion and then hides the animated object.
 */
using UnityEngine;

public class LoseScreenFinish : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        PuzzleGrid.instance.LoseExplosion();
        animator.gameObject.SetActive(false);
    }
}
