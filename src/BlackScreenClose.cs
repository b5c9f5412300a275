/*
 * Hides the animated object when its animator exits this state.
 */
using UnityEngine;

public class BlackScreenClose : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
