/*
 * Holds the run state and relays game-wide events. play fires resetPressedEvent once per run and
 * sets playing until die clears it. The event methods pass coins, sound and screenshots on to
 * other singletons, which find this one through the instance that Awake sets.
 */
using JalreTo;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : MonoBehaviour {

	public static GameManager instance;
	public bool playing;

	public UnityEvent<int> eventAddScore = new UnityEvent<int>();
	public UnityEvent<string, int> eventUsePowerup = new UnityEvent<string, int>();
	public UnityEvent resetPressedEvent = new UnityEvent();
	public UnityEvent closedRouletteReward = new UnityEvent();

	[HideInInspector]
	public Texture2D sharePicture;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The Play button. The score starts at 0 through resetPressedEvent.
	/// </summary>
	public void play() {
		// A second press during a run is ignored, so listeners reset only once.
		if (playing) {
			return;
		}
		resetPressedEvent.Invoke();
		playing = true;
	}

	public void die() {
		playing = false;
	}

	public void eventAddCoins(int coins) {
		SaveGameSystem.instance.setCoins(SaveGameSystem.instance.getCoins() + coins);
	}

	public void eventToggleSound(bool on) {
		Audio.instance.soundOn = on;
	}

	public void eventTakeScreenshot() {
		SharePictureTaker.instance.scoreText.text = TorroDorArcade.instance.getScore().ToString();
		sharePicture = SharePictureTaker.instance.GetPic();
	}
}
