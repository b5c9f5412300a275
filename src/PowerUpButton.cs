using JalreTo;
using UnityEngine;

/// <summary>
/// A power-up button. Unlocked, it takes input through its collider while the game lets it.
/// </summary>
public class PowerUpButton : MonoBehaviour {

	[Tooltip("Reshuffle, GridBomb or CrossBomb")]
	public string id;
	public bool isEnabled = true;
	public UILabel counter;

	public void Enable() {
		isEnabled = true;
		OnEnableInput();
	}

	public void Disable() {
		isEnabled = false;
		OnDisableInput();
	}

	public void OnEnableInput() {
		GetComponent<Collider2D>().enabled = isEnabled;
		UpdateCounter();
	}

	public void OnDisableInput() {
		GetComponent<Collider2D>().enabled = false;
	}

	public void UpdateCounter() {
		counter.text = SaveGameSystem.instance.getPowerupCount(id).ToString();
	}
}
