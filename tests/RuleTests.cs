/*
 * Checks core rules through single placements: when the game is lost, which neighbours join a
 * group, and how a token between groups clears. PlaceOn lays out a board and a saved piece,
 * optionally taps the piece, drops it at a spot and takes one snapshot 1.5 s later. The tests read
 * the board, score and logged sounds from the run it returns.
 */
using Xunit;

namespace Tests
{
    /// <summary>The rules the core jobs rest on: when a game is lost, and which bits a match
    /// clears.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Taps go before the drop, so the piece is turned before it is placed.
        /// </summary>
        static GameRun PlaceOn(string[] board, string piece, string to, string taps = "")
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Board(board).Save("current", piece);
            game.Run("click PlayButton; wait 0.5; " + taps + GameRun.Drop(to) + "wait 1.5; show");
            return game;
        }

        [Fact]
        public void RoomBelowOrToTheRightOfAnEmptyTopCellKeepsTheGameGoing()
        {
            // Each board is full except the listed cells. Filling (4,5) and (5,5) leaves an empty
            // pair at column 0: a vertical pair in "below" and a horizontal pair in "right". In
            // "none", only cell (0,5) remains, a single empty cell.
            GameRun below = PlaceOn(GameRun.FullBoard((0, 5), (0, 4), (4, 5), (5, 5)), "1,3", "5 5");
            GameRun right = PlaceOn(GameRun.FullBoard((0, 5), (1, 5), (4, 5), (5, 5)), "1,3", "5 5");
            GameRun none = PlaceOn(GameRun.FullBoard((0, 5), (4, 5), (5, 5)), "1,3", "5 5");
            foreach (GameRun going in new[] { below, right })
            {
                Assert.DoesNotContain("LoseExplosion", going.Output);
                // The 'V' at (4,5) shows the piece was placed.
                Assert.Equal('V', GameRun.Cell(going.After("show"), 4, 5));
            }
            Assert.Contains("audio: LoseExplosion", none.Output);
        }

        [Fact]
        public void DiagonalNeighboursDoNotJoinAGroup()
        {
            // The piece lands as "RR" in columns 2–3 of row 1. It touches the row-0 reds only
            // diagonally, so nothing clears.
            GameRun game = PlaceOn(new[] { "......", "......", "......", "......", "......", "RRGY.." }, "4,4", "2.5 1");
            Assert.Equal(" ..RR.. ", GameRun.Row(game.After("show"), 1));
            Assert.Equal(" RRGY.. ", GameRun.Row(game.After("show"), 0));
            Assert.DoesNotContain("Chainx", game.Output);
        }

        [Fact]
        public void ATokenBetweenTwoGroupsClearsWithBoth()
        {
            string tap = "down 2.5 -2.5; up 2.5 -2.5; wait 0.5; ";
            // One tap turns the piece upright, and the drop puts it in column 3 between the reds
            // on the left and the blues on the right.
            GameRun game = PlaceOn(new[] { "......", "......", "......", "......", "....B.", "RRR.BB" }, "9,9", "3 0.5", tap);
            string shown = game.After("show");
            // The three reds, the three blues and both piece bits all clear, leaving rows 0 and 1
            // empty and a score of 11.
            Assert.Equal(" ...... ", GameRun.Row(shown, 0));
            Assert.Equal(" ...... ", GameRun.Row(shown, 1));
            Assert.Equal("11", GameRun.Label(shown, "Score"));
        }
    }
}
