using UnityEngine;

namespace JalreTo
{
	/// <summary>
	/// The game's score: adds what eventAddScore carries and starts at 0 with each game.
	/// </summary>
	public class TorroDorArcade : MonoBehaviour
	{
		public static TorroDorArcade instance;
		private int score;

		void Awake()
		{
			instance = this;
			GameManager.instance.eventAddScore.AddListener(points => score += points);
			GameManager.instance.resetPressedEvent.AddListener(() => score = 0);
		}

		public int getScore()
		{
			return score;
		}
	}
}
