/*
 * Runs the board of a falling-block matching puzzle as a single Unity component. Placed bits live
 * in two places: a [row, column] grid of cell references and a list in placement order. PlacePiece
 * and RemoveBit keep both in step, and FixedUpdate moves grid entries as physics drops bits. A
 * placement goes through PieceCanBePlaced, then PlacePiece. PassTurn advances the coin and
 * booster-offer counters, CheckAllMatches flood-fills colour groups to score and remove them, and
 * bombs clear cells around a snapped target. CheckLooseCondition, LoseExplosion and FinishGame end
 * the game, and the booster-offer counters persist through PlayerPrefs.
 */
using JalreTo;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PuzzleGrid : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake. Any later instance skips all initialization, and many methods read
    /// shared state through this reference rather than through their own object.
    /// </summary>
    public static PuzzleGrid instance;
    public bool debug_mode_enabled;
    public Sprite reachable_mark;

    /// <summary>
    /// Rows and columns are read once in Awake to size the grid and background tiles. Six is the
    /// baseline size that ArrangeLimiters measures the limiter shift from.
    /// </summary>
    [Header("Gameboard configuration")]
    [Tooltip("The horizontal column number.")]
    public int columns_number = 6;
    [Tooltip("The vertical row number.")]
    public int rows_number = 6;

    public GameObject bit_background;

    [Header("Screen delimiters")]
    [Tooltip("The object that defines the left screen delimiter")]
    public GameObject left_limiter;
    [Tooltip("The object that defines the right screen delimiter")]
    public GameObject right_limiter;
    [Tooltip("The object that defines the bottom screen delimiter")]
    public GameObject bottom_limiter;
    [Tooltip("The object that defines the top screen delimiter and loose condition")]
    public GameObject top_limiter;

    [Header("Gameplay configuration")]
    [Tooltip("Amount of pieces needed to match.")]
    public int match_amount = 4;
    [Tooltip("When matched, award this many points per block matched")]
    public int points_per_matched_block = 1;
    [Tooltip("When a block is placed award this many points")]
    public int points_per_placed_block = 1;
    [Tooltip("Find matches in all sort of crazy ways. If set to true, ignores ALL OTHER matching conditions (for performance sake)")]
    public bool match_polyform = true;
    [Tooltip("If checked, the game end when a two sized puzzle piece cant be placed, if not the game ends when the whole board is full with pieces")]
    public bool two_bits_loose_condition = true;

    [Header("Special pieces")]
    [Tooltip("Minimun amount of pieces that need to be placed to spawn a coin, leave at -1 to cancel spawning")]
    public int min_pieces_to_spawn_coin = 7;
    [Tooltip("Maximum amount of pieces that need to be placed to spawn a coin, leave at -1 to cancel spawning")]
    public int max_pieces_to_spawn_coin = 12;
    [Tooltip("Amount of coins that spawn before a super coin spawns")]
    public int amount_of_coins_to_super_coin = 3;
    [Tooltip("Amount of coins given when matched")]
    public int coin_bonus = 1;
    [Tooltip("Amount of coins given when matched a super coin")]
    public int super_coin_bonus = 5;

    [Header("Mode")]
    public int combo_count;
    /// <summary>
    /// Turns passed since the last coin roll. PassTurn adds one, and SpawnCoin compares it with
    /// turns_to_next_coin_spawn and sets it back to zero.
    /// </summary>
    int coin_spawner_count;
    int turns_to_next_coin_spawn;
    /// <summary>
    /// Coins placed since the last super coin. SpawnCoin resets it to zero after it makes a super
    /// coin.
    /// </summary>
    public int coins_spawned;

    /// <summary>
    /// Indexed [y, x], so the row comes first. Each entry is the bit occupying that grid-local
    /// cell, or null.
    /// </summary>
    public GameObject[,] _grid;
    /// <summary>
    /// Bits on the board in the order PlacePiece added them. RemoveBit and reset lock on this list
    /// while changing it.
    /// </summary>
    public List<GameObject> _bits;
    List<GameObject> _bits_backgrounds;
    public Animator grid_animator;
    /// <summary>
    /// Counts match groups found while combo_count was above 2 during one game. reset reports the
    /// count and then zeroes it.
    /// </summary>
    private int comboPerMatch = 0;

    [Header("Video Bomb")]
    public int maxNullBits;
    public int minNullBits;
    /// <summary>
    /// Threshold of empty cells: CheckNullBits opens the booster offer once the board has this many
    /// empty cells or fewer.
    /// </summary>
    private int nullBitsGoal;

    public int minGamesToVideoBomb;
    public int maxGamesToVideoBomb;

    /// <summary>
    /// Games counted since the offer was last shown. The counter is persisted under
    /// "currentGamesToVideo".
    /// </summary>
    private int currentGamesToVideoBomb;
    /// <summary>
    /// Games needed before the offer can be armed. It is rolled by SetNullBitGoalRandom and
    /// persisted under "gamesToVideoBomb".
    /// </summary>
    private int gamesToVideoBomb;

    /// <summary>
    /// True while the booster offer is armed. It is persisted as 1 or 0 under
    /// "canSpawnBoosterOffer".
    /// </summary>
    private bool canSpawnNullBit;

    public PuzzlePieceContainer puzzlePieceContainer;

    void Awake() {
        if (instance == null) {
            instance = this;

            _bits = new List<GameObject>();
            // The grid is allocated rows first, which matches how every lookup in this class
            // indexes it as [y, x].
            _grid = new GameObject[rows_number, columns_number];
            grid_animator = GetComponent<Animator>();

            _bits_backgrounds = new List<GameObject>();
            // Places one background tile per cell at local (x, y), so each cell sits at a
            // whole-number grid-local position that GetSnappedPosition can round to.
            for (int y = 0; y < rows_number; y++) {
                for (int x = 0; x < columns_number; x++) {
                    GameObject _bit_background = Instantiate(bit_background);
                    _bit_background.transform.parent = transform;
                    _bit_background.transform.localPosition = new Vector3(x, y, 0);
                    _bits_backgrounds.Add(_bit_background);
                }
            }
            // The integer overload of Random.Range excludes its maximum, so the defaults of 7 and
            // 12 give a first coin threshold of 7 to 11 turns.
            turns_to_next_coin_spawn = Random.Range(instance.min_pieces_to_spawn_coin, instance.max_pieces_to_spawn_coin);

            instance.ArrangeLimiters();
            // Restores the booster-offer counters saved in PlayerPrefs from earlier sessions.
            UpdateGamesToVideoBomb();
        }
    }

    private void ArrangeLimiters() {
        // The difference from the 6x6 baseline is added to the limiters' current positions. With 8
        // columns, the right limiter moves 2 units right. The left and bottom limiters stay where
        // they are.
        int column_diference = columns_number - 6;
        int row_diference = rows_number - 6;

        instance.top_limiter.transform.position = new Vector3(top_limiter.transform.position.x, top_limiter.transform.position.y + row_diference, top_limiter.transform.position.z);
        instance.right_limiter.transform.position = new Vector3(right_limiter.transform.position.x + column_diference, right_limiter.transform.position.y, right_limiter.transform.position.z);
    }

    /// <summary>
    /// Forgets all bits by clearing the list and nulling every grid cell, without touching the
    /// GameObjects themselves. It does not roll a new turns_to_next_coin_spawn.
    /// </summary>
    public void reset()
    {
        instance.combo_count = 0;
        instance.coin_spawner_count = 0;
        instance.coins_spawned = 0;
        lock (_bits) {
            _bits.Clear();
        }
        // Array.Clear over the full length nulls every cell of the two-dimensional array.
        System.Array.Clear(_grid, 0, _grid.Length);

        if(comboPerMatch > 0)
        {
            GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Combos", "Combos per match", comboPerMatch);
            comboPerMatch = 0;
        }
    }

    /// <summary>
    /// Setting combo_count to 1 means the first group matched in the next CheckAllMatches brings it
    /// to 2, which plays the first chain sound.
    /// </summary>
    public void PassTurn() {
        CheckNullBits();
        instance.coin_spawner_count += 1;
        instance.combo_count = 1;
    }
    
    /// <summary>
    /// Keeps _grid consistent with bits moved by physics. Each bit with an enabled collider is
    /// snapped to its current grid cell, and if its row changed, its reference moves to the new
    /// cell and the old cell is nulled. Bits whose colliders LoseExplosion disabled are skipped.
    /// </summary>
    void FixedUpdate() {
        for(int y = 0; y < rows_number; y++) {
            for(int x = 0; x < columns_number; x++) {
                GameObject _bit = _grid[y, x];

                if (_bit != null) {
                    if (_bit.GetComponent<Collider2D>().enabled == true) {
                        Vector3 new_position = GetSnappedPosition(_bit.transform.position);
                        // Only a change of row triggers the move. A bit whose snapped column
                        // differs but whose row is the same stays in its old cell.
                        if (new_position.y != y) {
                            int intx = Mathf.RoundToInt(new_position.x);
                            int inty = Mathf.RoundToInt(new_position.y);

                            _grid[inty, intx] = _bit;
                            _grid[y, x] = null;
                        }
                    }
                }
        
            }
        }
    }

    /// <summary>
    /// Returns true when every active bit in _bits is POSITIONED, and also when the list is empty.
    /// Inactive bits are ignored.
    /// </summary>
    public bool AreAllBitsPositioned() {
        bool all_positioned = true;

        foreach (GameObject _bit in instance._bits) {
            PuzzleBit bit = _bit.GetComponent<PuzzleBit>();

            if (_bit.activeInHierarchy == true && bit.puzzleState != PuzzleBit.STATE.POSITIONED) {
                all_positioned = false;
                break;
            }
        }

        return all_positioned;
    }

    /// <summary>
    /// For each bit, flood-fills its group with CheckInMultiPosition. A group of match_amount or
    /// more is scored, may pay coins, and removes its non-token bits at once. Each group found
    /// raises combo_count, so chain sounds escalate within one call and across calls in a turn. It
    /// returns false right away when the tutorial forbids matching, and otherwise reports whether
    /// any group was removed.
    /// </summary>
    public bool CheckAllMatches() {
        if (TutorialManager.instance.CanMatch() == false) {
            return false;
        }

        List<GameObject> matches_keep = new List<GameObject>();
        List<GameObject> matches = new List<GameObject>();
        List<GameObject> tokens = new List<GameObject>();
        
        int points_scored = 0;

        bool has_popups = false;

        PuzzleBit.VARIATION variation = PuzzleBit.VARIATION.COLOR_BLUE;
        bool anyMatch = false;

        // The loop reads Count on each pass because RemoveBit removes entries from _bits during
        // the loop.
        for (int i = 0; i < instance._bits.Count; i++) {
            GameObject _k = instance._bits[i];

            matches_keep.Clear();

            // The returned list is the bit's own matched list, not a copy. It is cleared at the
            // end of each iteration.
            matches = CheckInMultiPosition(_k);

            if (matches.Count >= instance.match_amount) {
                // Copies the group before Clear empties the shared list. Clearing first would
                // leave matches_keep empty.
                matches_keep.AddRange(matches);
                matches.Clear();
            }

            if (matches_keep.Count > 0) {
                has_popups = true;
                int coinsMatched = 0;

                anyMatch = true;
                variation = matches_keep[0].GetComponent<PuzzleBit>().variation;
                int matchesCount = 0;

                foreach (GameObject poppable in matches_keep) {
                    PuzzleBit bit = poppable.GetComponent<PuzzleBit>();
                    if (bit.HasCoin()) {
                        ParticleManager.instance.SpawnGemParticle(bit.transform.position, bit.coin_bonus);
                        coinsMatched += bit.coin_bonus;
                    }

                    matchesCount += 1;
                    ParticleManager.instance.SimpleParticle(bit.transform.position);

                    // Tokens can join groups of any colour, so they stay in the grid until every
                    // bit has been checked. This lets one token belong to more than one group in
                    // the same call.
                    if (bit.variation != PuzzleBit.VARIATION.TOKEN) {
                        instance.RemoveBit(bit);
                    } else if (tokens.Contains(poppable.gameObject) == false) {
                        tokens.Add(poppable.gameObject);
                    }
                }

                // With combo_count at 1 after PassTurn, the first group gives 2 and plays
                // "Chainx1", the second gives 3 and plays "Chainx2", and any further group plays
                // "Chainx3".
                instance.combo_count += 1;

                if (instance.combo_count == 2) {
                    Audio.instance.playName("Chainx1");
                }
                if (instance.combo_count == 3) {
                    Audio.instance.playName("Chainx2");
                    Debug.Log("Chainx2");
                }
                if (instance.combo_count >= 4) {
                    Audio.instance.playName("Chainx3");
                    Debug.Log("Chainx3");
                }
                    
                if (instance.combo_count > 1) {
                    points_scored *= instance.combo_count;
                }
                if (instance.combo_count > 2)
                {
                    comboPerMatch++;
                }

                // The score is the number of bits in the group, tokens included.
                ScoreManager.instance.AddScore(matchesCount, 0.1f);
                SpecialBar.instance.AddPoint(matchesCount);

                if (coinsMatched > 0) {
                    // When hasDuplicate is true, coin payouts are doubled here and in both
                    // detonate methods.
                    if (SaveGameSystem.instance.hasDuplicate()) {
                        coinsMatched *= 2;
                    }

                    Player.instance.spawnFloatingText("+" + coinsMatched, 5.5f, 7.2f, -2f, 2f, Color.cyan);
                    GameManager.instance.eventAddCoins(coinsMatched);
                }
            }
            // Empties the flood-fill lists kept on the start bit, so the next call starts from
            // empty lists instead of adding to old results.
            _k.GetComponent<PuzzleBit>().matched.Clear();
            _k.GetComponent<PuzzleBit>().possibleMatches.Clear();
        }

        // Tokens collected from any group are removed once, after all groups are found.
        foreach (GameObject token in tokens) {
            instance.RemoveBit(token.GetComponent<PuzzleBit>());
        }

        // Uses the colour of the last group matched in this call and the combo_count reached by
        // its end.
        if (PopUpsColors.instance.activePopups < 1 && anyMatch == true) {
            PopUpsColors.instance.ChangeColor(Camera.main.transform.position, variation, instance.combo_count);
        }

        tokens.Clear();

        return has_popups;
    }
    

    /// <summary>
    /// Breadth-first flood fill over orthogonal neighbours. possibleMatches is the frontier and
    /// matched holds finished bits, both stored on the start bit. A neighbour joins when it has the
    /// start bit's colour or is a TOKEN, so tokens link same-colour bits. When the start bit is
    /// itself a TOKEN, only other tokens join. The group includes the start bit.
    /// </summary>
    List<GameObject> CheckInMultiPosition(GameObject child) {
        PuzzleBit.VARIATION col = child.GetComponent<PuzzleBit>().variation;

        PuzzleBit bit = child.GetComponent<PuzzleBit>();
        bit.possibleMatches.Add(child.gameObject);
        

        while (bit.possibleMatches.Count >= 1) {
            Transform _k = bit.possibleMatches[0].transform;
            

            for (int i = -1; i <= 1; i++) {
                for (int j = -1; j <= 1; j++) {
                    // Of the nine (i, j) offsets, only (-1,0), (1,0), (0,-1) and (0,1) have |i +
                    // j| equal to 1, so diagonals are skipped.
                    if (Mathf.Abs(i + j) == 1) {
                        GameObject _search = GetBitAtPosition(_k.localPosition.x + i, _k.localPosition.y + j);
                        if (_search != null) {
                            if (_search.GetComponent<PuzzleBit>().variation == PuzzleBit.VARIATION.TOKEN || _search.GetComponent<PuzzleBit>().variation == col) {
                                if (!bit.matched.Contains(_search) && !bit.possibleMatches.Contains(_search)) {
                                    bit.possibleMatches.Add(_search);
                                }
                            }
                        }
                    }
                }
            }

            bit.possibleMatches.Remove(_k.gameObject);
            bit.matched.Add(_k.gameObject);
        }

        return bit.matched;
    }

    /// <summary>
    /// Removes up to nine bits in the 3x3 block centred on the snapped cell. Score and coins are
    /// counted only when givesBonuses is true. The arcade score is then checked against thresholds
    /// to report achievement progress.
    /// </summary>
    public void DetonateSurroundingPieces(Vector3 world_position, bool givesBonuses) {
        Vector3 pos = GetSnappedPosition(world_position);

        List<GameObject> pieces_to_detonate = new List<GameObject>();
        for (int x = -1; x < 2; x++) {
            for (int y = -1; y < 2; y++) {
                GameObject piece = instance.GetBitAtPosition(pos.x + x, pos.y + y);

                if (piece != null)
                    pieces_to_detonate.Add(piece);
            }
        }

        int score = 0;
        int coins = 0;
        
        foreach (GameObject piece in pieces_to_detonate) {
            PuzzleBit _bit = piece.GetComponent<PuzzleBit>();

            // With givesBonuses false, pieces are still removed with particles, but score stays 0
            // and no coins are paid.
            if (givesBonuses)
            {
                score += instance.points_per_matched_block;
                if (_bit.HasCoin())
                {
                    ParticleManager.instance.SpawnGemParticle(_bit.transform.position, _bit.coin_bonus);
                    coins += _bit.coin_bonus;
                }
            }
            ParticleManager.instance.SimpleParticle(_bit.transform.position);
            instance.RemoveBit(_bit);

        }

        ScoreManager.instance.AddScore(score, 0.05f);

        // Only the highest threshold reached is reported. A total of 450 reports index 3, and a
        // total below 100 reports nothing.
        int totalPoints = TorroDorArcade.instance.getScore();
        if (totalPoints >= 1000) 
        {
            AFBase.GameServices.instance.ReportProgress(4, 100.0f);
        }
        else if(totalPoints >= 400)
        {
            AFBase.GameServices.instance.ReportProgress(3, 100.0f);
        }
        else if(totalPoints >= 300)
        {
            AFBase.GameServices.instance.ReportProgress(2, 100.0f);
        }
        else if (totalPoints >= 200)
        {
            AFBase.GameServices.instance.ReportProgress(1, 100.0f);
        }
        else if (totalPoints >= 100)
        {
            AFBase.GameServices.instance.ReportProgress(0, 100.0f);
        }

        if (coins > 0) {
            if (SaveGameSystem.instance.hasDuplicate()) {
                Player.instance.spawnFloatingText("+" + coins * 2, 5.5f, 8f, -2f, 2f, Color.cyan);
                GameManager.instance.eventAddCoins(coins * 2);
            } else {
                Player.instance.spawnFloatingText("+" + coins, 5.5f, 8f, -2f, 2f, Color.cyan);
                GameManager.instance.eventAddCoins(coins);
            }

        }
    }

    /// <summary>
    /// Removes the bits on the snapped cell's column and row, including the centre. Each removed
    /// bit scores points_per_matched_block and pays its coins. No achievement check runs here.
    /// </summary>
    public void DetonateCrossPieces(Vector3 world_position) {
        Vector3 pos = GetSnappedPosition(world_position);

        List<GameObject> pieces_to_detonate = new List<GameObject>();
        // The loop names are the reverse of their use. y is passed as the column and compared with
        // pos.x, while x is the row compared with pos.y. The inclusive bounds step one past the
        // grid, and those lookups return null from GetBitAtPosition.
        for (int y = 0; y <= rows_number; y++) {
            for (int x = 0; x <= columns_number; x++) {
                if (y == Mathf.RoundToInt(pos.x) || x == Mathf.RoundToInt(pos.y)) {
                    GameObject piece = instance.GetBitAtPosition(y, x);

                    if (piece != null)
                        pieces_to_detonate.Add(piece);
                }
            }
        }

        int score = 0;
        int coins = 0;

        foreach (GameObject piece in pieces_to_detonate)
        {
            score += instance.points_per_matched_block;
            if (piece.GetComponent<PuzzleBit>().HasCoin())
            {
                ParticleManager.instance.SpawnGemParticle(piece.transform.position, piece.GetComponent<PuzzleBit>().coin_bonus);
                coins += piece.GetComponent<PuzzleBit>().coin_bonus;
            }
            ParticleManager.instance.SimpleParticle(piece.transform.position);
            instance.RemoveBit(piece.GetComponent<PuzzleBit>());
        }

        ScoreManager.instance.AddScore(score, 0.05f);

        if (coins > 0) {
            if (SaveGameSystem.instance.hasDuplicate())
            {
                Player.instance.spawnFloatingText("+" + coins * 2, 5.5f, 8f, -2f, 2f, Color.cyan);
                GameManager.instance.eventAddCoins(coins * 2);
            }
            else
            {
                Player.instance.spawnFloatingText("+" + coins, 5.5f, 8f, -2f, 2f, Color.cyan);
                GameManager.instance.eventAddCoins(coins);
            }
        }
    }

    /// <summary>
    /// The game is lost only if every active bit has settled and every empty top-row cell lacks
    /// room for a two-cell piece. Room means either the cell below it or the cell to its right is
    /// empty. Any bit still moving makes this return false.
    /// </summary>
    public bool CheckLooseCondition() {
        bool game_lost = true;

        if (AreAllBitsPositioned() == true) {
            // The check reads the row below the top, so the board needs at least two rows. On a
            // 6x6 board, an empty cell at (2, 5) keeps the game going if (2, 4) or (3, 5) is
            // empty.
            int top_most_position = rows_number - 1;

            for (int i = 0; i < columns_number; i++) {
                if (_grid[top_most_position, i] == null) {
                    //Can place next piece in this position ?
                    if (_grid[top_most_position - 1, i] == null || (i+1 < columns_number && _grid[top_most_position, i + 1] == null)) {
                        game_lost = false;
                        break;
                    }
                }
            }
        } else {
            game_lost = false;
        }

        return game_lost;
    }

    /// <summary>
    /// Ends a lost game: deletes the save, throws every bit with physics, captures a screenshot and
    /// starts FinishGame.
    /// </summary>
    public void LoseExplosion() {
        DropitSave.instance.DeleteSave();

        // Colliders are disabled before forces are applied, so the bits do not push each other.
        // FixedUpdate also stops remapping them in the grid.
        foreach (GameObject bit in instance._bits) {
            bit.GetComponent<Collider2D>().enabled = false;
        }
        foreach (GameObject bit in instance._bits) {
            bit.GetComponent<Rigidbody2D>().isKinematic = false;
            // The integer Random.Range gives x from -10 to 9 and y from 0 to 19, each multiplied
            // by 35, so bits are thrown sideways and upward.
            bit.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-10, 10), Random.Range(0, 20)) * 35);
        }

        Player.instance.ResetSaveSystem();
        Audio.instance.playName("LoseExplosion");
        GameManager.instance.eventTakeScreenshot();
        Player.instance.lose_screen.GetComponent<Animator>().SetTrigger("Close");
        StartCoroutine(FinishGame());
    }

    /// <summary>
    /// Waits 1.5 seconds so the explosion can play, then switches the animator to the main menu and
    /// resets the player and game state.
    /// </summary>
    IEnumerator FinishGame() { 
        yield return new WaitForSeconds(1.5f);
        grid_animator.SetTrigger("MainMenu");

        Player.instance.canSave = false;
        Player.instance.reset();
        Player.instance.puzzle_piece_container.SendAverageBoosterUsage();
        GameManager.instance.die();
    }

    /// <summary>
    /// Arguments are grid-local x (column) then y (row), while the grid is indexed [y, x].
    /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even number: 2.5
    /// gives 2 and 3.5 gives 4. Coordinates outside the grid return null instead of throwing.
    /// </summary>
    public GameObject GetBitAtPosition(float x, float y) {
        int intx = System.Convert.ToInt32(x);
        int inty = System.Convert.ToInt32(y);
        GameObject piece = null;
        if (0 <= inty && inty < rows_number && 0 <= intx && intx < columns_number) {
            piece = _grid[inty, intx];
        }
        return piece;
    }

    /// <summary>
    /// Clears the cell at the bit's current grid-local position, so that cell must be inside the
    /// grid. After that, Dissapear is handed the bit.
    /// </summary>
    public void RemoveBit(PuzzleBit bit) {
        lock (_bits) {
            _bits.Remove(bit.gameObject);
        }
        int intx = System.Convert.ToInt32(bit.transform.localPosition.x);
        int inty = System.Convert.ToInt32(bit.transform.localPosition.y);
        _grid[inty, intx] = null;

        bit.Dissapear();
    }

    /// <summary>
    /// Expects PieceCanBePlaced to have returned true. An out-of-range cell would throw on the
    /// array write, and an occupied one would be overwritten. Each bit is moved under the grid,
    /// snapped, and recorded in both _grid and _bits before its physics starts.
    /// </summary>
    public void PlacePiece(PuzzlePiece piece) {
        lock (_bits) {
            foreach (PuzzleBit bit in piece) {
                bit.visual_bit_renderer.sortingOrder = 2;

                // Reparenting first makes the grid-local result of GetSnappedPosition correct for
                // localPosition. Setting transform.parent keeps the bit's world position, so the
                // snap reads where the bit was dropped.
                bit.transform.parent = instance.transform;
                bit.transform.localPosition = GetSnappedPosition(bit.transform.position);

                int intx = Mathf.RoundToInt(bit.transform.localPosition.x);
                int inty = Mathf.RoundToInt(bit.transform.localPosition.y);

                _grid[inty, intx] = bit.gameObject;
                _bits.Add(bit.gameObject);

                bit.ActivatePhysics();
            }
        }

        TutorialManager.instance.PieceHasBeenPlaced();

        //Guardo la siguiente pieza como pieza actual
        DropitSave.instance.SavePiece(Player.instance.puzzle_piece_container.next_piece, "current");
        //Borro la siguiente pieza 
        DropitSave.instance.DeleteSavedPiece("next");
    }

    /// <summary>
    /// A bit can fall when the cell below it is empty and that row is above the bottom limiter's
    /// localPosition.y.
    /// </summary>
    public bool BitCanFall(PuzzleBit bit) {
        float x = bit.transform.localPosition.x;
        float y = bit.transform.localPosition.y;

        return instance.GetBitAtPosition(x, y - 1) == null && y - 1 > instance.bottom_limiter.transform.localPosition.y;
    }

    /// <summary>
    /// The result is grid-local and is written to localPosition, so the transform should already be
    /// a child of the grid.
    /// </summary>
    public void SnapToGrid(Transform bit_transform) {
        Vector3 snappedPos = GetSnappedPosition(bit_transform.position);
        bit_transform.localPosition = snappedPos;
    }

    /// <summary>
    /// Converts a world point into the grid's local space and rounds each axis to the nearest cell,
    /// with z set to 0. A local point of (2.6, 0.4) snaps to (3, 0).
    /// </summary>
    public Vector3 GetSnappedPosition(Vector3 world_position) {
        var pos = instance.transform.InverseTransformPoint(world_position);

        int x = Mathf.RoundToInt(pos.x);
        int y = Mathf.RoundToInt(pos.y);

        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// A null piece fails. Otherwise every bit must snap to an in-bounds, empty cell, and the
    /// tutorial gets the final say.
    /// </summary>
    public bool PieceCanBePlaced(PuzzlePiece piece) {
        if (piece == null) {
            return false;
        }

        foreach (PuzzleBit bit in piece) {
            Vector3 snappedPos = GetSnappedPosition(bit.transform.position);

            if ((!IsInBounds(bit.transform.position)) || instance.GetBitAtPosition(snappedPos.x, snappedPos.y) != null) {
                return false;
            }
        }

        return TutorialManager.instance.CanPlacePieceInTuto(piece);
    }

    /// <summary>
    /// Valid when the target is in bounds and at least one bit sits in the 3x3 block around it, the
    /// centre included.
    /// </summary>
    public bool BombCanBePlaced(Vector3 world_position) {
        var pos = GetSnappedPosition(world_position);

        bool is_in_bounds = IsInBounds(world_position);
        bool has_neighbours = false;

        for (int x = -1; x <= 1; x++) {
            for (int y = -1; y <= 1; y++) {
                if (instance.GetBitAtPosition(pos.x + x, pos.y + y) != null) {
                    has_neighbours = true;
                    // The break only leaves the inner loop. The outer loop keeps going, but
                    // has_neighbours stays true.
                    break;
                }
            }
        }

        return is_in_bounds && has_neighbours;
    }

    /// <summary>
    /// Valid when the target is in bounds and the scan finds at least one bit sharing its column or
    /// row. The scan bounds x by rows_number and y by columns_number, and on a square board that
    /// covers the whole row and column.
    /// </summary>
    public bool CrossCanBePlaced(Vector3 world_position)
    {
        var pos = GetSnappedPosition(world_position);

        bool is_in_bounds = IsInBounds(world_position);
        bool has_neighbours = false;

        for (int x = 0; x < rows_number; x++)
        {
            for (int y = 0; y < columns_number; y++)
            {
                if (x == pos.x || y == pos.y)
                {
                    if (instance.GetBitAtPosition(x, y) != null)
                    {
                        has_neighbours = true;
                        break;
                    }
                }
            }
        }

        return is_in_bounds && has_neighbours;
    }

    /// <summary>
    /// Snaps the world point first, so a point within half a cell of the edge still counts as
    /// inside the grid.
    /// </summary>
    public bool IsInBounds(Vector3 world_position) {
        Vector3 pos = GetSnappedPosition(world_position);

        bool is_in_x_bounds = 0 <= pos.x && pos.x < columns_number;
        bool is_in_y_bounds = 0 <= pos.y && pos.y < rows_number;

        return is_in_x_bounds && is_in_y_bounds;
    }

    /// <summary>
    /// Restarts physics on every bit whose cell below is now empty, for example after matches or
    /// detonations have cleared cells.
    /// </summary>
    public void ReactivatePhysics() {
        for (int i = 0; i < instance._bits.Count; i++) {
            GameObject bit = instance._bits[i];
            PuzzleBit p_bit = bit.GetComponent<PuzzleBit>();
            if (instance.BitCanFall(p_bit) == true) {
                p_bit.ActivatePhysics();
            }
        }
    }

    /// <summary>
    /// A threshold of zero or below on either min or max disables coins. Once enough turns have
    /// passed, one random POSITIONED bit without a coin gets one. After that the counter and a
    /// fresh threshold are reset, even if no bit qualified.
    /// </summary>
    public void SpawnCoin() {
        if(instance.min_pieces_to_spawn_coin > 0 && instance.max_pieces_to_spawn_coin > 0) {
            if (instance.coin_spawner_count >= turns_to_next_coin_spawn) {

                List<GameObject> possible_bits = new List<GameObject>(instance._bits);

                // Picks at random, and drops any bit that does not qualify from the candidate
                // copy. This ends either on the first bit that qualifies or when no candidates
                // remain.
                while(possible_bits.Count > 0) {
                    int rnd = Random.Range(0, possible_bits.Count);
                    PuzzleBit bit = possible_bits[rnd].GetComponent<PuzzleBit>();
                    if(bit.HasCoin() == false && bit.puzzleState == PuzzleBit.STATE.POSITIONED) {
                        instance.coins_spawned++;
                        // The counter rises before the comparison. With
                        // amount_of_coins_to_super_coin at 3, coins one to three are normal, and
                        // the fourth is a super coin that sets the counter back to 0.
                        if (instance.coins_spawned > instance.amount_of_coins_to_super_coin) {
                            bit.MakeCoined(true);
                            instance.coins_spawned = 0;
                        } else {
                            bit.MakeCoined(false);
                        }
                        break;
                    } else {
                        possible_bits.Remove(bit.gameObject);
                    }

                }

                instance.coin_spawner_count = 0;
                instance.turns_to_next_coin_spawn = Random.Range(instance.min_pieces_to_spawn_coin, instance.max_pieces_to_spawn_coin);
            }
        }
    }

    /// <summary>
    /// Returns exactly the bits for which BitIsReachable is true. Any such bit not reached earlier
    /// is found as the first candidate when the outer loop arrives at it. The depth-first walk over
    /// 8-connected neighbours only sets the order of visits. Cells are marked visited by grid
    /// position.
    /// </summary>
    public HashSet<PuzzleBit> GetReachableBits()
    {
        HashSet<PuzzleBit> reachable_bits = new HashSet<PuzzleBit>();
        // Reversing puts the most recently placed bits first, and those are the ones the outer
        // loop and candidate search try first.
        List<GameObject> board_pieces_reverse = new List<GameObject>(instance._bits);
        board_pieces_reverse.Reverse();
        bool[,] visited = new bool[rows_number, columns_number];
       
        for (int i = 0; i < board_pieces_reverse.Count; i++)
        {
            PuzzleBit bit = board_pieces_reverse[i].GetComponent<PuzzleBit>();
            int y = Mathf.RoundToInt(bit.transform.localPosition.y);
            int x = Mathf.RoundToInt(bit.transform.localPosition.x);
            if (!visited[y, x])
            {
                Stack<PuzzleBit> s = new Stack<PuzzleBit>();
                // Select the most top bit that is reachable and add it to the stack
                for (int j = i; j < board_pieces_reverse.Count; j++)
                {
                    var candidate_bit = board_pieces_reverse[j].GetComponent<PuzzleBit>();
                    var c_y = Mathf.RoundToInt(candidate_bit.transform.localPosition.y);
                    var c_x = Mathf.RoundToInt(candidate_bit.transform.localPosition.x);
                    if(!visited[c_y, c_x] && BitIsReachable(candidate_bit))
                    {
                        s.Push(candidate_bit);
                        break;
                    }
                }
                // Depth-first traversal. A bit pushed more than once is processed only on its
                // first pop, because the visited check is made when it is popped.
                while (s.Count > 0)
                {
                    //Get the most top bit from the stack
                    var v_bit = s.Pop();
                    int v_y = Mathf.RoundToInt(v_bit.transform.localPosition.y);
                    int v_x = Mathf.RoundToInt(v_bit.transform.localPosition.x);

                    if (!visited[v_y, v_x])
                    {
                        if (BitIsReachable(v_bit))
                        {
                            reachable_bits.Add(v_bit);
                        }
                        // Add all neighbours in the order:top-right, middle-right, bottom-right, top-middle, bottom-middle, top-left, middle-left, bottom-left
                        List<PuzzleBit> neighbours = GetNeighbors(v_bit);
                        foreach (PuzzleBit neighbour_bit in neighbours)
                        {
                            var n_y = Mathf.RoundToInt(neighbour_bit.transform.localPosition.y);
                            var n_x = Mathf.RoundToInt(neighbour_bit.transform.localPosition.x);

                            if (!visited[n_y, n_x])
                            {
                                s.Push(neighbour_bit);
                            }
                        }

                        // The bit is marked visited only after its neighbours are pushed. Its
                        // neighbours were pushed only if they were unvisited, so they will not
                        // push it back until it is marked.
                        visited[v_y, v_x] = true;
                    }
                    
                }
            }
        }

        // Debug, shows how many bits are reachable
        if (debug_mode_enabled)
        {
            print("Reachable bits DEBUG ENABLED");
            CleanReachableMarks();
            foreach (PuzzleBit bit in reachable_bits)
            {
                GameObject mark = null;
                // A "mark" child is created the first time a bit is shown as reachable, and reused
                // on later calls.
                if (bit.gameObject.transform.Find("mark") == null)
                {
                    mark = new GameObject();
                    mark.name = "mark";
                    mark.transform.parent = bit.gameObject.transform;
                    mark.transform.localPosition = Vector3.zero;
                    mark.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                    mark.AddComponent<SpriteRenderer>();
                    mark.GetComponent<SpriteRenderer>().sprite = reachable_mark;
                    mark.GetComponent<SpriteRenderer>().sortingOrder = 1000;
                    mark.GetComponent<SpriteRenderer>().sortingLayerName = "PiecesLayer";
                }
                else
                {
                    mark = bit.gameObject.transform.Find("mark").gameObject;
                }

                mark.SetActive(true);
                
            }
            print("Reachable bits: " + reachable_bits.Count);
            // Invoke finds the method by name after 2.5 seconds, so renaming CleanReachableMarks
            // would silently stop the marks being hidden.
            Invoke("CleanReachableMarks", 2.5f);
        }
        return reachable_bits;
    }

    /// <summary>
    /// Returns the occupied cells among the eight surrounding the bit. The order is the left column
    /// from top to bottom, then the cells above and below, then the right column from top to
    /// bottom. Because the caller pushes them onto a stack, the bottom-right neighbour is popped
    /// first.
    /// </summary>
    private List<PuzzleBit> GetNeighbors(PuzzleBit bit)
    {
        List<PuzzleBit> neighbours = new List<PuzzleBit>();
        int b_x = Mathf.RoundToInt(bit.transform.localPosition.x);
        int b_y = Mathf.RoundToInt(bit.transform.localPosition.y);
        for (int w=-1; w <=1 ; w++)
        {
            for (int z=1; z >= -1; z--)
            {
                if(w != 0 || z != 0)
                {
                    GameObject _j = GetBitAtPosition(b_x + w, b_y + z);

                    if (_j != null)
                    {
                        neighbours.Add(_j.GetComponent<PuzzleBit>());
                    }
                }
                
            }
        }
        return neighbours;
    }
    
    /// <summary>
    /// Hides the debug marks instead of destroying them, so GetReachableBits can reactivate them.
    /// </summary>
    private void CleanReachableMarks()
    {
        foreach (GameObject bit in instance._bits)
        {
            if (bit.transform.Find("mark") != null)
            {
                bit.transform.Find("mark").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only the first case that applies is tested. A bit at row 2 or higher that fails the
    /// side-slot test is not then tried against the plain empty-side case. The left-side tests
    /// require x - 1 &gt; 0, so column 0 is never used as a side slot.
    /// </summary>
    private bool BitIsReachable(PuzzleBit bit)
    {
        bool bit_is_reachable = false;
        float x = bit.transform.localPosition.x;
        float y = bit.transform.localPosition.y;

        // Case of a bit that has the position right above it empty
        if ((y + 1) < rows_number && GetBitAtPosition(x, (y + 1)) == null)
        {
            bit_is_reachable = true;
        }
        // Case of a bit that is below the top row and has free space to be inserted from the side, it also checks that all bits between it
        // and the free space have a bit inbeetween the top row and the current position  
        else if (y >= 2)
        {
            // For example, a bit at (2, 3) with (2, 4) occupied is reachable if (3, 3) is empty
            // and (3, 2) or (3, 1) holds a bit.
            if ((x + 1) < columns_number && GetBitAtPosition((x + 1), y) == null && (GetBitAtPosition(x + 1, y - 1) != null || GetBitAtPosition(x + 1, y - 2) != null) ||
               (x - 1) > 0 && GetBitAtPosition((x - 1), y) == null && (GetBitAtPosition(x - 1, y - 1) != null || GetBitAtPosition(x - 1, y - 2) != null))
            {
                bit_is_reachable = true;
            }
        }
        // Case of a bit that is next to an empty space
        else if ((x + 1) < columns_number && GetBitAtPosition((x + 1), y) == null || (x - 1) > 0 && GetBitAtPosition((x - 1), y) == null)
        {
            // Only rows 0 and 1 get here. Any empty horizontal neighbour, with the same column
            // limits, makes the bit reachable.
            bit_is_reachable = true;
        }

        return bit_is_reachable;
    }

    /// <summary>
    /// Adding 1 to the maximum makes the integer Random.Range include it. With minNullBits 5 and
    /// maxNullBits 8, the goal is 5 to 8.
    /// </summary>
    void SetNullBitGoalRandom()
    {
        nullBitsGoal = Random.Range(minNullBits, maxNullBits + 1);
        PlayerPrefs.SetInt("nullBitGoal", nullBitsGoal);

        gamesToVideoBomb = Random.Range(minGamesToVideoBomb, maxGamesToVideoBomb + 1);
        PlayerPrefs.SetInt("gamesToVideoBomb", gamesToVideoBomb);
    }

    /// <summary>
    /// Arms the offer once enough games are counted and it is not already armed. The armed flag is
    /// persisted, and a new empty-cell goal and game count are rolled for the next cycle.
    /// </summary>
    public void CheckIfCanSpawnVideoBomb()
    {
        if(currentGamesToVideoBomb >= gamesToVideoBomb && canSpawnNullBit == false)
        {
            canSpawnNullBit = true;
            PlayerPrefs.SetInt("canSpawnBoosterOffer", 1);
            SetNullBitGoalRandom();
        }
    }

    /// <summary>
    /// The counter stops one above gamesToVideoBomb, because it only rises while it is less than or
    /// equal to that value.
    /// </summary>
    public void AddCurrentGameToVideoBomb()
    {
        if (currentGamesToVideoBomb <= gamesToVideoBomb)
        {
            currentGamesToVideoBomb++;
        }
        Debug.Log("ADDD");
        PlayerPrefs.SetInt("currentGamesToVideo", currentGamesToVideoBomb);
    }

    /// <summary>
    /// Fields whose keys are missing stay at 0 or false. On a first run, both game counters are 0,
    /// so CheckIfCanSpawnVideoBomb arms the offer on its first call.
    /// </summary>
    void UpdateGamesToVideoBomb()
    {
        if (PlayerPrefs.HasKey("currentGamesToVideo"))
        {
            currentGamesToVideoBomb = PlayerPrefs.GetInt("currentGamesToVideo");
        }
        if (PlayerPrefs.HasKey("gamesToVideoBomb"))
        {
            gamesToVideoBomb = PlayerPrefs.GetInt("gamesToVideoBomb");
        }

        if (PlayerPrefs.HasKey("nullBitGoal"))
        {
            nullBitsGoal = PlayerPrefs.GetInt("nullBitGoal");
        }

        if(PlayerPrefs.HasKey("canSpawnBoosterOffer"))
        {
            int t = PlayerPrefs.GetInt("canSpawnBoosterOffer");
            if (t == 0)
            {
                canSpawnNullBit = false;
            }
            if (t == 1)
            {
                canSpawnNullBit = true;
            }
        }
    }

    /// <summary>
    /// Outside the editor, nothing happens unless a rewarded video is available. The offer is then
    /// shown only when it is armed, a bomb can be dropped, all power-ups are unlocked, and the
    /// board is full enough.
    /// </summary>
    public void CheckNullBits()
    {
        if (Application.isEditor == false && AFBase.Ads.instance.isRewardedVideoAvailable() == false)
        {
            return;
        }

        if (canSpawnNullBit && puzzlePieceContainer.CanDropBomb())
        {
            if (PowerUpsManager.instance.AllPowerUpsUnlocked() == false)
            {
                return;
            }

            // Counts empty cells. On a 6x6 board holding 30 bits, this gives 6, which meets a goal
            // of 8 and opens the offer.
            int nullBitsCount = (rows_number * columns_number) - _bits.Count;
            if(nullBitsGoal >= nullBitsCount)
            {
                SetAndOpenOfferPopUp();
                
                canSpawnNullBit = false;
                currentGamesToVideoBomb = 0;

                PlayerPrefs.SetInt("currentGamesToVideo", currentGamesToVideoBomb);
                PlayerPrefs.SetInt("canSpawnBoosterOffer", 0);
            }
        }
    }

    /// <summary>
    /// The integer Random.Range(0, 2) returns 0 or 1, so each of the two bomb boosters is offered
    /// with the same chance.
    /// </summary>
    void SetAndOpenOfferPopUp()
    {
        var random = Random.Range(0, 2);

        if (random == 0)
        {
            DropItBoosterOfferPopUp.SetPowerUpToShow("GridBomb");
        }
        if(random == 1)
        {
            DropItBoosterOfferPopUp.SetPowerUpToShow("CrossBomb");
        }

        PopupManager.instance.showPopup<DropItBoosterOfferPopUp>();
    }
}
