using JalreTo;
using UnityEngine;

/// <summary>
/// Tells that a power-up was unlocked: shows the child panel named after it.
/// </summary>
public class DropItUnlockPowerupPopup : Popup {

	public enum power { swap, bomb, cross }

	private static power unlocked;

	public static void SetPowerup(power p) {
		unlocked = p;
	}

	protected override void onShow() {
		base.onShow();
		showPanel(unlocked);
	}

	public void onCloseClick() {
		hide();
		TutorialManager.instance.UnlockedPower(unlocked);
	}
}
