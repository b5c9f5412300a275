using JalreTo;
using UnityEngine;

/// <summary>
/// Runs the turns of a game: the first pieces, passing the turn, matches and chains, coins, the
/// next piece, saving, and the lose screen.
/// </summary>
public class Player : MonoBehaviour {

	public static Player instance;
	public PuzzlePieceContainer puzzle_piece_container;
	public GameObject lose_screen;
	public GameObject swap_piece_button;
	public GameObject floating_text;
	public bool canMovePiece = true;
	public bool canSave;

	private bool gameStarted;
	private bool turnPassed;
	private bool lost;

	void Awake() {
		instance = this;
	}

	void Update() {
		if (!GameManager.instance.playing) {
			return;
		}
		if (!gameStarted) {
			StartGame();
			return;
		}
		if (lost) {
			return;
		}

		PuzzleGrid grid = PuzzleGrid.instance;
		if (!puzzle_piece_container.HasCurrentPiece() && !turnPassed) {
			grid.PassTurn();
			turnPassed = true;
		}
		if (!grid.AreAllBitsPositioned()) {
			return;
		}
		// A match lets the bits above fall; the next settled frame looks for chains.
		if (grid.CheckAllMatches()) {
			grid.ReactivatePhysics();
			return;
		}
		if (puzzle_piece_container.HasCurrentPiece()) {
			return;
		}

		if (grid.CheckLooseCondition()) {
			lost = true;
			lose_screen.SetActive(true);
			return;
		}
		grid.SpawnCoin();
		puzzle_piece_container.SetCurrentPiece(puzzle_piece_container.next_piece);
		puzzle_piece_container.SetNextPiece(SpawnPiece("next", false));
		turnPassed = false;
		SaveGame();
	}

	void StartGame() {
		gameStarted = true;
		TutorialManager.instance.OnPlay();
		PuzzleGrid.instance.CheckIfCanSpawnVideoBomb();
		canSave = true;
		DropitSave.instance.LoadBoard();
		DropitSave.instance.LoadScore();
		puzzle_piece_container.SetCurrentPiece(SpawnPiece("current", true));
		puzzle_piece_container.SetNextPiece(SpawnPiece("next", true));
		turnPassed = false;
	}

	PuzzlePiece SpawnPiece(string id, bool load) {
		PuzzlePiece piece = PuzzlePiece.SpawnPiece();
		TutorialManager.instance.SetTutorialPieceIfNeeded(ref piece);
		if (load) {
			DropitSave.instance.LoadPiece(ref piece, id);
		}
		return piece;
	}

	void SaveGame() {
		// A lost game is not saved: the lose explosion deletes its save.
		if (!canSave || lost) {
			return;
		}
		DropitSave.instance.SaveBoard();
		// Between a placement and the turn's end PlacePiece has already saved the pieces.
		if (puzzle_piece_container.HasCurrentPiece()) {
			DropitSave.instance.SavePiece(puzzle_piece_container.current_piece, "current");
			DropitSave.instance.SavePiece(puzzle_piece_container.next_piece, "next");
		}
	}

	// What happened since the last turn ended (score, bar, bombs) is kept when the game is left.
	void OnApplicationPause(bool paused) {
		if (paused) {
			SaveGame();
		}
	}

	void OnApplicationQuit() {
		SaveGame();
	}

	public void EnableUI() {
		PowerUpsManager.instance.EnablePowerUps();
		UpdatePowerUpsCounters();
	}

	public void UpdatePowerUpsCounters() {
		foreach (PowerUpButton button in PowerUpsManager.instance.GetComponentsInChildren<PowerUpButton>()) {
			button.UpdateCounter();
		}
	}

	public void spawnFloatingText(string text, float x, float y, float z, float amount, Color color) {
		GameObject floating = Instantiate(floating_text);
		floating.transform.position = new Vector3(x, y, z);
		floating.GetComponent<TextMesh>().text = text;
		FloatingText floatingText = floating.GetComponent<FloatingText>();
		floatingText.amount = amount;
		floatingText.textColor = color;
		floating.SetActive(true);
	}

	public void ResetSaveSystem() {
		DropitSave.instance.DeleteSave();
	}

	/// <summary>
	/// The end of a game: the board, the pieces and the bar go back to their start, and the next
	/// play() starts a new game.
	/// </summary>
	public void reset() {
		foreach (PuzzlePiece piece in new[] { puzzle_piece_container.current_piece, puzzle_piece_container.next_piece }) {
			if (piece != null) {
				Destroy(piece.gameObject);
			}
		}
		PuzzlePiece.reset();
		PuzzleGrid.instance.reset();
		puzzle_piece_container.reset();
		SpecialBar.instance.reset();
		TutorialManager.instance.OnReset();
		PowerUpsManager.instance.DisablePowerUps();
		PuzzleGrid.instance.AddCurrentGameToVideoBomb();
		gameStarted = false;
		lost = false;
	}
}
