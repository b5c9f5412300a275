using UnityEngine;
using System.Collections;

public class GemShake : MonoBehaviour {

	private float shakeTime;
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		// The int overload excludes 6, so each wait is 3, 4 or 5 seconds.
		shakeTime = Random.Range(3, 6);
		StartCoroutine(ShakeGem());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator ShakeGem() {
		yield return new WaitForSeconds(shakeTime);
		GetComponent<Animator>().SetTrigger("GemShake");
		shakeTime = Random.Range(3, 6); 
		// Each shake starts the next wait. Disabling the object stops the chain, and OnEnable
		// starts a fresh one.
		StartCoroutine(ShakeGem());
	}
}
