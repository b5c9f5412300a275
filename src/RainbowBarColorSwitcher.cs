using UnityEngine;
using JalreTo;

/// <summary>
/// Copies color to the NGUI sprite every frame, so animating color drives the sprite.
/// </summary>
public class RainbowBarColorSwitcher : MonoBehaviour {
	
	public Color color;
	UISprite sprite;
	void Start () 
	{
		sprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		sprite.color = color;		
	}
}
