/*
 * Drives the game through GameRun scripts from a state past the tutorial and checks single
 * features: the test button's reachable-bit marks, key K turning the offered piece into tokens,
 * the fading coin text and clearing of matched bits, and where bomb marks show. Each test plays
 * one semicolon-separated script, then reads text snapshots with After, where After(command, n)
 * picks the output of the nth such command, and Row, Cell and Label pick parts out of a snapshot.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The small scripts, from the start program.</summary>
    public class SmallScriptTests
    {
        [Fact]
        public void TheTestButtonMarksTheReachableBitsForAWhile()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // Board rows are listed top to bottom, so the last string becomes row 0 in the
            // snapshots.
            game.Board("......", "......", ".G....", ".R.Y..", "GRVY.B", "VYGRVY");
            game.Run("click PlayButton; wait 0.5; click TEST_BUTTON; show; wait 2.6; show");
            string marked = game.After("show");
            Assert.Contains("audio: button", game.After("click TEST_BUTTON"));
            Assert.Contains("Reachable bits: 8", game.After("click TEST_BUTTON"));
            // Each '+' replaces one marked bit: one here, two in row 2, four in row 1 and one in
            // row 0 make the 8 reported, while the empty cell and the R in row 1 stay as set.
            Assert.Equal(" .+.... ", GameRun.Row(marked, 3));
            Assert.Equal(" .+.+.. ", GameRun.Row(marked, 2));
            Assert.Equal(" +R++.+ ", GameRun.Row(marked, 1));
            Assert.Equal(" VYGR+Y ", GameRun.Row(marked, 0));
            // By the second show, 2.6 seconds later, the marks are gone and row 1 reads as the
            // board set it.
            Assert.Equal(" GRVY.B ", GameRun.Row(game.After("show", 2), 1));
        }

        [Fact]
        public void KeyKSpinsTheSlotAndTurnsThePieceIntoTokens()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Run("click PlayButton; wait 0.5; key K; show; wait 1.1; " + GameRun.Drop("2.5 2") + "wait 2; show");
            Assert.Contains("audio: ReshuffleEffect", game.After("key K"));
            Assert.StartsWith("@ TT ", GameRun.Row(game.After("show"), -2).Trim());
            Assert.Equal(" ..TT.. ", GameRun.Row(game.After("show", 2), 0));
        }

        [Fact]
        public void TheCoinTextFadesAndGoesAndClearedBitsLeaveWhenTheirStateEnds()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Board("......", "......", "......", "......", "......", "RR.GY.")
                .Save("gemsOnGrid", "1,0,0,0,0,0" + string.Concat(Enumerable.Repeat("\n0,0,0,0,0,0", 5))).Save("current", "4,4");
            game.Run("show; wait 0.5; show; click PlayButton; wait 0.5; " + GameRun.Drop("1.5 1") + "wait 0.7; show; wait 0.3; show; wait 1; show");
            Assert.Equal('#', GameRun.Cell(game.After("show"), 2, 3));
            Assert.Equal('.', GameRun.Cell(game.After("show", 2), 2, 3));
            string matched = game.After("show", 3);
            Assert.Equal("+1", GameRun.Label(matched, "FloatingText(Clone)"));
            // The dropped R fills the gap so three R sit side by side in row 0; the next snapshot,
            // 0.3 seconds on, has them cleared.
            Assert.Equal(" RRRGY. ", GameRun.Row(matched, 0));
            string cleared = game.After("show", 4);
            Assert.Equal(" ...GY. ", GameRun.Row(cleared, 0));
            Assert.Null(GameRun.Label(game.After("show", 5), "FloatingText(Clone)"));
        }

        [Fact]
        public void BombTilesShowOnlyOverInnerCells()
        {
            GameRun game = new GameRun(GameRun.PastTutorial, "BombUnlocked=2", "CrossUnlocked=2", "powerup_GridBomb=1", "powerup_CrossBomb=1");
            game.Run("click PlayButton; wait 0.5; press GridBomb; move 0 0; wait 0.2; show; move 2 3; wait 0.2; show; release GridBomb; "
                + "press CrossBomb; move 0 2; wait 0.2; show; release CrossBomb; show");
            string corner = game.After("show");
            // At 0 0 the only x shows in row 1 and row 0 stays bare, while at 2 3 the mark covers
            // columns 1 to 3 of rows 2 to 4.
            Assert.Equal(" .x.... ", GameRun.Row(corner, 1));
            Assert.Equal(" ...... ", GameRun.Row(corner, 0));
            string inner = game.After("show", 2);
            foreach (int y in new[] { 2, 3, 4 })
                Assert.Equal(" .xxx.. ", GameRun.Row(inner, y));
            string cross = game.After("show", 3);
            Assert.Equal(" .xxxx. ", GameRun.Row(cross, 2));
            Assert.Equal(" ...... ", GameRun.Row(cross, 3));
            Assert.DoesNotContain("x", string.Concat(Enumerable.Range(0, 6).Select(y => GameRun.Row(game.After("show", 4), y))));
        }
    }
}
