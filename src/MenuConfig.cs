using JalreTo;
using UnityEngine;

/// <summary>
/// The in-game menu panel. Closing plays its "Close" animation, whose end hides it
/// (AnimationMenuFinish).
/// </summary>
public class MenuConfig : MonoBehaviour {

	public static MenuConfig instance;
	public GameObject menu;

	void Awake() {
		instance = this;
	}

	public void OpenMenu() {
		menu.SetActive(true);
	}

	public void CloseMenu() {
		if (menu.activeSelf) {
			menu.GetComponent<Animator>().SetTrigger("Close");
		}
	}

	public void OpenSettings() {
		PopupManager.instance.showPopup<Popup_Setting_Custom>();
	}
}
