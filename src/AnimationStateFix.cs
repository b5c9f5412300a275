/*
 * On leaving this state, marks the object's PuzzleBit as POSITIONED; the object must carry a
 * PuzzleBit.
 */
using UnityEngine;

public class AnimationStateFix : StateMachineBehaviour
{

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
       animator.gameObject.GetComponent<PuzzleBit>().puzzleState = PuzzleBit.STATE.POSITIONED;
    }

}
