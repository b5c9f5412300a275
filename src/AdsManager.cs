/*
 * Decides whether to show an interstitial ad when GameManager raises its reset-pressed or
 * roulette-reward-closed events, and again on resume from pause. An ad is shown only if four
 * checks pass: SaveGameSystem does not report hasNoAds, the session cap and the daily cap are not
 * reached, and enough time has passed since the last ad. The daily count and the last ad time are
 * kept in PlayerPrefs. SaveState writes them on pause and quit, and LoadState reads them on Start
 * and resume, clearing everything once a whole day has passed. Start needs GameManager.instance to
 * exist already.
 */
using EasyMobile;
using System;
using UnityEngine;
using UnityEngine.Events;

public class AdsManager : MonoBehaviour {

    /// <summary>
    /// Only the first Awake sets this, so later AdsManager instances never replace it.
    /// </summary>
    public static AdsManager instance;

    public int interstitial_cap_per_session = 4;
    public int interstitial_cap_per_day = 10;
    /// <summary>
    /// Given in seconds but checked in whole minutes after integer division by 60: 120 gives 2
    /// minutes, and 90 gives 1.
    /// </summary>
    public int interstitial_time_cap = 120;

    int interstitial_shown_this_session;
    int interstitial_shown_today;
    /// <summary>
    /// Before any ad, this holds default(DateTime), which equals DateTime.MinValue, so the time
    /// check passes.
    /// </summary>
    DateTime last_interstitial_timestamp;

    static string LAST_INTERSTITIAL_TIMESTAMP_KEY = "last_interstitial_timestamp";
    static string INTERSTITIAL_SHOWN_TODAY_KEY = "interstitial_shown_today";

     void Awake () 
    {
        if (instance == null) {
            instance = this;
        }
     }

    void Start () {
          GameManager.instance.resetPressedEvent.AddListener (ShowInterstitialIfPossible);
          GameManager.instance.closedRouletteReward.AddListener (ShowInterstitialIfPossible);
          // This is read before LoadState, so a stale count is zeroed when ResetState runs there.
          interstitial_shown_today = PlayerPrefs.GetInt (INTERSTITIAL_SHOWN_TODAY_KEY);
          LoadState ();
    }

    void SaveState () {
        // PlayerPrefs has no long setter, so the binary form of the DateTime is stored as a string
        // and parsed back with Convert.ToInt64.
        PlayerPrefs.SetString (LAST_INTERSTITIAL_TIMESTAMP_KEY, last_interstitial_timestamp.ToBinary ().ToString ());
        PlayerPrefs.SetInt (INTERSTITIAL_SHOWN_TODAY_KEY, interstitial_shown_today);
    }

    void LoadState () {

         if (PlayerPrefs.HasKey (LAST_INTERSTITIAL_TIMESTAMP_KEY)) {
            long last_timestamp = Convert.ToInt64 (PlayerPrefs.GetString (LAST_INTERSTITIAL_TIMESTAMP_KEY));
            last_interstitial_timestamp = DateTime.FromBinary (last_timestamp);
            // Days counts whole elapsed days, so a gap under 24 hours keeps the state even across
            // midnight. The day's count is saved with the timestamp and read back in Start; the
            // session count starts at zero on each launch.
            if ((DateTime.Now - last_interstitial_timestamp).Days >0 ) {
                ResetState ();
            }
        }
    }
    /// <summary>
    /// Deleting both keys means the next LoadState finds no timestamp and leaves the in-memory
    /// counters as they are.
    /// </summary>
    void ResetState () {
        interstitial_shown_today = 0;
        interstitial_shown_this_session = 0;
        last_interstitial_timestamp = DateTime.MinValue;
        PlayerPrefs.DeleteKey (LAST_INTERSTITIAL_TIMESTAMP_KEY);
        PlayerPrefs.DeleteKey (INTERSTITIAL_SHOWN_TODAY_KEY);
    }

    void OnApplicationQuit () {
        SaveState ();
     }

     void OnApplicationPause (bool is_paused) {
     
         if (is_paused) {
            SaveState ();
         }
         else {
            LoadState ();
            // Each resume counts as a new session, so only the per-session cap starts over; the
            // daily count comes from LoadState.
            interstitial_shown_this_session = 0;
            ShowInterstitialIfPossible ();
         }
     }

      public void ShowInterstitialIfPossible () {
        if (CanShowInterstitial () ) {
            ShowInterstitial();
        }
    }


    void ShowInterstitial () {
        // The counters and timestamp are updated as soon as the ad is requested, whatever the ad
        // call then does.
        AFBase.Ads.instance.showInterstitial ();
        interstitial_shown_this_session++;
        interstitial_shown_today++;
        last_interstitial_timestamp = DateTime.Now;
        print ("ShowInterstitial: session: " + interstitial_shown_this_session + " today: " + interstitial_shown_today + " timestamp: " + last_interstitial_timestamp.Hour + ":" + last_interstitial_timestamp.Minute + ":" +last_interstitial_timestamp.Second);
    }

    bool CanShowInterstitial () {
        bool canshow = false;
        bool respect_paying_user = !JalreTo.SaveGameSystem.instance.hasNoAds ();
        bool respect_session_cap = interstitial_shown_this_session < interstitial_cap_per_session;
        bool respect_day_cap = interstitial_shown_today < interstitial_cap_per_day;
        DateTime current_timestamp = DateTime.Now;
        print ("current_timestamp: " + current_timestamp.ToString());
        print ("last_interstitial_timestamp: " + last_interstitial_timestamp.ToString());
        
        print ("interstitial_time_cap: " + interstitial_time_cap/60);
        // For example, with the cap at 120, the last ad at 10:00:00 and now 10:02:30, 2.5 minutes
        // is more than 2, so this passes.
        bool respect_time_cap = last_interstitial_timestamp == DateTime.MinValue || (current_timestamp - last_interstitial_timestamp).TotalMinutes > (interstitial_time_cap/60);
        // Any one failing check blocks the ad.
        canshow= respect_paying_user && respect_session_cap && respect_day_cap && respect_time_cap;
        print ("CanShowInterstitial:  respect_session_cap: " + respect_session_cap + " respect_day_cap " + respect_day_cap + " respect_time_cap " + respect_time_cap);
        return canshow;
    }
}
