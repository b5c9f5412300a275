using UnityEngine;

namespace JalreTo
{
	/// <summary>
	/// Coins, power-up stock and purchase flags, kept in PlayerPrefs.
	/// </summary>
	public class SaveGameSystem : MonoBehaviour
	{
		public static SaveGameSystem instance;

		void Awake()
		{
			instance = this;
			GameManager.instance.eventUsePowerup.AddListener(usePowerup);
		}

		public int getCoins()
		{
			return PlayerPrefs.GetInt("coins", 0);
		}

		public void setCoins(int coins)
		{
			PlayerPrefs.SetInt("coins", coins);
		}

		public int getPowerupCount(string id)
		{
			return PlayerPrefs.GetInt("powerup_" + id, 0);
		}

		/// <summary>
		/// A negative amount uses power-ups.
		/// </summary>
		public void addPowerup(string id, int amount)
		{
			PlayerPrefs.SetInt("powerup_" + id, getPowerupCount(id) + amount);
		}

		void usePowerup(string id, int amount)
		{
			addPowerup(id, -amount);
		}

		// Purchase flags: no store sets them here.
		public bool hasNoAds()
		{
			return PlayerPrefs.GetInt("noads", 0) == 1;
		}

		public bool hasDuplicate()
		{
			return PlayerPrefs.GetInt("duplicate", 0) == 1;
		}
	}
}
