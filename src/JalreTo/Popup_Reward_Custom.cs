/*
 * Shows an earned-reward popup that displays a coin amount and adds it to the saved coin total.
 * Awake finds the labels by child name, Start sets the heading from a localized string, and the
 * close handler hides it through the inherited hide.
 */
using UnityEngine;
using JalreTo;

namespace JalreTo
{
	public class Popup_Reward_Custom : Popup 
	{
		private GameObject buttonOk;
		private GameObject buttonVideo;
		
		private UILabel topText;
		private UILabel prizeDescText;
		private UILabel claimText;
		
		protected override void Awake()
		{
			base.Awake();
			buttonOk = transform.Find("Button_Ok").gameObject;
			topText = transform.FindChild("TopText").GetComponent<UILabel>();
			claimText = buttonOk.GetComponentInChildren<UILabel>();
			prizeDescText = transform.Find("Prize_Desc").GetComponentInChildren<UILabel>();
        }
		// Use this for initialization
		void Start () 
		{
			topText.text = Language.get("Reward.Earned", true) + "!";
		}
		
		// Update is called once per frame
		void Update () 
		{
					
		}
		
		protected override void onShow()
		{
			Debug.Log ("RewardPopUp");
			base.onShow();

		}

		public void SetReward(int coins)
        {
            prizeDescText.text = coins.ToString();
            // Each call adds the amount to the saved total again, so calling it twice credits the
            // coins twice.
            SaveGameSystem.instance.setCoins(SaveGameSystem.instance.getCoins() + coins);
        }		
          

		public void onCloseClick()
		{
			hide();
		}




    }



}
