/*
 * Hides the parent object, or lowers PopUpsColors' active popup count by one.
 */
using UnityEngine;

public class MotivationKiller : MonoBehaviour {
    public void kill() {
        transform.parent.gameObject.SetActive(false);
    }

    public void SubstractPopUp() {
        PopUpsColors.instance.activePopups--;
    }
}
