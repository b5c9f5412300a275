/*
 * Exercises the power-up buttons: the Reshuffle swap, the buy popup's free and coin offers, grid
 * and cross bombs dragged onto the board, the video booster offer, unlocks earned by finished
 * games, and the per-game bomb cap. Unlocked holds the prefs that skip the tutorial and mark both
 * bombs unlocked. Game appends each test's own prefs after it, so every run starts from that state
 * plus its stock and flags. Results are read from snapshot labels, logged lines and the saved
 * prefs.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Power-ups, past the tutorial, through their buttons.</summary>
    public class PowerUpTests
    {
        /// <summary>
        /// Prefs that pass the tutorial and unlock both bombs, used as the base for Game.
        /// </summary>
        static readonly string[] Unlocked = { GameRun.PastTutorial, "BombUnlocked=2", "CrossUnlocked=2" };

        static GameRun Game(params string[] prefs)
        {
            // Extra prefs follow the base ones in the list given to GameRun.
            return new GameRun(Unlocked.Concat(prefs).ToArray());
        }

        [Fact]
        public void SwapDissolvesThePieceOrOpensThePopupWithNoneInStock()
        {
            GameRun game = Game("powerup_Reshuffle=1");
            // With one Reshuffle in stock, the first click uses it and the second, with none left,
            // opens the buy popup.
            game.Run("click PlayButton; wait 0.5; show; click Reshuffle; wait 0.5; show; click Reshuffle; show");
            string before = GameRun.Row(game.After("show"), -2).Trim();
            string after = game.After("show", 2);
            // The old preview, at characters 5–6 of the trimmed tray row, is now the current
            // piece.
            Assert.StartsWith("@ " + before.Substring(5, 2) + " ", GameRun.Row(after, -2).Trim());
            Assert.Equal("0", GameRun.Label(after, "PowerUps/Reshuffle/Count"));
            Assert.Contains("analytics: Gameplay/Booster used/Skip/1", game.After("click Reshuffle"));
            // The popup offers three Reshuffles for 100.
            Assert.Equal("+3 Reshuffle: 100", GameRun.Label(game.After("show", 3), "Popups/DropItPowerupPopup/Button_Buy/Label"));
            Assert.Equal("0", game.Prefs()["powerup_Reshuffle"]);
        }

        [Fact]
        public void ThePopupGivesOneFreeThenSellsForCoinsWhenTheyAreEnough()
        {
            GameRun game = Game("coins=150", "GridBombFree=1");
            // CrossBomb has no stock, so its popup opens offering only the free one. After that,
            // GridBomb's popup offers no free button and is bought with coins.
            game.Run("click PlayButton; wait 0.5; click CrossBomb; show; click Button_Free; show; wait 1.1; show; "
                + "click GridBomb; show; click Button_Buy; show");
            Assert.Null(GameRun.Label(game.After("show"), "Popups/DropItPowerupPopup/Button_Buy/Label"));
            string free = game.After("show", 2);
            Assert.Equal("1", GameRun.Label(free, "PowerUps/CrossBomb/Count"));
            // The "+ 1" feedback is gone 1.1 s later.
            Assert.Equal("+ 1", GameRun.Label(free, "PowerUps/CrossBomb/BuyFeedBack/Label"));
            Assert.Null(GameRun.Label(game.After("show", 3), "PowerUps/CrossBomb/BuyFeedBack/Label"));
            Assert.Null(GameRun.Label(game.After("show", 4), "Popups/DropItPowerupPopup/Button_Free/Label"));
            // Buying gives 3 GridBombs and costs 100 coins, so 150 becomes 50.
            Assert.Equal("3", GameRun.Label(game.After("show", 5), "PowerUps/GridBomb/Count"));
            Assert.Equal("50", game.Prefs()["coins"]);

            // With 50 coins the purchase fails: stock and coins stay as they were and the popup
            // stays open.
            GameRun poor = Game("coins=50", "GridBombFree=1");
            poor.Run("click PlayButton; wait 0.5; click GridBomb; click Button_Buy; show");
            Assert.Equal("0", GameRun.Label(poor.After("show"), "PowerUps/GridBomb/Count"));
            Assert.NotNull(GameRun.Label(poor.After("show"), "Popups/DropItPowerupPopup/Button_Buy/Label"));
            Assert.Equal("50", poor.Prefs()["coins"]);
        }

        [Fact]
        public void AGridBombClearsTheBlockAroundTheBitItIsReleasedOn()
        {
            GameRun game = Game("powerup_GridBomb=2");
            game.Board("......", "......", "......", "......", "VRR...", "RVYG.Y").Save("dropitscore", "100");
            // The first GridBomb click opens the bomb tutorial popup and Ok closes it; the second
            // click opens nothing. The first drag holds over 1 1 for a snapshot before release,
            // and the second is released at -1 -3, off the board.
            game.Run("click PlayButton; wait 0.5; click GridBomb; show; click Button_Ok; click GridBomb; show; "
                + "press GridBomb; move 1 1; wait 2; show; release GridBomb; wait 1.2; show; "
                + "press GridBomb; move -1 -3; wait 0.5; release GridBomb; show");
            Assert.NotNull(GameRun.Label(game.After("show"), "Popups/DropItTutorialPopup/Bomb/Text"));
            Assert.Null(GameRun.Label(game.After("show", 2), "Popups/DropItTutorialPopup/Bomb/Text"));
            // While held, the bomb marks cell (2,1) with 'x' and cell (1,1) with '@'.
            Assert.Equal('x', GameRun.Cell(game.After("show", 3), 2, 1));
            Assert.Equal('@', GameRun.Cell(game.After("show", 3), 1, 1));
            string release = game.After("release GridBomb");
            Assert.Contains("achievement: 0 100", release);
            Assert.Contains("analytics: Gameplay/Booster used/Bomb/1", release);
            string cleared = game.After("show", 4);
            // The block cleared covers columns 0–2 of rows 0 and 1, six bits, taking the score
            // from 100 to 106.
            Assert.Equal(" ...G.Y ", GameRun.Row(cleared, 0));
            Assert.Equal(" ...... ", GameRun.Row(cleared, 1));
            Assert.Equal("106", GameRun.Label(cleared, "Score"));
            Assert.DoesNotContain("@", GameRun.Row(cleared, 1));
            // The off-board release plays ErrorEffect and uses no bomb, so the stock of 2 only
            // drops to 1.
            Assert.Contains("audio: ErrorEffect", game.After("release GridBomb", 2));
            Assert.Equal("1", GameRun.Label(game.After("show", 5), "PowerUps/GridBomb/Count"));
        }

        [Fact]
        public void ACrossBombClearsTheRowAndColumnThroughItsCell()
        {
            GameRun game = Game("powerup_CrossBomb=1", "ClickedCross=1");
            // Rows are listed top first, so the last string is row 0.
            game.Board("......", "......", "......", "..Y...", "VRGR..", "RVYGRV");
            game.Run("click PlayButton; wait 0.5; press CrossBomb; move 2 1; wait 1; release CrossBomb; wait 1.5; show");
            Assert.Contains("analytics: Gameplay/Booster used/Crossbomb/1", game.After("release CrossBomb"));
            string cleared = game.After("show");
            // Released on cell (2,1), the bomb clears all of row 1 and column 2, which removes the
            // Y above in row 2 and the Y below in row 0.
            Assert.Equal(" RV.GRV ", GameRun.Row(cleared, 0));
            Assert.Equal(" ...... ", GameRun.Row(cleared, 1));
            Assert.Equal("0", GameRun.Label(cleared, "PowerUps/CrossBomb/Count"));
        }

        [Fact]
        public void TheBoosterOfferGivesOneForAWatchedVideo()
        {
            // The two prefs read 3 before the drop; the drop on this nearly full board ends the
            // game and brings up the offer.
            GameRun game = Game("currentGamesToVideo=3", "gamesToVideoBomb=3");
            game.Board("......", "......", "......", "RYVGRY", "GRYVGR", "VYGRVY");
            game.Run("click PlayButton; wait 0.5; " + GameRun.Drop("1.5 4") + "wait 1; show; click Button_Watch; wait 0.2; show");
            string offered = GameRun.Label(game.After("show"), "Popups/DropItBoosterOfferPopUp/Booster");
            // The offer names one of the two bombs, and the watched video adds one of that kind.
            Assert.Contains(offered, new[] { "GridBomb", "CrossBomb" });
            Assert.Contains("ads: rewarded video", game.After("click Button_Watch"));
            Assert.Equal("1", GameRun.Label(game.After("show", 2), "PowerUps/" + offered + "/Count"));
            Assert.Equal("0", game.Prefs()["canSpawnBoosterOffer"]);
        }

        [Fact]
        public void FinishedGamesUnlockTheBombThenTheCrossBomb()
        {
            GameRun game = new GameRun(GameRun.PastTutorial, "powerup_GridBomb=1", "ClickedBomb=1", "powerup_CrossBomb=1");
            // Quitting a game counts as finishing it, and the unlock popup is up 2 s later.
            string quit = GameRun.QuitGame + "wait 2; show; ";
            // Without BombUnlocked, pressing GridBomb only logs "not active".
            game.Run("click PlayButton; wait 0.5; press GridBomb; " + quit + "click DropItUnlockPowerupPopup/Button_Ok");
            Assert.Contains("not active: GridBomb", game.After("press GridBomb"));
            Assert.Equal("Bomb unlocked!", GameRun.Label(game.After("show"), "Popups/DropItUnlockPowerupPopup/bomb/Text"));
            // Started again: the bomb comes after 1.5 s, the cross bomb stays locked.
            game.Run("click PlayButton; wait 2; press CrossBomb; press GridBomb; release GridBomb; " + quit);
            Assert.Contains("not active: CrossBomb", game.After("press CrossBomb"));
            Assert.DoesNotContain("not active", game.After("press GridBomb"));
            Assert.Contains("audio: ErrorEffect", game.After("release GridBomb"));
            Assert.Equal("Cross bomb unlocked!", GameRun.Label(game.After("show"), "Popups/DropItUnlockPowerupPopup/cross/Text"));
            Assert.Equal("1", game.Prefs()["CrossUnlocked"]);
        }

        [Fact]
        public void BombTargetsNeedABitAroundThemAndBothBombsShareOneCap()
        {
            GameRun game = Game("powerup_GridBomb=1", "powerup_CrossBomb=1", "ClickedBomb=1", "ClickedCross=1");
            // The board holds a single bit, R, at cell (0,0).
            game.Board("......", "......", "......", "......", "......", "R.....");
            // Both bombs are released at 3 3, where no bit is near, so each plays ErrorEffect and
            // none is used.
            game.Run("click PlayButton; wait 0.5; press GridBomb; move 3 3; wait 0.5; release GridBomb; "
                + "press CrossBomb; move 3 3; wait 0.5; release CrossBomb; show");
            Assert.Contains("audio: ErrorEffect", game.After("release GridBomb"));
            Assert.Contains("audio: ErrorEffect", game.After("release CrossBomb"));
            Assert.Equal("1", GameRun.Label(game.After("show"), "PowerUps/GridBomb/Count"));
            Assert.Equal("1", GameRun.Label(game.After("show"), "PowerUps/CrossBomb/Count"));
            Assert.Equal('R', GameRun.Cell(game.After("show"), 0, 0));

            foreach (string bomb in new[] { "GridBomb", "CrossBomb" })
            {
                GameRun capped = Game("powerup_GridBomb=1", "powerup_CrossBomb=1");
                // Saved usage of 2 bombs plus 1 cross bomb makes 3, the cap for a game, so either
                // kind is refused even on the bit at (0,0).
                capped.Board("......", "......", "......", "......", "......", "R.....").Save("bombsUsed", "2").Save("crossUsed", "1");
                capped.Run("click PlayButton; wait 0.5; press " + bomb + "; move 0 0; wait 0.5; release " + bomb + "; show");
                Assert.Equal("Only 3 bombs per game!", GameRun.Label(capped.After("show"), "Tutorial/Label"));
                Assert.Equal('R', GameRun.Cell(capped.After("show"), 0, 0));
                Assert.Equal("1", GameRun.Label(capped.After("show"), "PowerUps/" + bomb + "/Count"));
            }
        }
    }
}
