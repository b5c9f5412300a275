/*
 * Shows a popup naming one power-up and grants one of it after a rewarded video succeeds.
 * SetPowerUpToShow must run first, since onShow copies its static id into the label that Awake
 * found.
 */
using JalreTo;
using UnityEngine;

/// <summary>
/// Offers one booster for watching a rewarded video.
/// </summary>
public class DropItBoosterOfferPopUp : Popup {

	private static string powerUpId;
	private UILabel boosterLabel;

	public static void SetPowerUpToShow(string id) {
		powerUpId = id;
	}

	protected override void Awake() {
		base.Awake();
		boosterLabel = transform.Find("Booster").GetComponent<UILabel>();
	}

	protected override void onShow() {
		base.onShow();
		boosterLabel.text = powerUpId;
	}

	public void OnWatchClick() {
		AFBase.Ads.instance.showRewardedVideo(rewarded => {
			if (rewarded) {
				SaveGameSystem.instance.addPowerup(powerUpId, 1);
				PowerUpsManager.instance.BuyPowerUpFeedBack(powerUpId, 1);
				Player.instance.UpdatePowerUpsCounters();
			}
			// Runs on both outcomes, so a failed video also closes the popup.
			hide();
		});
	}

	public void onCloseClick() {
		hide();
	}
}
