/*
 * Drives whole game runs through scripted input and checks the text snapshots they print: placing
 * a piece, turning it by taps, matches and chains, coin spawning and payout, the special bar, and
 * losing. Each test builds a GameRun with prefs that skip the tutorial and may lay out a board and
 * saved values. It then runs one script of clicks, drags, waits and shows. Finally it reads rows,
 * cells and labels from the snapshots in the order the shows were taken. Row -2 is the tray:
 * trimmed it reads "@ " followed by the current piece's two bits, a space and the preview's two.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Core play, past the tutorial.</summary>
    public class PlayTests
    {
        [Fact]
        public void PlacingShowsShadowsDropsTheBitsAndBringsTheNextPiece()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // The shows come in this order: the starting tray, a hover over 1.5 4, the placed
            // piece, a hover over taken cells at 1.5 0, the piece back after that release, and the
            // piece back after a drop off the board at 2.5 -4.
            game.Run("click PlayButton; wait 0.5; show; " + GameRun.Hold("1.5 4") + "show; up 1.5 4; wait 2; show; "
                + GameRun.Hold("1.5 0") + "show; up 1.5 0; wait 1; show; " + GameRun.Drop("2.5 -4") + "wait 1; show");
            string start = game.After("show");
            // Characters 2–3 and 5–6 of the trimmed tray row are the current piece and the
            // preview, kept to trace them into later snapshots.
            string first = GameRun.Row(start, -2).Trim().Substring(2, 2), next = GameRun.Row(start, -2).Trim().Substring(5, 2);
            // Hovering over row 4 shades columns 1 and 2 with "s"; a row string has one padding
            // character on each side of its six cells.
            Assert.Equal(" .ss... ", GameRun.Row(game.After("show", 2), 4));
            string placed = game.After("show", 3);
            // Released over row 4, the bits land in row 0 in the same columns and the score rises
            // from 0 to 1.
            Assert.Equal(" ." + first + "... ", GameRun.Row(placed, 0));
            Assert.Equal("1", GameRun.Label(placed, "Score"));
            // The preview has moved into the current slot, and a fresh two-bit preview follows it.
            Assert.StartsWith("@ " + next + " ", GameRun.Row(placed, -2).Trim());
            string newNext = GameRun.Row(placed, -2).Trim().Substring(5, 2);
            Assert.Equal(2, newNext.Trim().Length);
            // Over taken cells no shadow shows and the piece goes back; off the board too.
            Assert.DoesNotContain("s", GameRun.Row(game.After("show", 4), 0));
            // Neither failed placement changes the tray or the score.
            foreach (string back in new[] { game.After("show", 5), game.After("show", 6) })
            {
                Assert.Equal("@ " + next + " " + newNext, GameRun.Row(back, -2).Trim());
                Assert.Equal("1", GameRun.Label(back, "Score"));
            }
            Assert.Contains("audio: PieceReturn", game.After("up 2.5 -4"));
        }

        [Fact]
        public void EachTapTurnsThePieceAQuarterAndATurnedPieceIsPlacedAsAColumn()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // The tap lands on the tray piece; a quarter turn takes half a second to settle.
            string tap = "down 2.5 -2.5; up 2.5 -2.5; wait 0.5; ";
            // Show 1 is flat, show 2 follows one tap, show 3 follows four taps in all, and show 4
            // follows a fifth tap, a drop at 3 2 and a tap on the emptied slot.
            game.Run("click PlayButton; wait 0.5; show; " + tap + "show; " + tap + tap + tap + "show; " + tap
                + GameRun.Drop("3 2") + "down 2.5 -2; up 2.5 -2; wait 2; show");
            string flat = GameRun.Row(game.After("show"), -2);
            string turned = game.After("show", 2);
            // In the untrimmed tray row " @ ab cd " the current bits sit at indices 3 and 4. After
            // one tap, bit a stands at cell (2, -2) above bit b at (2, -3).
            Assert.Equal(flat[3], GameRun.Cell(turned, 2, -2));
            Assert.Equal(flat[4], GameRun.Cell(turned, 2, -3));
            // Four quarter turns bring the tray back to exactly the flat row.
            Assert.Equal(flat, GameRun.Row(game.After("show", 3), -2));
            string column = game.After("show", 4);
            // The turned piece lands upright in column 3, with its first bit in row 1 over its
            // second in row 0.
            Assert.Equal(flat[3], GameRun.Cell(column, 3, 1));
            Assert.Equal(flat[4], GameRun.Cell(column, 3, 0));
            // A tap on the emptied slot does nothing: the next piece arrives flat.
            Assert.Equal(flat.Substring(6, 2), GameRun.Row(column, -2).Substring(3, 2));
            Assert.DoesNotContain("error:", game.Output);
        }

        [Fact]
        public void AMatchClearsCountsUpAndTheFallMakesAChain()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            game.Board("......", "......", "......", "BB....", "RR....", "BBGY..").Save("current", "4,4");
            // Twelve snapshots 0.1 s apart catch the score while it is still counting.
            string steps = string.Concat(Enumerable.Repeat("wait 0.1; show; ", 12));
            game.Run("click PlayButton; wait 0.5; " + GameRun.Drop("2.5 1") + steps + "wait 3; show");
            int[] scores = Enumerable.Range(1, 12).Select(i => int.Parse(GameRun.Label(game.After("show", i), "Score"))).ToArray();
            // The score passes 3, never rises by more than 1 between snapshots, and is still below
            // its final 9 at some point, so it counts up rather than jumping.
            Assert.Contains(3, scores);
            Assert.All(scores.Zip(scores.Skip(1)), p => Assert.InRange(p.Second - p.First, 0, 1));
            Assert.Contains(scores, s => s < 9);
            Assert.Contains(game.After("show", 12).Split('\n'), l => l.StartsWith("Motivator/") && l.EndsWith("!"));
            // The snapshot taken 3 s later shows the settled board after the chain.
            string end = game.After("show", 13);
            Assert.Equal(" ..GY.. ", GameRun.Row(end, 0));
            Assert.Equal(" ...... ", GameRun.Row(end, 1));
            Assert.Equal("9", GameRun.Label(end, "Score"));
            Assert.DoesNotContain(end.Split('\n'), l => l.StartsWith("Motivator/"));
            // The requirement chain1 > 0 fails when the sound is missing (-1), and the second
            // index must come after the first.
            int chain1 = game.Output.IndexOf("audio: Chainx1"), chain2 = game.Output.IndexOf("audio: Chainx2");
            Assert.True(chain1 > 0 && chain2 > chain1);
        }

        [Fact]
        public void CoinsComeEverySevenToElevenTurnsAndMatchedCoinsArePaid()
        {
            // A stock of 60 Reshuffles covers the 44 presses, each of which counts as a turn.
            GameRun spawn = new GameRun(GameRun.PastTutorial, "powerup_Reshuffle=60");
            spawn.Board("......", "......", "......", "......", "YGRVYG", "VYGRVY");
            string swaps = string.Concat(Enumerable.Range(0, 44).Select(i => "click Reshuffle; wait 0.5; show; "));
            spawn.Run("click PlayButton; wait 0.5; " + swaps);
            // Coins show as 'c' or '$'; only rows 0 and 1 hold bits on this board.
            int[] coins = Enumerable.Range(1, 44).Select(i => {
                string shown = spawn.After("show", i);
                return GameRun.Row(shown, 0).Count(c => c == 'c' || c == '$') + GameRun.Row(shown, 1).Count(c => c == 'c' || c == '$');
            }).ToArray();
            // If no snapshot holds exactly one coin, IndexOf gives -1 and firstCoin becomes 0,
            // which fails the range check.
            int firstCoin = System.Array.IndexOf(coins, 1) + 1;
            Assert.InRange(firstCoin, 7, 11);
            // The snapshot one turn earlier still has no coin, so turn firstCoin is where the
            // first one appears.
            Assert.Equal(0, coins[firstCoin - 2]);
            string last = spawn.After("show", 44);
            Assert.Equal(1, (GameRun.Row(last, 0) + GameRun.Row(last, 1)).Count(c => c == '$'));
            // One coin every 7 to 11 turns gives 44 / 11 = 4 up to 44 / 7 ≈ 6 coins after 44
            // turns.
            Assert.InRange(coins[43], 4, 6);

            foreach ((string flag, string paid) in new[] { ("duplicate=0", "6"), ("duplicate=1", "12") })
            {
                GameRun match = new GameRun(GameRun.PastTutorial, flag);
                // The gemsOnGrid value is six comma-separated rows, of which only the first is
                // nonzero.
                match.Board("......", "......", "......", "......", "......", "RR.GY.").Save("gemsOnGrid", "1,5,0,0,0,0" + string.Concat(Enumerable.Repeat("\n0,0,0,0,0,0", 5))).Save("current", "4,4");
                match.Run("click PlayButton; wait 0.5; show; " + GameRun.Drop("1.5 1") + "wait 0.6; show");
                // Before the drop, cells 0 and 1 of row 0 show "c$".
                Assert.Equal(" c$.GY. ", GameRun.Row(match.After("show"), 0));
                // A match through both coin cells pays 6 with duplicate=0 and 12 with duplicate=1,
                // shown as floating text and saved to coins.
                Assert.Equal("+" + paid, GameRun.Label(match.After("show", 2), "FloatingText(Clone)"));
                Assert.Equal(paid, match.Prefs()["coins"]);
            }
        }

        [Fact]
        public void AFullBarTurnsThePieceIntoTokensAndTheNextLevelNeedsMore()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // Each press of V is followed by a show. The first gives half a bar. The second fills
            // it, turning the tray piece into "TT" and emptying the bar 2 s later. The third, at
            // the next level, adds only a third.
            game.Run("click PlayButton; wait 0.5; key V; wait 1; show; key V; wait 0.6; show; wait 2; show; key V; wait 1; show");
            Assert.Equal("50%", GameRun.Label(game.After("show"), "SpecialBar/%/Current %"));
            Assert.StartsWith("@ TT ", GameRun.Row(game.After("show", 2), -2).Trim());
            Assert.Equal("0%", GameRun.Label(game.After("show", 3), "SpecialBar/%/Current %"));
            string next = game.After("show", 4);
            Assert.Equal("+33%", GameRun.Label(next, "SpecialBar/%/Next %"));
            Assert.Equal("33%", GameRun.Label(next, "SpecialBar/%/Current %"));
        }

        [Fact]
        public void WithNoRoomLeftTheGameIsLostAndPlayStartsAnew()
        {
            GameRun game = new GameRun(GameRun.PastTutorial);
            // The board is full except cells (4,5) and (5,5), so the saved piece fits there but
            // leaves no room after it.
            game.Board(GameRun.FullBoard((4, 5), (5, 5))).Save("current", "1,3").Save("dropitscore", "7");
            // Left while the lose screen shows, the lost board is not saved over the last turn's.
            string laid = game.Load("grid");
            // The first run loses and then quits while the lose screen is still up.
            game.Run("click PlayButton; wait 0.5; " + GameRun.Drop("5 5") + "wait 0.5; pause; quit");
            Assert.Equal(laid, game.Load("grid"));
            // The piece is saved again so that the second run starts from the same position.
            game.Save("current", "1,3");
            // Show 1 is the lose screen, show 2 the menu 3 s later, and show 3 a fresh game after
            // Play.
            game.Run("click PlayButton; wait 0.5; " + GameRun.Drop("5 5") + "wait 0.5; show; wait 3; show; pause; click PlayButton; wait 0.5; show");
            Assert.Equal("No more room!", GameRun.Label(game.After("show"), "LoseScreen/Text"));
            Assert.Contains("audio: LoseExplosion", game.Output);
            string menu = game.After("show", 2);
            Assert.Null(GameRun.Label(menu, "LoseScreen/Text"));
            Assert.Equal(" ...... ", GameRun.Row(menu, 5));
            // Neither the lost game's save nor a pause at the menu comes back: the score starts at 0.
            string again = game.After("show", 3);
            Assert.Equal(" ...... ", GameRun.Row(again, 0));
            Assert.Equal("0", GameRun.Label(again, "Score"));
            // The fresh game starts with an empty board and a two-bit piece in the tray.
            Assert.Equal(2, GameRun.Row(again, -2).Trim().Substring(2, 2).Trim().Length);
        }
    }
}
