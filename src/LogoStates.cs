using UnityEngine;

public class LogoStates : MonoBehaviour {

    Animator anim;

	// Use this for initialization
	void Awake () {
	
		// Cached in Awake; null if this GameObject has no Animator.
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}
}
