/*
 * Tests sessions: a game left midway and resumed, the quit screen's Yes and No, the sound toggle,
 * the reward popup and the in-game menu. Each test seeds prefs and a board, runs a script, and
 * compares snapshots, labels, logged sounds and saved values. The resume test runs the same
 * GameRun twice, so the second run sees what the first saved.
 */
using Xunit;

namespace Tests
{
    /// <summary>Saving and resuming, the quit screen, sound, the reward popup and the in-game
    /// menu.</summary>
    public class SessionTests
    {
        [Fact]
        public void AGameLeftMidwayComesBackAsItWas()
        {
            // With bombsUsed at 2, the bomb dropped in this game brings the count to 3, so the
            // next press after resuming hits the cap.
            GameRun game = new GameRun(GameRun.PastTutorial, "BombUnlocked=2", "CrossUnlocked=2", "ClickedBomb=1", "powerup_GridBomb=2");
            game.Board("......", "......", "......", "......", "YGRVY.", "RVYGRV").Save("bombsUsed", "2").Save("crossUsed", "0")
                .Save("gemsOnGrid", "1,5,0,0,0,0\n0,0,0,0,0,0\n0,0,0,0,0,0\n0,0,0,0,0,0\n0,0,0,0,0,0\n0,0,0,0,0,0");
            // The bomb comes after the turn's end, so only leaving the game saves it.
            game.Run("click PlayButton; wait 0.5; key V; wait 1; " + GameRun.Drop("4.5 3") + "wait 2; "
                + "press GridBomb; move 4 1; wait 0.5; release GridBomb; wait 1; show; pause; quit");
            // Show 1 comes from the first run, after the bomb and before leaving; the second run
            // adds shows 2 and 3.
            string before = game.After("show");
            game.Run("click PlayButton; wait 0.5; show; press GridBomb; release GridBomb; show");
            string after = game.After("show");
            Assert.Equal(" c$Y... ", GameRun.Row(before, 0));
            Assert.Equal(" YGR... ", GameRun.Row(before, 1));
            // Rows 0 and 1 and the tray match across the resume, as do the score of 8 and the
            // half-full bar.
            foreach (int row in new[] { 0, 1, -2 })
                Assert.Equal(GameRun.Row(before, row), GameRun.Row(after, row));
            Assert.Equal("8", GameRun.Label(after, "Score"));
            Assert.Equal(GameRun.Label(before, "Score"), GameRun.Label(after, "Score"));
            Assert.Equal("50%", GameRun.Label(after, "SpecialBar/%/Current %"));
            // The third bomb was saved as used, so pressing GridBomb after the resume shows the
            // cap message.
            Assert.Equal("Only 3 bombs per game!", GameRun.Label(game.After("show", 2), "Tutorial/Label"));
        }

        [Fact]
        public void QuitYesEndsTheGameAsALossAndNoOnlyCloses()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Board("......", "......", "......", "......", "......", "RVYG..").Save("dropitscore", "12");
            // The quit screen opens and "No" closes it. Then QuitGame is used, with a show 0.5 s
            // later while the bits fly and another 2 s after that at the menu.
            game.Run("click PlayButton; wait 0.5; " + GameRun.QuitScreen + "show; click QuitScreen/Background/Green Button; show; "
                + GameRun.QuitGame + "wait 0.5; show; wait 2; show");
            string quit = game.After("show");
            Assert.Equal("Quit", GameRun.Label(quit, "Popups/QuitScreen/Background/Quit Text"));
            Assert.Equal("Quit this game? Your score will be lost.", GameRun.Label(quit, "Popups/QuitScreen/Background/Text"));
            Assert.Equal("Yes", GameRun.Label(quit, "Popups/QuitScreen/Background/Red Button/Yes"));
            Assert.Equal("No", GameRun.Label(quit, "Popups/QuitScreen/Background/Green Button/No"));
            string no = game.After("show", 2);
            Assert.Null(GameRun.Label(no, "Popups/QuitScreen/Background/Text"));
            Assert.Equal(" RVYG.. ", GameRun.Row(no, 0));
            string flying = game.After("show", 3);
            // Quitting counts as a loss, so the share picture shows the saved score of 12.
            Assert.Equal("12", GameRun.Label(flying, "ShareCamera/Score"));
            Assert.NotEqual(" RVYG.. ", GameRun.Row(flying, 0));
            // Neither the grid nor the score is saved after the quit.
            Assert.False(game.Saved("grid"));
            Assert.False(game.Saved("dropitscore"));
            string menu = game.After("show", 4);
            Assert.Equal(" ...... ", GameRun.Row(menu, 0));
            // At the menu the board is empty and the tray holds only "@".
            Assert.Equal("@", GameRun.Row(menu, -2).Trim());
        }

        [Fact]
        public void TheSoundButtonTurnsSoundOffAndOn()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            string tap = "down 2.5 -2; up 2.5 -2; wait 0.5; ";
            // The first Button_Sound click turns sound off before the first tap, and the second
            // turns it back on before the second tap.
            game.Run("click PlayButton; wait 0.5; click MenuButton; click Menu/Settings; click Popup_Setting_Custom/Button_Sound; "
                + tap + "click Popup_Setting_Custom/Button_Sound; " + tap);
            Assert.DoesNotContain("audio:", game.After("down 2.5 -2") + game.After("up 2.5 -2"));
            // The second sound click itself plays MenuButton.
            Assert.Contains("audio: MenuButton", game.After("click Popup_Setting_Custom/Button_Sound", 2));
            Assert.Contains("audio: PieceRotated", game.After("up 2.5 -2", 2));
        }

        [Fact]
        public void TheRewardPopupShowsTheRewardAddsTheCoinsAndCloses()
        {
            GameRun game = new GameRun("coins=7");
            // The popup is shown and given a reward of 50 before the snapshot; Ok then adds it and
            // closes the popup.
            game.Run("send Popup_Reward_Custom show; send Popup_Reward_Custom SetReward 50; show; click Popup_Reward_Custom/Button_Ok; show");
            string shown = game.After("show");
            Assert.Equal("50", GameRun.Label(shown, "Popups/Popup_Reward_Custom/Prize_Desc/Amount"));
            Assert.Equal("Reward earned!", GameRun.Label(shown, "Popups/Popup_Reward_Custom/TopText"));
            // The 7 saved coins plus the reward of 50 give 57.
            Assert.Equal("57", game.Prefs()["coins"]);
            Assert.Null(GameRun.Label(game.After("show", 2), "Popups/Popup_Reward_Custom/TopText"));
        }

        [Fact]
        public void TheMenuClosesWhenThePieceOrAPowerUpIsTouched()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // The menu is opened and the piece tapped, with shows 0.1 s and 0.4 s after the tap.
            // The menu is then opened again and Reshuffle clicked, and the script closes the popup
            // that click opens.
            game.Run("click PlayButton; wait 0.5; click MenuButton; show; down 2.5 -2; up 2.5 -2; wait 0.1; show; wait 0.3; show; "
                + "click MenuButton; click Reshuffle; wait 0.4; show; click DropItPowerupPopup/Button_Close");
            Assert.Equal("Settings", GameRun.Label(game.After("show"), "MenuConfig/Menu/Settings/Label"));
            // The menu is still up 0.1 s after the tap and gone 0.3 s later.
            Assert.NotNull(GameRun.Label(game.After("show", 2), "MenuConfig/Menu/Settings/Label"));
            Assert.Null(GameRun.Label(game.After("show", 3), "MenuConfig/Menu/Settings/Label"));
            Assert.Null(GameRun.Label(game.After("show", 4), "MenuConfig/Menu/Settings/Label"));
        }
    }
}
