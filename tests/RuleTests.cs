using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules the core jobs rest on: when a game is lost, and which bits a match
    /// clears.</summary>
    public class RuleTests
    {
        const string Place = "click PlayButton; wait 0.5; {2}down 2.5 -2; move {0} {1}; wait 3; up {0} {1}; wait 1.5; show";

        static GameRun PlaceOn(string[] board, string piece, float x, float y, string taps = "")
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Board(board).Save("current", piece);
            game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, Place, x, y, taps));
            return game;
        }

        [Fact]
        public void RoomBelowOrToTheRightOfAnEmptyTopCellKeepsTheGameGoing()
        {
            GameRun below = PlaceOn(GameRun.FullBoard((0, 5), (0, 4), (4, 5), (5, 5)), "1,3", 5, 5);
            GameRun right = PlaceOn(GameRun.FullBoard((0, 5), (1, 5), (4, 5), (5, 5)), "1,3", 5, 5);
            GameRun none = PlaceOn(GameRun.FullBoard((0, 5), (4, 5), (5, 5)), "1,3", 5, 5);
            foreach (GameRun going in new[] { below, right })
            {
                Assert.DoesNotContain("LoseExplosion", going.Output);
                Assert.Equal('V', GameRun.Cell(going.After("show"), 4, 5));
            }
            Assert.Contains("audio: LoseExplosion", none.Output);
        }

        [Fact]
        public void DiagonalNeighboursDoNotJoinAGroup()
        {
            GameRun game = PlaceOn(new[] { "......", "......", "......", "......", "......", "RRGY.." }, "4,4", 2.5f, 1);
            Assert.Equal(" ..RR.. ", GameRun.Row(game.After("show"), 1));
            Assert.Equal(" RRGY.. ", GameRun.Row(game.After("show"), 0));
            Assert.DoesNotContain("Chainx", game.Output);
        }

        [Fact]
        public void ATokenBetweenTwoGroupsClearsWithBoth()
        {
            string tap = "down 2.5 -2.5; up 2.5 -2.5; wait 0.5; ";
            GameRun game = PlaceOn(new[] { "......", "......", "......", "......", "....B.", "RRR.BB" }, "9,9", 3, 0.5f, tap);
            string shown = game.After("show");
            Assert.Equal(" ...... ", GameRun.Row(shown, 0));
            Assert.Equal(" ...... ", GameRun.Row(shown, 1));
            Assert.Equal("11", GameRun.Label(shown, "Score"));
        }
    }

    /// <summary>Rules whose effect shows in no output, checked on a scene built in this
    /// process.</summary>
    public class InProcessRuleTests
    {
        static readonly object gate = new object();
        static bool built;

        static void Build()
        {
            lock (gate)
            {
                if (built)
                    return;
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-inproc-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Application.persistentDataPath);
                UnityEngine.Random.InitState(1);
                Start.Scene.Build();
                Engine.Step(0.1f);
                built = true;
            }
        }

        static PuzzleBit Put(int x, int y)
        {
            PuzzleBit bit = PuzzlePiece.getBitFromPool().GetComponent<PuzzleBit>();
            bit.SetVariation((PuzzleBit.VARIATION)((x + 2 * y) % 4 + 1));
            bit.transform.parent = PuzzleGrid.instance.transform;
            bit.transform.localPosition = new Vector3(x, y, 0);
            bit.gameObject.SetActive(true);
            bit.puzzleState = PuzzleBit.STATE.POSITIONED;
            PuzzleGrid.instance._bits.Add(bit.gameObject);
            PuzzleGrid.instance._grid[y, x] = bit.gameObject;
            return bit;
        }

        [Fact]
        public void AGameIsNotLostWhileBitsAreStillFalling()
        {
            Build();
            PuzzleGrid grid = PuzzleGrid.instance;
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                    Put(x, y);
            Assert.True(grid.CheckLooseCondition());
            grid._grid[5, 2].GetComponent<PuzzleBit>().puzzleState = PuzzleBit.STATE.RELEASED;
            Assert.False(grid.CheckLooseCondition());
            grid.reset();
            PuzzlePiece.reset();
        }
    }
}
