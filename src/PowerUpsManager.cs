/*
 * Coordinates the power-up buttons found under this object, with a static instance that other code
 * uses to reach it. Start collects the child PowerUpButton components. The methods then enable or
 * disable input on all of them, report whether all are enabled, or show purchase feedback for one
 * power-up chosen by id. Any call that uses the button array must come after Start has run.
 */
using UnityEngine;

public class PowerUpsManager : MonoBehaviour {

    public static PowerUpsManager instance;
    private PowerUpButton[] powerUps;		// Access to all powerups in scene

    public GameObject reshuffleBuyFeedBack;
    public GameObject gridBombBuyFeedBack;
    public GameObject crossBombBuyFeedBack;
    public GameObject reshuffleGlowFeedBack;
    public GameObject gridBombGlowFeedBack;
    public GameObject crossBombGlowFeedBack;

    void Awake () 
	{
        instance = this;        
    }

    // Use this for initialization
    void Start () 
	{
        powerUps = GetComponentsInChildren<PowerUpButton>();
    }
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void EnablePowerUps()
	{
		foreach (PowerUpButton powerUp in powerUps) 
		{
			powerUp.OnEnableInput();
		}
	}
	
	public void DisablePowerUps()
	{
        foreach (PowerUpButton powerUp in powerUps) 
		{
			powerUp.OnDisableInput();
		}
	}
	
	/// <summary>
	/// Returns true when there are no buttons. Otherwise it returns false at the first button whose
	/// isEnabled is false.
	/// </summary>
	public bool AllPowerUpsUnlocked()
	{

        foreach (PowerUpButton powerUp in powerUps)
        {
            if (powerUp.isEnabled == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// An id that matches none of the three strings does nothing. For example ("GridBomb", 3) sets
    /// that label to "+ 3" and activates the feedback and glow objects.
    /// </summary>
    public void BuyPowerUpFeedBack(string id, int amount)
    {
        if (id == "Reshuffle")
        {
            reshuffleBuyFeedBack.GetComponentInChildren<UILabel>().text = "+ "+amount.ToString();
            reshuffleBuyFeedBack.SetActive(true);
            reshuffleGlowFeedBack.SetActive(true);
        }
        if (id == "GridBomb")
        {
            gridBombBuyFeedBack.GetComponentInChildren<UILabel>().text = "+ " + amount.ToString();
            gridBombBuyFeedBack.SetActive(true);
            gridBombGlowFeedBack.SetActive(true);
        }
        if (id == "CrossBomb")
        {
            crossBombBuyFeedBack.GetComponentInChildren<UILabel>().text = "+ " + amount.ToString();
            crossBombBuyFeedBack.SetActive(true);
            crossBombGlowFeedBack.SetActive(true);
        }

    }
}
