/*
 * Quit confirmation popup. Awake fills its four labels with localized texts found by child path.
 * Choosing yes takes a screenshot, resets the player's save and hides the popup, and a tenth of a
 * second later it starts the grid's lose explosion.
 */
using UnityEngine;
using JalreTo;


public class QuitScreen : Popup
{

    private Animator anim;

    void Awake()
    {
        base.Awake();
        
        anim = GetComponent<Animator>();

        transform.FindChild("Background").FindChild("Green Button").FindChild("No").GetComponent<UILabel>().text = Language.get("Dropit.QuitScreen.No", true);
        transform.FindChild("Background").FindChild("Red Button").FindChild("Yes").GetComponent<UILabel>().text = Language.get("Dropit.QuitScreen.Yes", true);
        transform.FindChild("Background").FindChild("Text").GetComponent<UILabel>().text = Language.get("Dropit.QuitScreen.Description", true);
        transform.FindChild("Background").FindChild("Quit Text").GetComponent<UILabel>().text = Language.get("Dropit.QuitScreen.Title", true);


    }

    public void hide()
    {
        base.hide();
    }

    public void QuitMenuYes()
    {
        GameManager.instance.eventTakeScreenshot();
        Player.instance.ResetSaveSystem();
        // Invoke finds Lose by its name string after 0.1 seconds, so the string must match the
        // method name.
        Invoke("Lose", 0.1f);
        base.hide();        
    }

    void Lose()
    {
        PuzzleGrid.instance.LoseExplosion();
    }
}
