/*
 * Each test first calls Build, which on its first call only, under a lock, gives PlayerPrefs a
 * fresh temporary folder, seeds Random with 1, builds Start.Scene and runs one 0.1 s engine step.
 * The scene, its singletons, the bit pool and PlayerPrefs then outlive every test, so several
 * tests undo their changes before returning: they reset the grid and pool, click the mute button
 * twice, or restore the console. Put places pooled bits on the grid by hand, and Shown counts
 * interstitials in captured console output.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>What shows in no output, checked on a scene built in this process: one scene
    /// for the class, whose tests run one after another.</summary>
    public class InProcessTests
    {
        static readonly object gate = new object();
        static bool built;

        static void Build()
        {
            lock (gate)
            {
                if (built)
                    return;
                // The stub reads PlayerPrefs.txt from this folder on first use, so a new
                // GUID-named folder makes every run start with no saved keys, noads included.
                Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-inproc-" + System.Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Application.persistentDataPath);
                // Seed 1 makes random choices made during the build repeat from run to run.
                UnityEngine.Random.InitState(1);
                Start.Scene.Build();
                Engine.Step(0.1f);
                built = true;
            }
        }

        static PuzzleBit Put(int x, int y)
        {
            PuzzleBit bit = PuzzlePiece.getBitFromPool().GetComponent<PuzzleBit>();
            // (x + 2y) % 4 + 1 gives variations 1 to 4, with side neighbours one apart and stacked
            // neighbours two apart modulo 4, so no two touching bits share one; for x = 1, y = 2
            // it is 5 % 4 + 1 = 2.
            bit.SetVariation((PuzzleBit.VARIATION)((x + 2 * y) % 4 + 1));
            bit.transform.parent = PuzzleGrid.instance.transform;
            bit.transform.localPosition = new Vector3(x, y, 0);
            bit.gameObject.SetActive(true);
            bit.puzzleState = PuzzleBit.STATE.POSITIONED;
            // The bit goes into both _bits and _grid, and _grid is indexed row first, as [y, x].
            PuzzleGrid.instance._bits.Add(bit.gameObject);
            PuzzleGrid.instance._grid[y, x] = bit.gameObject;
            return bit;
        }

        [Fact]
        public void AGameIsNotLostWhileBitsAreStillFalling()
        {
            Build();
            PuzzleGrid grid = PuzzleGrid.instance;
            // Thirty-six Put calls fill the 6 by 6 grid, which the test expects
            // CheckLooseCondition to report as lost.
            for (int x = 0; x < 6; x++)
                for (int y = 0; y < 6; y++)
                    Put(x, y);
            Assert.True(grid.CheckLooseCondition());
            // Marking one bit, row 5 column 2, as still RELEASED must turn that loss off.
            grid._grid[5, 2].GetComponent<PuzzleBit>().puzzleState = PuzzleBit.STATE.RELEASED;
            Assert.False(grid.CheckLooseCondition());
            // Both resets clear what Put placed and took from the pool, so later tests start from
            // an empty grid.
            grid.reset();
            PuzzlePiece.reset();
        }

        [Fact]
        public void TheSoundButtonShowsWhetherSoundIsOn()
        {
            Build();
            JalreTo.Popup_Setting_Custom settings = Start.Scene.root.transform.Find("Popups/Popup_Setting_Custom").GetComponent<JalreTo.Popup_Setting_Custom>();
            UISprite icon = settings.transform.Find("Button_Sound/Icon").GetComponent<UISprite>();
            Assert.Equal("SettingsMuteToggleON", icon.spriteName);
            settings.OnMuteClick();
            Assert.Equal("SettingsMuteToggleOFF", icon.spriteName);
            Assert.False(JalreTo.Audio.instance.soundOn);
            settings.OnMuteClick();
            Assert.Equal("SettingsMuteToggleON", icon.spriteName);
        }

        [Fact]
        public void InterstitialsKeepToTheSessionAndDayCapsAndSkipNoAdsPlayers()
        {
            Build();
            AdsManager ads = AdsManager.instance;
            // Zeroing the time cap leaves the session cap of 2 and the day cap of 3 as the limits
            // under test.
            ads.interstitial_time_cap = 0;
            ads.interstitial_cap_per_session = 2;
            ads.interstitial_cap_per_day = 3;
            StringWriter output = new StringWriter();
            TextWriter console = System.Console.Out;
            // Shows are counted from standard output, so the console goes into output until the
            // finally block puts it back.
            System.Console.SetOut(output);
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    System.Threading.Thread.Sleep(5);
                    ads.ShowInterstitialIfPossible();
                }
                // Three tries against a session cap of 2 give 2 shows.
                Assert.Equal(2, Shown(output));
                System.Threading.Thread.Sleep(5);
                // A resume is expected to add one show, reaching the day cap of 3; the next resume
                // must then add none.
                Engine.SendToAll("OnApplicationPause", false);
                Assert.Equal(3, Shown(output));
                System.Threading.Thread.Sleep(5);
                Engine.SendToAll("OnApplicationPause", false);
                Assert.Equal(3, Shown(output));
                // Even with the day cap raised to 10, noads set to 1 must block the show; once the
                // key is deleted, the next resume gives the fourth.
                ads.interstitial_cap_per_day = 10;
                PlayerPrefs.SetInt("noads", 1);
                System.Threading.Thread.Sleep(5);
                Engine.SendToAll("OnApplicationPause", false);
                Assert.Equal(3, Shown(output));
                PlayerPrefs.DeleteKey("noads");
                Engine.SendToAll("OnApplicationPause", false);
                Assert.Equal(4, Shown(output));
            }
            finally
            {
                System.Console.SetOut(console);
            }
        }

        [Fact]
        public void AColourLimitTakesOneToSevenColoursSoTheCountMarkerIsNeverDrawn()
        {
            Assert.True(new PuzzleBit.VariationsLimit { variations_quanity = 7 }.IsValid());
            Assert.False(new PuzzleBit.VariationsLimit { variations_quanity = 8 }.IsValid());
        }

        static int Shown(StringWriter output)
        {
            return System.Text.RegularExpressions.Regex.Matches(output.ToString(), "ads: interstitial").Count;
        }

        [Fact]
        public void TheSharePictureIsTakenFromItsCamera()
        {
            Build();
            GameManager.instance.eventTakeScreenshot();
            Assert.NotNull(GameManager.instance.sharePicture);
            // The active RenderTexture is expected to be left at the share camera's target
            // texture.
            Assert.Same(SharePictureTaker.instance.GetComponent<Camera>().targetTexture, RenderTexture.active);
            Assert.Equal(JalreTo.TorroDorArcade.instance.getScore().ToString(), SharePictureTaker.instance.scoreText.text);
        }

        [Fact]
        public void StateBehavioursHideTheParentDoNothingOrMarkTheBitPositioned()
        {
            Build();
            GameObject holder = new GameObject("Holder");
            // The holder stays inactive while the tutorial and both animators are set up, and is
            // switched on only afterwards.
            holder.SetActive(false);
            GameObject tutorial = new GameObject("Tutorial");
            tutorial.transform.parent = holder.transform;
            Animator animator = tutorial.AddComponent<Animator>();
            animator.AddState("End", 0.1f, "Idle", ScriptableObject.CreateInstance<AnimationTutorialEnd>(), ScriptableObject.CreateInstance<FinishAllTutorials>());
            animator.AddState("Idle", 0, null);
            PuzzleBit bit = PuzzlePiece.getBitFromPool().GetComponent<PuzzleBit>();
            Animator bitAnimator = bit.gameObject.AddComponent<Animator>();
            bitAnimator.AddState("Land", 0.1f, "Idle", ScriptableObject.CreateInstance<AnimationStateFix>());
            bitAnimator.AddState("Idle", 0, null);
            holder.SetActive(true);
            bit.gameObject.SetActive(true);
            bit.puzzleState = PuzzleBit.STATE.RELEASED;
            // The test expects the End behaviours to hide the holder, not the Tutorial object that
            // carries them, and the Land behaviour to mark the released bit POSITIONED.
            Engine.Step(0.2f);
            Assert.False(holder.activeSelf);
            Assert.True(tutorial.activeSelf);
            Assert.Equal(PuzzleBit.STATE.POSITIONED, bit.puzzleState);
            // The pooled bit is switched off again and loses the added Animator, so later tests
            // get it back as it came.
            bit.gameObject.SetActive(false);
            Object.Destroy(bitAnimator);
        }

        [Fact]
        public void AGemShakesEveryThreeToFiveSecondsAndTheBarSpriteKeepsItsColour()
        {
            Build();
            GameObject gem = new GameObject("Gem");
            Animator animator = gem.AddComponent<Animator>();
            animator.AddState("Idle", 0, null);
            animator.AddState("Shake", 0.1f, "Idle");
            animator.AddTransition("GemShake", "Shake");
            gem.AddComponent<GemShake>();
            System.Collections.Generic.List<float> shakes = new System.Collections.Generic.List<float>();
            // About 160 steps of 0.1 s cover 16 s. Readings within 0.5 s of the last recorded one
            // count as the same shake, and the 2.8 to 5.2 s ranges allow 0.2 s of step slack
            // around three to five seconds.
            for (float t = 0; t < 16; t += 0.1f)
            {
                Engine.Step(0.1f);
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shake") && (shakes.Count == 0 || t - shakes[shakes.Count - 1] > 0.5f))
                    shakes.Add(t);
            }
            Assert.InRange(shakes.Count, 3, 5);
            Assert.InRange(shakes[0], 2.8f, 5.2f);
            for (int i = 1; i < shakes.Count; i++)
                Assert.InRange(shakes[i] - shakes[i - 1], 2.8f, 5.2f);
            // Off, the chain stops; back on, a fresh wait of at least three seconds begins.
            gem.SetActive(false);
            Engine.Step(6);
            gem.SetActive(true);
            // 25 steps make 2.5 s, short of the three-second wait, so Shake must not appear.
            for (int i = 0; i < 25; i++)
            {
                Engine.Step(0.1f);
                Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Shake"));
            }

            GameObject bar = new GameObject("Bar");
            UISprite sprite = bar.AddComponent<UISprite>();
            RainbowBarColorSwitcher switcher = bar.AddComponent<RainbowBarColorSwitcher>();
            switcher.color = new Color(0.2f, 0.4f, 0.6f);
            Engine.Step(0.1f);
            // The green value of 0.4 set on the switcher is expected on the sprite after one step.
            Assert.Equal(0.4f, sprite.color.g);
        }
    }
}
