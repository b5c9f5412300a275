/*
 * Shows a popup that grants a power-up either for coins or for nothing, with each button shown
 * only when its flag was set. SetPowerUpToShow stores the id and flags in statics before the popup
 * opens. onShow, both click handlers and Give then look up the matching DropItPowerUp in powerUps
 * by id. Give saves the amount, plays the buy feedback, refreshes the player's counters, tells the
 * tutorial when flagged, and hides.
 */
using JalreTo;
using UnityEngine;

/// <summary>
/// Offers a power-up: for coins (Buy) or, the first time, for free (Free).
/// </summary>
public class DropItPowerupPopup : Popup {

	private static string powerUpId;
	private static bool showBuy;
	private static bool showFree;
	private static bool isTutorial;

	public DropItPowerUp[] powerUps;
	private GameObject buyButton;
	private GameObject freeButton;

	/// <summary>
	/// No caller sets the second flag, and the fourth always equals the first.
	/// </summary>
	public static void SetPowerUpToShow(string id, bool buy, bool second, bool free, bool fourth, bool tutorial) {
		powerUpId = id;
		showBuy = buy;
		showFree = free;
		isTutorial = tutorial;
	}

	protected override void Awake() {
		base.Awake();
		buyButton = transform.Find("Button_Buy").gameObject;
		freeButton = transform.Find("Button_Free").gameObject;
	}

	protected override void onShow() {
		base.onShow();
		DropItPowerUp powerUp = GetPowerUp();
		buyButton.SetActive(showBuy);
		freeButton.SetActive(showFree);
		buyButton.GetComponentInChildren<UILabel>().text = "+" + powerUp.option3Count + " " + powerUp.id + ": " + powerUp.option3Price;
		freeButton.GetComponentInChildren<UILabel>().text = "+" + powerUp.optionFreeCount + " " + powerUp.id;
	}

	private DropItPowerUp GetPowerUp() {
		foreach (DropItPowerUp powerUp in powerUps) {
			if (powerUp.id == powerUpId) {
				return powerUp;
			}
		}
		return null;
	}

	public void OnBuyClick() {
		DropItPowerUp powerUp = GetPowerUp();
		int coins = SaveGameSystem.instance.getCoins();
		// With too few coins the click does nothing and the popup stays open; for example, 80
		// coins against a price of 100 returns here.
		if (coins < powerUp.option3Price) {
			return;
		}
		SaveGameSystem.instance.setCoins(coins - powerUp.option3Price);
		Give(powerUp.option3Count);
	}

	public void OnFreeClick() {
		Give(GetPowerUp().optionFreeCount);
	}

	private void Give(int amount) {
		SaveGameSystem.instance.addPowerup(powerUpId, amount);
		PowerUpsManager.instance.BuyPowerUpFeedBack(powerUpId, amount);
		Player.instance.UpdatePowerUpsCounters();
		if (isTutorial) {
			TutorialManager.instance.BoughtFreeSwap();
		}
		hide();
	}

	public void onCloseClick() {
		hide();
	}
}
