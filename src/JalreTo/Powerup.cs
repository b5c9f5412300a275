/*
 * Defines an asset type that carries just one power-up id.
 */
using UnityEngine;

namespace JalreTo
{
	public class Powerup : ScriptableObject
	{
		[Tooltip("Reshuffle, GridBomb or CrossBomb")]
		public string id;
	}
}
