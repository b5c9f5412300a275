/*
 * Plays the tutorial through GameRun scripts and checks each step from text snapshots, then checks
 * that a part-done tutorial restarts and that only a run past it saves grid, current and next.
 * Drag appends a two-second wait and a show to a drop, so each drag adds one snapshot that
 * After("show", n) numbers in order.
 */
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static string Drag(string to)
        {
            return GameRun.Drop(to) + "wait 2; show; ";
        }

        [Fact]
        public void TheWholeTutorial()
        {
            GameRun game = new GameRun();
            // Drops at 4.5 3, 2.5 3 and 4 2.5 miss the guide and leave board and slot unchanged;
            // the tap at 2.5 -2.5 narrows the guide to one column in rows 2 and 3, as snapshot 5
            // shows.
            game.Run("click PlayButton; wait 0.5; show; " + Drag("4.5 3") + Drag("2.5 2") + Drag("2.5 3")
                + "down 2.5 -2.5; up 2.5 -2.5; wait 0.5; show; " + Drag("4 2.5") + Drag("2 2.5")
                + GameRun.Drop("3.5 2") + "wait 0.5; show; wait 3; show; click DropItUnlockPowerupPopup/Button_Ok; click Reshuffle; show; click Button_Free; "
                + "click Reshuffle; wait 0.5; show; key V; key V; wait 1.5; show");
            string start = game.After("show");
            Assert.Equal("Welcome! / Drag the piece onto the dotted line", GameRun.Label(start, "Tutorial/Label"));
            Assert.Equal("@ RB RR", GameRun.Row(start, -2).Trim());
            Assert.Equal(" ..::.. ", GameRun.Row(start, 2));
            Assert.Equal(" ...... ", GameRun.Row(game.After("show", 2), 0));
            string first = game.After("show", 3);
            Assert.Equal(" ..RB.. ", GameRun.Row(first, 0));
            Assert.Equal("@ RR RB", GameRun.Row(first, -2).Trim());
            Assert.Equal("@ RR RB", GameRun.Row(game.After("show", 4), -2).Trim());
            string turned = game.After("show", 5);
            Assert.Equal(" ..:... ", GameRun.Row(turned, 3));
            Assert.Equal(" ..:... ", GameRun.Row(turned, 2));
            Assert.Equal(" ..RB.. ", GameRun.Row(game.After("show", 6), 0));
            string second = game.After("show", 7);
            Assert.Equal(" ..R... ", GameRun.Row(second, 1));
            Assert.Equal(" ..R::. ", GameRun.Row(second, 2));
            Assert.StartsWith("@ RB ", GameRun.Row(second, -2).Trim());
            // Snapshot 8 comes 0.5 seconds after the drop, before the match clears; snapshot 9,
            // three seconds on, shows the B pair left in row 0.
            Assert.Equal(" ..RRB. ", GameRun.Row(game.After("show", 8), 1));
            string matched = game.After("show", 9);
            Assert.Equal(" ...BB. ", GameRun.Row(matched, 0));
            Assert.EndsWith(" BB", GameRun.Row(matched, -2).Trim());
            Assert.Equal("Swap unlocked!", GameRun.Label(matched, "Popups/DropItUnlockPowerupPopup/swap/Text"));
            Assert.Equal("+1 Reshuffle", GameRun.Label(game.After("show", 10), "Popups/DropItPowerupPopup/Button_Free/Label"));
            Assert.Contains("analytics: Gameplay/Booster used/Skip/1", game.Output);
            string swapped = game.After("show", 11);
            Assert.StartsWith("@ BB ", GameRun.Row(swapped, -2).Trim());
            // The second Reshuffle click spends the free one from the popup, so the count is 0 and
            // the slot now starts with BB.
            Assert.Equal("0", GameRun.Label(swapped, "PowerUps/Reshuffle/Count"));
            string rainbow = game.After("show", 12);
            Assert.StartsWith("@ TT ", GameRun.Row(rainbow, -2).Trim());
            Assert.Equal("Rainbow tokens match any colour", GameRun.Label(rainbow, "Popups/DropItTutorialPopup/Rainbow/Text"));
            Assert.Equal("14", game.Prefs()["TutoState"]);
        }

        [Fact]
        public void AnUnfinishedTutorialRestartsAndAFinishedOneLetsGamesBeSaved()
        {
            // TutoState 6 still restarts the tutorial from its first piece and guide, and
            // Reshuffle stays inactive though one is owned.
            GameRun unfinished = new GameRun("TutoState=6", "powerup_Reshuffle=1");
            unfinished.Run("click PlayButton; wait 0.5; show; click Reshuffle; " + Drag("2.5 2"));
            string start = unfinished.After("show");
            Assert.Equal("@ RB RR", GameRun.Row(start, -2).Trim());
            Assert.Equal(" ..::.. ", GameRun.Row(start, 2));
            Assert.Contains("not active: Reshuffle", unfinished.After("click Reshuffle"));
            Assert.Equal("4", unfinished.Prefs()["TutoState"]);
            Assert.False(unfinished.Saved("grid"));

            GameRun finished = new GameRun(GameRun.PastTutorial);
            finished.Run("click PlayButton; wait 0.5; " + Drag("2.5 2"));
            // The grid's first line holds row 0: the piece dropped at 2.5 2 leaves two values from
            // 1 to 7 in columns 2 and 3 and zeros elsewhere.
            Assert.Matches("^0,0,[1-7],[1-7],0,0$", finished.Load("grid").Split('\n')[0]);
            Assert.True(finished.Saved("current"));
            Assert.True(finished.Saved("next"));
        }
    }
}
