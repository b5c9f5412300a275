// The host's part: builds in code the objects that the game's Unity scene would hold, wires the
// fields the scripts read and gives each animator its states.
using System.Collections.Generic;
using System.Linq;
using JalreTo;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Build must run once before the game starts; it fills root and the prefabs holder. Program
    /// reads root to trim the object paths that Show prints.
    /// </summary>
    public static class Scene
    {
        public static GameObject root;
        /// <summary>
        /// Parent of the template objects: bit background, puzzle bit, piece and floating text. It
        /// is made inactive at once, so the templates sit outside the live hierarchy.
        /// </summary>
        static GameObject prefabs;

        /// <summary>
        /// Each name becomes a 0.3 second clip for Audio, which keys its sources by these names, so
        /// playName must use them exactly.
        /// </summary>
        static readonly string[] clipNames = {
            "Chainx1", "Chainx2", "Chainx3", "ErrorEffect", "ExplosionEffect", "LoseExplosion", "MenuButton",
            "PieceDropped", "PieceMove", "PiecePlaced", "PieceReturn", "PieceRotated", "PieceSpawn", "Rainbow",
            "RainbowStars", "ReshuffleEffect", "ReshuffleEffectSpawnPiece", "Swap", "button" };

        /// <summary>
        /// One sprite is made per name for a bit's variation sprites, in this order. Their first
        /// letters V, Y, G, R, B, L and O all differ, so Show's one-letter cells tell the colours
        /// apart.
        /// </summary>
        static readonly string[] colourNames = { "Violet", "Yellow", "Green", "Red", "Blue", "Lightblue", "Orange" };

        // Buttons stand left of the board, out of the way of falling bits: physics ignores layers.
        const float UiX = -20;

        /// <summary>
        /// Creates a named child at a local position with z always 0; parent must be a built
        /// object, since its transform is read straight away.
        /// </summary>
        static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// The sprite carries only a name; Show draws a cell as that name's first character, so
        /// "+mark" prints as +.
        /// </summary>
        static Sprite MakeSprite(string name)
        {
            return new Sprite { name = name };
        }

        /// <summary>
        /// A null sprite name leaves the renderer with no sprite, which Show skips. order decides
        /// which sprite Show prints when several round to the same cell.
        /// </summary>
        static SpriteRenderer Visual(GameObject go, string sprite, int order)
        {
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sprite = sprite == null ? null : MakeSprite(sprite);
            r.sortingOrder = order;
            return r;
        }

        /// <summary>
        /// When key is given, a TranslateNGUIlabel with that key is added beside the label; labels
        /// built this way are passed empty text here.
        /// </summary>
        static UILabel Label(GameObject parent, string name, string text = "", string key = null)
        {
            GameObject go = Obj(name, parent);
            UILabel label = go.AddComponent<UILabel>();
            label.text = text;
            if (key != null)
                go.AddComponent<TranslateNGUIlabel>().key = key;
            return label;
        }

        /// <summary>
        /// The BoxCollider2D is what Program's Touch checks for being enabled. The UIButton's
        /// onClick calls method on target by name, and Program's click command sends OnClick to
        /// this object.
        /// </summary>
        static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method, float x = 0, float y = 0)
        {
            GameObject go = Obj(name, parent, x, y);
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
            return go;
        }

        /// <summary>An animator whose first state lasts the given time, then goes to "Done" and
        /// runs the behaviour on the way out.</summary>
        static Animator OneShot(GameObject go, string state, float length, StateMachineBehaviour behaviour)
        {
            Animator a = go.AddComponent<Animator>();
            a.AddState(state, length, "Done", behaviour);
            // Done takes no follow-up state, so the animator ends there.
            a.AddState("Done", 0, null);
            return a;
        }

        /// <summary>
        /// Everything is built under root while root is inactive; root is switched on only at the
        /// end, after every field is wired and the piece template is registered.
        /// </summary>
        public static void Build()
        {
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            root = new GameObject("Scene");
            root.SetActive(false);

            // The managers come first because later steps take their components as targets;
            // PlayButton, for example, calls gameManager.play.
            GameManager gameManager = Obj("GameManager", root).AddComponent<GameManager>();
            Obj("SaveGameSystem", root).AddComponent<SaveGameSystem>();
            Obj("TorroDorArcade", root).AddComponent<TorroDorArcade>();
            // Audio reads clips in Awake, so the array is assigned in the same statement that adds
            // the component.
            Obj("Audio", root).AddComponent<Audio>().clips = clipNames.Select(n => new AudioClip { name = n, length = 0.3f }).ToArray();

            GameObject camera = Obj("Main Camera", root);
            // Tagged MainCamera so that Camera.main finds it. At (2.5, 3) with size 7, Show's rows
            // run from -4 to 10 around the limiters' centre line x 2.5.
            camera.transform.localPosition = new Vector3(2.5f, 3f, -10f);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 7;

            // Objects the popups call into are made first and wired after.
            GameObject grid = Obj("PuzzleGrid", root);
            // The slot sits at a half cell, and its bits 0.9 apart are spread a little so that they never
            // share a cell, whether the piece lies flat or stands up.
            GameObject containerObject = Obj("PuzzlePieceContainer", root, 2.5f, -2.5f);
            // Scaling by 1.12 turns a 0.9 spacing into about 1.008, just over one cell.
            containerObject.transform.localScale = new Vector3(1.12f, 1.12f, 1);
            PuzzlePieceContainer container = containerObject.AddComponent<PuzzlePieceContainer>();

            BuildPopups(container);
            BuildGrid(grid, container);
            // BuildPieces returns the Player that BuildTutorialAndPowerUps needs and sets
            // piecePrefab, which is registered at the end of Build.
            Player player = BuildPieces(container);
            BuildContainer(containerObject, container);
            BuildBarAndScore(container);
            BuildTutorialAndPowerUps(container, player);

            Obj("DropitSave", root).AddComponent<DropitSave>();
            Obj("AdsManager", root).AddComponent<AdsManager>();
            BuildMotivator(camera.GetComponent<Camera>());

            PopUpsColors colors = Obj("PopUpsColors", root).AddComponent<PopUpsColors>();
            // Seven colours, as many as colourNames has entries.
            colors.cColor = new[] { new Color(0.6f, 0.2f, 0.8f), new Color(1, 0.9f, 0.1f), new Color(0.2f, 0.8f, 0.2f),
                new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.9f), new Color(0.4f, 0.8f, 1f), new Color(1, 0.5f, 0) };
            colors.motivationTexts = new[] { "Great!", "Nice!", "Awesome!" };
            colors.bombSprites = new[] { "Boom" };

            GameObject particles = Obj("ParticleManager", root);
            ParticleManager particleManager = particles.AddComponent<ParticleManager>();
            particleManager.simpleParticle = Obj("SimpleParticle", particles).AddComponent<ParticleSystem>();
            particleManager.gemParticle = Obj("GemParticle", particles).AddComponent<ParticleSystem>();

            // The menu sits at UiX and starts inactive. Its animator rests in Open; the Close
            // transition plays Closing for 0.3 s, runs AnimationMenuFinish and returns to Open.
            GameObject menuConfig = Obj("MenuConfig", root, UiX);
            MenuConfig menu = menuConfig.AddComponent<MenuConfig>();
            menu.menu = Obj("Menu", menuConfig);
            Animator menuAnimator = menu.menu.AddComponent<Animator>();
            menuAnimator.AddState("Open", 0, null);
            menuAnimator.AddState("Closing", 0.3f, "Open", ScriptableObject.CreateInstance<AnimationMenuFinish>());
            menuAnimator.AddTransition("Close", "Closing");
            Label(Button(menu.menu, "Settings", menu, "OpenSettings"), "Label", "", "Settings.Title");
            menu.menu.SetActive(false);
            // MenuButton hangs off MenuConfig rather than the inactive menu, so it stays clickable
            // while the menu is closed.
            Button(menuConfig, "MenuButton", menu, "OpenMenu");

            player.lose_screen = Obj("LoseScreen", root);
            // Inactive until shown; its Show state lasts 1 s before LoseScreenFinish runs.
            OneShot(player.lose_screen, "Show", 1f, ScriptableObject.CreateInstance<LoseScreenFinish>());
            Label(player.lose_screen, "Text", "", "Lose.Title");
            player.lose_screen.SetActive(false);

            GameObject black = Obj("BlackScreen", root, 2.5f, 3);
            // Order 100 is above every other order used here, so while this object is active its
            // cell prints as #. FadeOut runs BlackScreenClose after 0.5 s.
            Visual(black, "#", 100);
            OneShot(black, "FadeOut", 0.5f, ScriptableObject.CreateInstance<BlackScreenClose>());

            GameObject shareCamera = Obj("ShareCamera", root);
            // The share camera renders into a new RenderTexture that SharePictureTaker also holds.
            // GameManager.eventTakeScreenshot writes the score into scoreText before calling
            // GetPic.
            shareCamera.AddComponent<Camera>().targetTexture = new RenderTexture();
            SharePictureTaker share = shareCamera.AddComponent<SharePictureTaker>();
            share.renderTexture = shareCamera.GetComponent<Camera>().targetTexture;
            share.beatMyScoreText = Obj("BeatMyScore", shareCamera).AddComponent<UnityEngine.UI.Text>();
            share.scoreText = Obj("Score", shareCamera).AddComponent<UnityEngine.UI.Text>();

            // The test and play buttons sit at UiX, one and two units up; play ignores presses
            // during a run.
            Button(root, "TEST_BUTTON", Obj("Test", root).AddComponent<TEST_BUTTON>(), "TestAction", UiX, 1);
            Label(Button(root, "PlayButton", gameManager, "play", UiX, 2), "Label", "", "Menu.Play");
            Label(root, "NextLabel", "", "Game.Next");

            // Registers piecePrefab under PuzzlePiece; this must come after BuildPieces, which
            // sets the field.
            Resources.Register("PuzzlePiece", piecePrefab);
            root.SetActive(true);
        }

        /// <summary>
        /// Set in BuildPieces and read only at the end of Build.
        /// </summary>
        static GameObject piecePrefab;

        /// <summary>
        /// Every popup sits under one Popups object at UiX with a PopupManager. Child names matter
        /// because popups look them up with transform.Find: DropItPowerupPopup finds Button_Buy and
        /// Button_Free, and DropItBoosterOfferPopUp finds Booster.
        /// </summary>
        static void BuildPopups(PuzzlePieceContainer container)
        {
            GameObject popups = Obj("Popups", root, UiX);
            popups.AddComponent<PopupManager>();

            GameObject quit = Obj("QuitScreen", popups);
            quit.AddComponent<Animator>();
            QuitScreen quitScreen = quit.AddComponent<QuitScreen>();
            GameObject background = Obj("Background", quit);
            // Green Button answers No by hiding the quit screen; Red Button calls QuitMenuYes.
            Label(Button(background, "Green Button", quitScreen, "hide"), "No");
            Label(Button(background, "Red Button", quitScreen, "QuitMenuYes"), "Yes");
            Label(background, "Text");
            Label(background, "Quit Text");

            GameObject reward = Obj("Popup_Reward_Custom", popups);
            Popup_Reward_Custom rewardPopup = reward.AddComponent<Popup_Reward_Custom>();
            Label(Button(reward, "Button_Ok", rewardPopup, "onCloseClick"), "Label", "OK");
            Label(reward, "TopText");
            Label(Obj("Prize_Desc", reward), "Amount");

            GameObject settings = Obj("Popup_Setting_Custom", popups);
            Popup_Setting_Custom settingsPopup = settings.AddComponent<Popup_Setting_Custom>();
            // The sound button gets an Icon child holding a UISprite.
            Obj("Icon", Button(settings, "Button_Sound", settingsPopup, "OnMuteClick")).AddComponent<UISprite>();
            Label(Button(settings, "Button_Quit", settingsPopup, "OnQuitClick"), "Label", "", "Settings.Quit");
            Label(Button(settings, "Button_Close", settingsPopup, "onCloseClick"), "Label", "X");
            Label(settings, "Title", "", "Settings.Title");

            GameObject powerUp = Obj("DropItPowerupPopup", popups);
            DropItPowerupPopup powerUpPopup = powerUp.AddComponent<DropItPowerupPopup>();
            // Each of the three ids offers 3 for 100 coins and 1 for free, so OnBuyClick needs at
            // least 100 coins. The ids match the power-up buttons built in
            // BuildTutorialAndPowerUps, and GetPowerUp matches on exactly these strings.
            powerUpPopup.powerUps = new[] { "Reshuffle", "GridBomb", "CrossBomb" }.Select(id => {
                DropItPowerUp p = ScriptableObject.CreateInstance<DropItPowerUp>();
                p.id = id;
                p.option3Count = 3;
                p.option3Price = 100;
                p.optionFreeCount = 1;
                return p;
            }).ToArray();
            // Each button's Label child is filled by onShow through GetComponentInChildren; for
            // GridBomb it reads +3 GridBomb: 100 on Button_Buy and +1 GridBomb on Button_Free.
            Label(Button(powerUp, "Button_Buy", powerUpPopup, "OnBuyClick"), "Label");
            Label(Button(powerUp, "Button_Free", powerUpPopup, "OnFreeClick"), "Label");
            Label(Button(powerUp, "Button_Close", powerUpPopup, "onCloseClick"), "Label", "X");

            GameObject offer = Obj("DropItBoosterOfferPopUp", popups);
            DropItBoosterOfferPopUp offerPopup = offer.AddComponent<DropItBoosterOfferPopUp>();
            Label(offer, "Booster");
            Label(Button(offer, "Button_Watch", offerPopup, "OnWatchClick"), "Label", "", "Offer.Watch");
            Label(Button(offer, "Button_Close", offerPopup, "onCloseClick"), "Label", "X");

            GameObject tutorial = Obj("DropItTutorialPopup", popups);
            DropItTutorialPopup tutorialPopup = tutorial.AddComponent<DropItTutorialPopup>();
            foreach (string panel in new[] { "Bomb", "CrossBomb", "Rainbow" })
                Label(Obj(panel, tutorial), "Text", "", "Tutorial." + panel);
            Label(Button(tutorial, "Button_Ok", tutorialPopup, "onCloseClick"), "Label", "OK");

            GameObject unlock = Obj("DropItUnlockPowerupPopup", popups);
            DropItUnlockPowerupPopup unlockPopup = unlock.AddComponent<DropItUnlockPowerupPopup>();
            foreach (string panel in new[] { "swap", "bomb", "cross" })
                Label(Obj(panel, unlock), "Text", "", "Unlock." + panel);
            Label(Button(unlock, "Button_Ok", unlockPopup, "onCloseClick"), "Label", "OK");
        }

        static void BuildGrid(GameObject gridObject, PuzzlePieceContainer container)
        {
            PuzzleGrid grid = gridObject.AddComponent<PuzzleGrid>();
            gridObject.AddComponent<Animator>();
            grid.bit_background = Obj("BitBackground", prefabs);
            Visual(grid.bit_background, ".", 0);
            // The four limiters sit at -1 and 6 on each axis, centred at 2.5, bracketing positions
            // 0 through 5.
            grid.left_limiter = Obj("LeftLimiter", gridObject, -1, 2.5f);
            grid.right_limiter = Obj("RightLimiter", gridObject, 6, 2.5f);
            grid.top_limiter = Obj("TopLimiter", gridObject, 2.5f, 6);
            grid.bottom_limiter = Obj("BottomLimiter", gridObject, 2.5f, -1);
            // Only the bottom limiter gets a tag and a collider, 8 wide by 1 high, wider than the
            // span between the side limiters.
            grid.bottom_limiter.tag = "ScreenBottom";
            grid.bottom_limiter.AddComponent<BoxCollider2D>().size = new Vector2(8, 1);
            // The mark's name starts with +, so Show prints a marked cell as +.
            grid.reachable_mark = MakeSprite("+mark");
            grid.debug_mode_enabled = true;
            grid.puzzlePieceContainer = container;
            grid.minNullBits = 18;
            grid.maxNullBits = 22;
            grid.minGamesToVideoBomb = 2;
            grid.maxGamesToVideoBomb = 3;
        }

        /// <summary>
        /// Builds the inactive templates for a bit and a piece, then the Player and one live
        /// PuzzlePiece that shares the same bit template and container.
        /// </summary>
        static Player BuildPieces(PuzzlePieceContainer container)
        {
            GameObject bit = Obj("PuzzleBit", prefabs);
            bit.tag = "PuzzlePiece";
            // The 0.9 collider is smaller than a one-unit cell.
            bit.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
            bit.AddComponent<Rigidbody2D>();
            PuzzleBit puzzleBit = bit.AddComponent<PuzzleBit>();
            puzzleBit.visual_bit_object = Obj("Visual", bit);
            // The visual starts with no sprite, so Show skips the bit while that sprite is null.
            Visual(puzzleBit.visual_bit_object, null, 5);
            Animator visual = puzzleBit.visual_bit_object.AddComponent<Animator>();
            // SpawnPiece runs 0.3 s into IdleCurrent. The DestroyPieceByMatch transition plays
            // Destroy for 0.3 s, runs PuzzleBitDestroyAnimationBehavior, then returns to
            // IdleCurrent.
            visual.AddState("SpawnPiece", 0.3f, "IdleCurrent");
            visual.AddState("IdleCurrent", 0, null);
            visual.AddState("Destroy", 0.3f, "IdleCurrent", ScriptableObject.CreateInstance<PuzzleBitDestroyAnimationBehavior>());
            visual.AddTransition("DestroyPieceByMatch", "Destroy");
            puzzleBit.coin_object = Obj("Coin", bit);
            // The coin's order 6 is above the bit's 5, so a coin shows over its bit in Show.
            Visual(puzzleBit.coin_object, null, 6);
            Animator coin = puzzleBit.coin_object.AddComponent<Animator>();
            coin.AddState("Idle", 0, null);
            coin.AddState("Shake", 0.3f, "Idle");
            coin.AddTransition("GemShake", "Shake");
            puzzleBit.coin_object.AddComponent<ParticleSystem>();
            puzzleBit.coin_object.AddComponent<GemShake>();
            puzzleBit.variationSprites = colourNames.Select(MakeSprite).ToList();
            puzzleBit.simpleCoinSprite = MakeSprite("coin");
            // This name starts with $, so Show tells a mega coin apart from a simple coin's c.
            puzzleBit.megaCoinSprite = MakeSprite("$uper coin");
            puzzleBit.tokenSprite = MakeSprite("Token");
            // points_needed rises 0, 100, 300 while variations_quanity goes 4, 5, 6, all within
            // the seven variation sprites.
            puzzleBit.var_limit_per_points = new[] {
                new PuzzleBit.VariationsLimit { points_needed = 0, variations_quanity = 4 },
                new PuzzleBit.VariationsLimit { points_needed = 100, variations_quanity = 5 },
                new PuzzleBit.VariationsLimit { points_needed = 300, variations_quanity = 6 } };

            piecePrefab = Obj("PuzzlePiece", prefabs);
            PuzzlePiece prefab = piecePrefab.AddComponent<PuzzlePiece>();
            prefab.puzzle_piece_container = container;
            prefab.puzzle_bit = bit;

            Player player = Obj("Player", root).AddComponent<Player>();
            player.puzzle_piece_container = container;
            player.floating_text = Obj("FloatingText", prefabs);
            player.floating_text.AddComponent<TextMesh>();
            player.floating_text.AddComponent<MeshRenderer>();
            player.floating_text.AddComponent<FloatingText>();
            // The floating text template is kept inactive under prefabs.
            player.floating_text.SetActive(false);

            // A second PuzzlePiece, live under root and wired the same way as the template.
            PuzzlePiece scenePiece = Obj("PuzzlePiece", root).AddComponent<PuzzlePiece>();
            scenePiece.puzzle_piece_container = container;
            scenePiece.puzzle_bit = bit;
            return player;
        }

        static void BuildContainer(GameObject containerObject, PuzzlePieceContainer container)
        {
            containerObject.AddComponent<CircleCollider2D>().radius = 1;
            container.maxBombToUse = 3;
            // The next-piece holder sits right of the board at (5.5, -2), with two particle
            // systems for switching.
            container.next_piece_container = Obj("NextPiece", root, 5.5f, -2f);
            GameObject particles = Obj("OnSwitchParticles", container.next_piece_container);
            particles.AddComponent<ParticleSystem>();
            Obj("Sparks", particles).AddComponent<ParticleSystem>();

            // Two shadow objects tagged ShadowPiece at order 10, above bits (5) and coins (6).
            for (int i = 0; i < 2; i++)
            {
                GameObject shadow = Obj("Shadow" + i, root);
                shadow.tag = "ShadowPiece";
                Visual(shadow, "shadow", 10);
            }

            container.bombGridTargetSprite = Target("BombTarget");
            container.crossBombTargetSprite = Target("CrossTarget");

            GameObject gridBomb = Obj("BombGrid", root);
            // Nine tiles, with x and y each running from -1 to 1, form a 3 by 3 square around the
            // BombGrid centre.
            for (int x = -1; x <= 1; x++)
                for (int y = -1; y <= 1; y++)
                    Visual(Obj("Tile", gridBomb, x, y), "x", 20);
            container.gridBomb = gridBomb.AddComponent<BombGridSpriteManager>();

            GameObject crossGrid = Obj("CrossGrid", root);
            // d from -5 to 5 along x gives 11 tiles. Along y the centre is skipped at d = 0,
            // giving 10 more, so there are 21 in all with no doubled centre.
            for (int d = -5; d <= 5; d++)
            {
                Visual(Obj("Tile", crossGrid, d, 0), "x", 20);
                if (d != 0)
                    Visual(Obj("Tile", crossGrid, 0, d), "x", 20);
            }
            container.crossGrid = crossGrid.AddComponent<CrossBombSpriteManager>();
            container.crossGrid.container = container;

            // The slot shares the container's position (2.5, -2.5) and holds a Detail child.
            GameObject slot = Obj("CurrentPieceSlot", root, 2.5f, -2.5f);
            CurrentPieceSlot currentSlot = slot.AddComponent<CurrentPieceSlot>();
            currentSlot.detail = Obj("Detail", slot);
            currentSlot.piece_container = container;
        }

        static GameObject Target(string name)
        {
            GameObject target = Obj(name, root, 0, -2);
            Visual(target, "@target", 21);
            Animator a = target.AddComponent<Animator>();
            a.AddState("Idle", 0, null);
            a.AddState("BombDragIdle", 0, null);
            a.AddState("BombExplode", 0.5f, "Idle", ScriptableObject.CreateInstance<AnimationFinishBomb>());
            a.AddState("BombDisabled", 0.3f, "Idle");
            return target;
        }

        static void BuildBarAndScore(PuzzlePieceContainer container)
        {
            GameObject barObject = Obj("SpecialBar", root);
            barObject.AddComponent<UIProgressBar>();
            Animator barAnimator = barObject.AddComponent<Animator>();
            barAnimator.AddState("Idle", 0, null);
            // ShowNext% lasts 0.5 s and Full 0.75 s, both ending in Idle; the IsFull transition
            // leads to Full.
            barAnimator.AddState("ShowNext%", 0.5f, "Idle");
            barAnimator.AddState("Full", 0.75f, "Idle");
            barAnimator.AddTransition("IsFull", "Full");
            Obj("Fill", barObject).AddComponent<UISprite>();
            GameObject percent = Obj("%", barObject);
            // Current % starts at 0%, while Next % starts empty.
            Label(percent, "Current %", "0%");
            Label(percent, "Next %");
            SpecialBar bar = barObject.AddComponent<SpecialBar>();
            bar.maxBarLevels = new[] { 20, 30, 40, 50, 60 };
            bar.piece_container = container;
            bar.colorTime = 1;

            GameObject score = Obj("Score", root);
            // The label sits on Score itself, so Show prints it as Score, distinct from the share
            // camera's ShareCamera/Score.
            score.AddComponent<UILabel>();
            score.AddComponent<Animator>();
            score.AddComponent<ScoreManager>();
        }

        static void BuildTutorialAndPowerUps(PuzzlePieceContainer container, Player player)
        {
            GameObject powerUpsObject = Obj("PowerUps", root, UiX, -4);
            PowerUpsManager powerUps = powerUpsObject.AddComponent<PowerUpsManager>();
            Dictionary<string, PowerUpButton> buttons = new Dictionary<string, PowerUpButton>();
            // Buttons are spaced 2 apart from 0, so Reshuffle, GridBomb and CrossBomb sit at 0, 2
            // and 4 inside PowerUps, that is at world x -20, -18 and -16, y -4.
            float x = 0;
            foreach (string id in new[] { "Reshuffle", "GridBomb", "CrossBomb" })
            {
                GameObject go = Obj(id, powerUpsObject, x, 0);
                x += 2;
                go.AddComponent<BoxCollider2D>();
                PowerUpButton button = go.AddComponent<PowerUpButton>();
                button.id = id;
                button.counter = Label(go, "Count", "0");
                UIButton click = go.AddComponent<UIButton>();
                // Reshuffle calls OnSwapPieceButtonPressed on click. Each bomb calls its tutorial
                // check on click and, through UIEventTrigger, Start on press and Finish on
                // release; GridBomb, for example, uses StartBombing and FinishBombing.
                if (id == "Reshuffle")
                {
                    click.onClick.Add(new EventDelegate(container, "OnSwapPieceButtonPressed"));
                    Obj("Icon", go).AddComponent<Animator>();
                }
                else
                {
                    string kind = id == "GridBomb" ? "Bombing" : "CrossBombing";
                    click.onClick.Add(new EventDelegate(container, id == "GridBomb" ? "CheckBombTutorial" : "CheckCrossBombTutorial"));
                    UIEventTrigger trigger = go.AddComponent<UIEventTrigger>();
                    trigger.onPress.Add(new EventDelegate(container, "Start" + kind));
                    trigger.onRelease.Add(new EventDelegate(container, "Finish" + kind));
                }
                buttons[id] = button;
            }
            // Buy feedbacks carry a label and glow feedbacks do not; all six are built inactive
            // under their own button.
            powerUps.reshuffleBuyFeedBack = Feedback(buttons["Reshuffle"], "BuyFeedBack", true);
            powerUps.gridBombBuyFeedBack = Feedback(buttons["GridBomb"], "BuyFeedBack", true);
            powerUps.crossBombBuyFeedBack = Feedback(buttons["CrossBomb"], "BuyFeedBack", true);
            powerUps.reshuffleGlowFeedBack = Feedback(buttons["Reshuffle"], "GlowFeedBack", false);
            powerUps.gridBombGlowFeedBack = Feedback(buttons["GridBomb"], "GlowFeedBack", false);
            powerUps.crossBombGlowFeedBack = Feedback(buttons["CrossBomb"], "GlowFeedBack", false);
            // The player and the tutorial use the same button objects that PowerUpsManager
            // animates.
            player.swap_piece_button = buttons["Reshuffle"].gameObject;

            GameObject tutorialObject = Obj("Tutorial", root);
            TutorialManager tutorial = tutorialObject.AddComponent<TutorialManager>();
            tutorial.handAnim = Obj("Hand", tutorialObject).AddComponent<Animator>();
            tutorial.swap = buttons["Reshuffle"];
            tutorial.bomb = buttons["GridBomb"];
            tutorial.cross = buttons["CrossBomb"];
            tutorial.tutorialLabel = Label(tutorialObject, "Label");
            tutorial.tutorialLabel.gameObject.AddComponent<Animator>();
            GameObject dotted = Obj("dottedline", tutorialObject);
            // The dotted line is two : cells at x 0 and 1, hidden until the tutorial shows it.
            Visual(Obj("Cell", dotted, 0, 0), ":", 1);
            Visual(Obj("Cell", dotted, 1, 0), ":", 1);
            dotted.SetActive(false);
            Animator glow = Obj("MatchGlow", tutorialObject).AddComponent<Animator>();
            glow.AddState("Idle", 0, null);
            // Glow lasts 0.8 s, then returns to Idle.
            glow.AddState("Glow", 0.8f, "Idle");
        }

        static GameObject Feedback(PowerUpButton button, string name, bool withLabel)
        {
            GameObject go = Obj(name, button.gameObject);
            // Each feedback plays Show for 1 s, then runs BuyFeedBackFinish.
            OneShot(go, "Show", 1f, ScriptableObject.CreateInstance<BuyFeedBackFinish>());
            if (withLabel)
                Label(go, "Label");
            go.SetActive(false);
            return go;
        }

        static void BuildMotivator(Camera camera)
        {
            GameObject motivatorObject = Obj("Motivator", root);
            Motivator motivator = motivatorObject.AddComponent<Motivator>();
            motivator.mainCamera = camera;
            // Both events sit at 1.2 s, the clip's full length, and SubstractPopUp is added before
            // kill.
            AnimationClip clip = new AnimationClip { name = "default", length = 1.2f };
            clip.AddEvent(new AnimationEvent { functionName = "SubstractPopUp", time = 1.2f });
            clip.AddEvent(new AnimationEvent { functionName = "kill", time = 1.2f });
            motivator.animations = new[] { clip };
            GameObject ui = Obj("MotivatorUI", motivatorObject);
            ui.AddComponent<UIRoot>();
            // Builds three pools of three items each. Each item sits one level below an Item
            // holder numbered 0 to 2; TextPool items get a label and the others a sprite, and
            // every item has an Animation and a MotivationKiller.
            foreach (string pool in new[] { "SpritePool", "TextPool", "OutlinePool" })
            {
                GameObject poolObject = Obj(pool, ui);
                for (int i = 0; i < 3; i++)
                {
                    GameObject item = Obj("Item", Obj("Item" + i, poolObject));
                    if (pool == "TextPool")
                        item.AddComponent<UILabel>();
                    else
                        item.AddComponent<UISprite>();
                    item.AddComponent<Animation>();
                    item.AddComponent<MotivationKiller>();
                }
            }
        }
    }
}
