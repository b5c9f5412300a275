/*
 * Tests the services around play: interstitial ad timing, analytics sent at the end of a game and
 * on quit, the score on the share picture, and texts filled from the language file. Stamp builds a
 * saved interstitial time some interval in the past, and Count counts exact log lines. Each test
 * reads the logged ad, analytics and audio lines or snapshot labels.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Interstitials, analytics, the share picture and the texts.</summary>
    public class ServicesTests
    {
        static string Stamp(TimeSpan ago)
        {
            // The pref holds DateTime.Now minus the interval, stored as DateTime.ToBinary.
            return "last_interstitial_timestamp=" + (DateTime.Now - ago).ToBinary();
        }

        static int Count(string text, string line)
        {
            // A line counts only if it matches in full.
            return text.Split('\n').Count(l => l == line);
        }

        [Fact]
        public void PlayAndResumeAskForAnInterstitialWithinTheTimeCap()
        {
            GameRun game = new GameRun();
            // Play asks for an interstitial; resume asks too, without respecting the cap, yet none
            // is shown.
            game.Run("click PlayButton; wait 0.5; pause; resume; quit");
            Assert.Contains("ads: interstitial", game.After("click PlayButton"));
            Assert.Contains("respect_time_cap False", game.After("resume"));
            Assert.DoesNotContain("ads: interstitial", game.After("resume"));
            Assert.NotEqual("0", game.Prefs()["last_interstitial_timestamp"]);

            // Interstitials show 5 minutes after the last one but not after 1, and never with
            // noads set.
            foreach ((string prefs, bool shown) in new[] { (Stamp(TimeSpan.FromMinutes(5)), true), (Stamp(TimeSpan.FromMinutes(1)), false), ("noads=1", false) })
            {
                GameRun later = new GameRun(prefs);
                later.Run("click PlayButton");
                Assert.Equal(shown, later.Output.Contains("ads: interstitial"));
            }

            // A saved time two days old reads "0" after quitting.
            GameRun old = new GameRun(Stamp(TimeSpan.FromDays(2)));
            old.Run("quit");
            Assert.Equal("0", old.Prefs()["last_interstitial_timestamp"]);
        }

        [Fact]
        public void BoosterAndComboCountsAreLoggedOnceAtTheEndOfAGameAndTheTutorialStepOnQuit()
        {
            GameRun game = new GameRun(GameRun.PastTutorial, "powerup_Reshuffle=1");
            game.Board("......", "......", "......", "BB....", "RR....", "BBGY..").Save("current", "4,4");
            // The board makes one match, Reshuffle is used once, and quitting ends the game, so
            // each per-match count is logged exactly once.
            game.Run("click PlayButton; wait 0.5; " + GameRun.Drop("2.5 1") + "wait 3; click Reshuffle; wait 0.5; "
                + GameRun.QuitGame + "wait 2; quit");
            Assert.Equal(1, Count(game.Output, "analytics: Gameplay/Combos/Combos per match/1"));
            Assert.Equal(1, Count(game.Output, "analytics: Gameplay/Booster used per match/Skip per match/1"));
            Assert.Equal(1, Count(game.Output, "analytics: Gameplay/Booster used per match/Bombs per match/0"));
            Assert.Equal(1, Count(game.Output, "analytics: Gameplay/Booster used per match/Crossbombs per match/0"));
            Assert.DoesNotContain("Tutorial step", game.Output);

            GameRun tutorial = new GameRun();
            tutorial.Run("click PlayButton; wait 0.5; quit");
            // Quitting during the tutorial logs the tutorial step reached, here step 1.
            Assert.Equal(1, Count(tutorial.After("quit"), "analytics: Tutorial/Tutorial steps/Tutorial step on game quit/1"));
        }

        [Fact]
        public void AtTheEndOfAGameTheSharePictureGetsTheScore()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // The saved score of 41 plus the single placed piece gives the 42 on the share
            // picture.
            game.Board(GameRun.FullBoard((4, 5), (5, 5))).Save("current", "1,3").Save("dropitscore", "41");
            game.Run("click PlayButton; wait 0.5; show; " + GameRun.Drop("5 5") + "wait 4; show");
            Assert.Equal("Beat my score!", GameRun.Label(game.After("show"), "ShareCamera/BeatMyScore"));
            // During play the share picture shows its heading but no score.
            Assert.Null(GameRun.Label(game.After("show"), "ShareCamera/Score"));
            Assert.Equal("42", GameRun.Label(game.After("show", 2), "ShareCamera/Score"));
        }

        [Fact]
        public void EveryLabelFilledFromLanguageShowsItsText()
        {
            // The keys are the text before the first '=' on each line of Language.txt in the
            // output folder.
            string[] keys = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Language.txt"))
                .Where(l => l.Contains('=')).Select(l => l.Substring(0, l.IndexOf('='))).ToArray();
            GameRun game = new GameRun();
            // Each popup is sent "show" and the menu is opened, so their labels appear in one
            // snapshot.
            string popups = string.Concat(new[] { "QuitScreen", "Popup_Reward_Custom", "Popup_Setting_Custom", "DropItTutorialPopup",
                "DropItUnlockPowerupPopup", "DropItBoosterOfferPopUp" }.Select(p => "send " + p + " show; "));
            game.Run(popups + "click MenuButton; wait 0.1; show");
            string shown = game.After("show");
            // A label is everything after ": " on a snapshot line. None may equal a raw key, so
            // every label shown was filled from the file.
            string[] labels = shown.Split('\n').Where(l => l.Contains(": ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
            Assert.True(labels.Length >= 15);
            Assert.Empty(labels.Intersect(keys));
            Assert.Equal("Welcome! / Drag the piece onto the dotted line", GameRun.Label(shown, "Tutorial/Label"));
            Assert.Equal("Beat my score!", GameRun.Label(shown, "ShareCamera/BeatMyScore"));
            Assert.Equal("Reward earned!", GameRun.Label(shown, "Popups/Popup_Reward_Custom/TopText"));
            Assert.Equal("Quit", GameRun.Label(shown, "Popups/Popup_Setting_Custom/Button_Quit/Label"));
            Assert.Equal("Play", GameRun.Label(shown, "PlayButton/Label"));
        }
    }
}
