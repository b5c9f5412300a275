/*
 * Hides the animated object as soon as its animator exits this state.
 */
using UnityEngine;

public class AnimationMenuFinish : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }

}
