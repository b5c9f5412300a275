using UnityEngine;

/// <summary>
/// Sets the UILabel text from the key once at Start. Later language changes are not applied.
/// </summary>
public class TranslateNGUIlabel : MonoBehaviour {

	public string key;

	// Use this for initialization
	void Start () {
		GetComponent<UILabel>().text = Language.get(key);
	}
	

}
