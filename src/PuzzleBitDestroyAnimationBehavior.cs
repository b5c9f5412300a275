/*
 * On leaving its animator state, stops the animator and deactivates the animated object's parent.
 */
using UnityEngine;

public class PuzzleBitDestroyAnimationBehavior : StateMachineBehaviour {

	
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.Stop();
		animator.gameObject.transform.parent.gameObject.SetActive(false);
	}
	
}
