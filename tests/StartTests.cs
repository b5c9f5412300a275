/*
 * Checks a fresh run with no prefs: the menu board and piece row are empty, pressing Play offers
 * RB and RR, and dropping at 2.5 2 puts RB in columns 2 and 3 of row 0 and scores 1.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void PlayShowsTwoPiecesAndTheFirstLandsOnTheBottomRow()
        {
            GameRun game = new GameRun();
            game.Run("show; click PlayButton; wait 0.5; show; " + GameRun.Drop("2.5 2") + "wait 2; show");
            string menu = game.After("show");
            Assert.Equal(" ...... ", GameRun.Row(menu, 0));
            Assert.Equal("@", GameRun.Row(menu, -2).Trim());
            string played = game.After("show", 2);
            Assert.Equal("@ RB RR", GameRun.Row(played, -2).Trim());
            string placed = game.After("show", 3);
            Assert.Equal(" ..RB.. ", GameRun.Row(placed, 0));
            Assert.Equal("1", GameRun.Label(placed, "Score"));
            Assert.DoesNotContain("error:", game.Output);
        }
    }
}
