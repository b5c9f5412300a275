using UnityEngine;

/// <summary>
/// Motivator popups after matches and bombs. activePopups counts the ones on screen;
/// MotivationKiller lowers it when a popup's animation ends.
/// </summary>
public class PopUpsColors : MonoBehaviour {

	public static PopUpsColors instance;
	public int activePopups;
	[Tooltip("One colour a bit colour, from violet to orange; the bar cycles through them too")]
	public Color[] cColor;
	public string[] motivationTexts;
	public string[] bombSprites;

	void Awake() {
		instance = this;
	}

	public void ChangeColor(Vector3 position, PuzzleBit.VARIATION variation, int combo) {
		activePopups++;
		Color color = cColor[((int)variation + cColor.Length - 1) % cColor.Length];
		Motivator.instance.motivateText(motivationTexts, position, color);
	}

	public void MotivatorBomb(Vector3 position) {
		activePopups++;
		Motivator.instance.motivateSprite(bombSprites, position);
	}
}
