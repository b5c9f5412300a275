/*
 * Stores and restores a game in progress through ES2 keys. These cover each cell's variation and
 * gem bonus, the score, the special bar value and level, the bomb and cross usage, and pieces
 * saved under ids chosen by the caller. SaveBoard and SavePiece write nothing until the tutorial
 * reaches its rainbow step. LoadBoard rebuilds the board from pooled bits placed into PuzzleGrid,
 * and LoadScore restores the score and bar. Every loop uses PuzzleGrid's current row and column
 * counts, so saved arrays must have at least that size.
 */
using JalreTo;
using SubjectNerd.Utilities;
using UnityEngine;

public class DropitSave : MonoBehaviour {

    /// <summary>
    /// Each Awake overwrites this, so the last DropitSave to wake is the one used.
    /// </summary>
    public static DropitSave instance;

    void Awake()
    {
        instance = this;
    }

    public void SaveBoard()
    {
        // Nothing is written before the tutorial reaches rainbow, so any earlier save is
        // left as it was.
        if (TutorialManager.instance.tutorialStep < TutorialManager.TutoStep.rainbow) {
            return;
        }

        int rows = PuzzleGrid.instance.rows_number;
        int cols = PuzzleGrid.instance.columns_number;

        int[,] saveArray = new int[rows, cols];
        // Holds each cell's coin bonus; cells without a coin stay 0, which LoadBoard reads as no
        // coin.
        int[,] saveGemsOnGridArray = new int[rows, cols];
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < cols; c++)
            {
                GameObject bitObj = PuzzleGrid.instance._grid[r, c];
                if (bitObj != null)
                {
                    saveArray[r, c] = (int)bitObj.GetComponent<PuzzleBit>().variation;
                    if(bitObj.GetComponent<PuzzleBit>().HasCoin()){
                        // The bonus value itself is kept so LoadBoard can tell a super coin from a
                        // normal one by comparing it with super_coin_bonus.
                        saveGemsOnGridArray[r, c] = bitObj.GetComponent<PuzzleBit>().coin_bonus;
                    }else{
                        saveGemsOnGridArray[r, c] = 0;
                    }
                }
                else {
                    saveArray[r, c] = 0;
                }

            }
        }

        ES2.Save2DArray(saveArray, "grid");
        ES2.Save2DArray(saveGemsOnGridArray, "gemsOnGrid");
        ES2.Save(TorroDorArcade.instance.getScore(), "dropitscore");

        ES2.Save(SpecialBar.instance.realValue, "valueBar");
        ES2.Save(SpecialBar.instance.currentLevel, "currentBarLevel");

        ES2.Save(Player.instance.puzzle_piece_container.bombsUsed, "bombsUsed");
        ES2.Save(Player.instance.puzzle_piece_container.crossUsed, "crossUsed");
    }

    public void LoadBoard()
    {
        // Returns null when no grid was ever saved, in which case nothing is rebuilt.
        PuzzleBit.VARIATION[,] saveGrid = GetSavedBoard();
        if (saveGrid == null)
        {
            return;
        }

        int rows = PuzzleGrid.instance.rows_number;
        int cols = PuzzleGrid.instance.columns_number;

        int[,] gemsOngridSave = null;
        // Without this key the board still loads, only without coins.
        if (ES2.Exists("gemsOnGrid")) {
            gemsOngridSave = ES2.Load2DArray<int>("gemsOnGrid");
        }

        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < cols; c++)
            {
                if(saveGrid[r, c] == PuzzleBit.VARIATION.NONE){
                    continue;
                }

                // Each occupied cell takes a fresh bit from the piece pool instead of creating a
                // new object.
                PuzzleBit tile = PuzzlePiece.getBitFromPool().GetComponent<PuzzleBit>();
                    
                if (saveGrid[r, c] == PuzzleBit.VARIATION.TOKEN)
                {
                    tile.MakeRainbowBit();
                }
                else
                {
                    tile.SetVariation(saveGrid[r, c]);
                }

                tile.visual_bit_renderer.sortingOrder = 2;
                tile.transform.parent = PuzzleGrid.instance.transform;

                // Column maps to x and row to y in grid-local space, so cell (r 2, c 5) is placed
                // at local (5, 2, 0) and turned into world space.
                tile.transform.position = PuzzleGrid.instance.transform.TransformPoint(new Vector3(c, r, 0));

                // The bit is registered both in the flat list and in the cell array, which the
                // grid keeps separately.
                PuzzleGrid.instance._bits.Add(tile.gameObject);
                PuzzleGrid.instance._grid[r, c] = tile.gameObject;
                tile.gameObject.SetActive(true);
                tile.visual_bit_animator.Play("IdleCurrent");
                tile.puzzleState = PuzzleBit.STATE.POSITIONED;

                if(gemsOngridSave != null && gemsOngridSave[r, c] > 0) {
                    // Coins are added after the bit is active and positioned. Passing true makes a
                    // super coin only when the saved bonus equals super_coin_bonus.
                    tile.MakeCoined(gemsOngridSave[r, c] == PuzzleGrid.instance.super_coin_bonus);
                }
            }
        }

        // SaveBoard writes bombsUsed and crossUsed together, so this one key gates both counters.
        if (ES2.Exists("crossUsed")) {
            Player.instance.puzzle_piece_container.bombsUsed = ES2.Load<int>("bombsUsed");
            Player.instance.puzzle_piece_container.crossUsed = ES2.Load<int>("crossUsed");
        }
    }

    public PuzzleBit.VARIATION[,] GetSavedBoard()
    {
        if (!ES2.Exists("grid"))
        {
            return null;
        }

        int[,] intGrid = ES2.Load2DArray<int>("grid");
        int rows = PuzzleGrid.instance.rows_number;
        int cols = PuzzleGrid.instance.columns_number;
        PuzzleBit.VARIATION[,] saveGrid = new PuzzleBit.VARIATION[rows, cols];
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < cols; c++)
            {
                // Stored values are the enum's underlying ints and are cast straight back with no
                // range check.
                saveGrid[r, c] = (PuzzleBit.VARIATION)intGrid[r, c];
            }
        }
        return saveGrid;
    }

    public void DeleteSave() {
        ES2.Delete("grid");
        ES2.Delete("gemsOnGrid");
        // The current and next pieces are stored under the ids "current" and "next".
        DeleteSavedPiece("current");
        DeleteSavedPiece("next");

        ES2.Delete("dropitscore");

        ES2.Delete("valueBar");
        ES2.Delete("currentBarLevel");

        ES2.Delete("bombsUsed");
        ES2.Delete("crossUsed");
    }

    public void SavePiece(PuzzlePiece piece, string id)
    {
        if (TutorialManager.instance.tutorialStep < TutorialManager.TutoStep.rainbow) {
            return;
        }
			// A piece is stored as two ints: left bit variation first, then right.
			ES2.Save(new int[]{(int)piece.GetLeftBit().variation, (int)piece.GetRightBit().variation}, id);

    }

    public void LoadPiece(ref PuzzlePiece piece, string id)
    {
        if (!ES2.Exists(id))
        {
            return;
        }

        int[] variations = ES2.LoadArray<int>(id);
        // A first value of TOKEN restores the piece with MakeRainbowPiece instead of setting each
        // bit.
        if (variations[0] == (int)PuzzleBit.VARIATION.TOKEN)
        {
            piece.MakeRainbowPiece();
        }
        else
        {
            PuzzleBit left_bit = piece.GetLeftBit();
            PuzzleBit right_bit = piece.GetRightBit();

            left_bit.SetVariation((PuzzleBit.VARIATION)variations[0]);
            right_bit.SetVariation((PuzzleBit.VARIATION)variations[1]);
        }
    }

    public void DeleteSavedPiece(string id)
    {
        if (ES2.Exists(id))
        {
            ES2.Delete(id);
        }
    }

    public void LoadScore() {
        if(ES2.Exists("dropitscore")) {
            // The saved score goes through the add-score event, so it is added to whatever score
            // is current.
            GameManager.instance.eventAddScore.Invoke(ES2.Load<int>("dropitscore"));
        }

        // The bar is restored only when both its value and level were saved.
        if(ES2.Exists("valueBar") && ES2.Exists("currentBarLevel")) {
            SpecialBar.instance.UpdateBarSave(ES2.Load<float>("valueBar"), ES2.Load<int>("currentBarLevel"));
        }
    }

    void OnStateChanged()
    {

    }
}
