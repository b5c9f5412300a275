/*
 * A state hook whose exit callback does nothing when the state ends.
 */
using UnityEngine;

public class AnimationTutorialEnd : StateMachineBehaviour {

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
   
    }
}
