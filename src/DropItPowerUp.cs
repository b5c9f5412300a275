/*
 * A Powerup asset, creatable from the editor menu, that adds a count and price for a third option
 * and a free-option count.
 */
using UnityEngine;
using JalreTo;

[CreateAssetMenu]
public class DropItPowerUp : Powerup {
    [Space(10)]
    public int option3Count;
    public int option3Price;

    [Space(10)]
    public int optionFreeCount;
}
