/*
 * A floating text that places itself by screen aspect, fades its alpha to 0 over time seconds with
 * iTween, and destroys itself when the fade calls DestroyText.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {
    [HideInInspector]
    public float time = 0.8f;
    [HideInInspector]
    public float amount = 2f;
    [HideInInspector]
    public Color textColor = Color.white;

    void Awake()
    {
    	// Narrow screens use x 5.5 instead of 6.8; for example, 9:16 gives an aspect of about
    	// 0.56, which is below 0.7.
    	if (Camera.main.aspect < 0.7f) {
    		transform.position = new Vector3(5.5f, 7.3f, -2);
		} else {
			transform.position = new Vector3(6.8f, 7.3f, -2);
		}
        iTween.Init(gameObject);
        GetComponent<MeshRenderer>().sortingOrder = 10;
        GetComponent<TextMesh>().color = textColor;
    }

    void OnEnable()
    {
        // The color is applied again on every enable, so a change made after Awake still takes
        // effect before the fade.
        GetComponent<TextMesh>().color = textColor;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", time, "oncomplete", "DestroyText"));
    }


    void DestroyText()
    {
        Destroy(gameObject);
    }

}
