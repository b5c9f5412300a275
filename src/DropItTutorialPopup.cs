using JalreTo;
using UnityEngine;

/// <summary>
/// Explains a power-up or the rainbow tokens: shows the child panel named after the type.
/// </summary>
public class DropItTutorialPopup : Popup {

	public enum TutorialType { Bomb, CrossBomb, Rainbow }

	private static TutorialType tutorialType;

	public static void SetPowerUpToShow(TutorialType type) {
		tutorialType = type;
	}

	protected override void onShow() {
		base.onShow();
		showPanel(tutorialType);
	}

	public void onCloseClick() {
		hide();
	}
}
