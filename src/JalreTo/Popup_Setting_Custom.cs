/*
 * Shows a settings popup with a sound toggle and a quit button. soundActive drives both the toggle
 * sprite and the game-wide sound event. Quitting hides this popup before asking the popup manager
 * for the quit screen.
 */
using UnityEngine;
using JalreTo;

namespace JalreTo
{
    public class Popup_Setting_Custom : Popup
    {
        private UISprite soundSprite;
        public bool soundActive = true;

        protected override void Awake()
        {
            base.Awake();
            soundSprite = transform.Find("Button_Sound").GetComponentInChildren<UISprite>();
            // Awake already sends the current soundActive value to GameManager, so the sound state
            // is broadcast before the popup is first shown.
            UpdateMute();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void onShow()
        {
            Debug.Log("RewardPopUp");
            base.onShow();

        }

        public void OnMuteClick()
        {
            // The flag is flipped first so that UpdateMute shows and broadcasts the new state.
            soundActive = !soundActive;
            UpdateMute();
            Audio.instance.playName("MenuButton");
        }

        private void UpdateMute()
        {
            if (!soundActive)
                soundSprite.spriteName = "SettingsMuteToggleOFF";

            if (soundActive)
                soundSprite.spriteName = "SettingsMuteToggleON";

            GameManager.instance.eventToggleSound(soundActive);
        }

        public void OnQuitClick()
        {
            hide();
            PopupManager.instance.showPopup<QuitScreen>();
        }

        public void onCloseClick()
        {
            Audio.instance.playName("MenuButton");
            hide();
        }
    }



}
