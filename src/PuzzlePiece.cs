/*
 * Builds two-bit puzzle pieces from a static pool of bit objects. The first PuzzlePiece to run
 * Start fills the pool, the prefab and the container reference, and every later SpawnPiece call
 * depends on them. SpawnPiece instantiates a piece prefab and draws two bits through SpawnBit. If
 * the pair repeats the previous piece or has a single variation, it draws both bits once more,
 * then records the piece in a short history. Bits are parented to the container, not the piece, so
 * the piece mostly holds references in its bits array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalreTo;

public class PuzzlePiece : MonoBehaviour {
	[HideInInspector]
	public enum STATE { NONE, SPAWNED, RELEASED, POSITIONED, DISSAPEARING }

	//Static Stuff
	private static List<GameObject> _puzzle_bit_pool;

	/// <summary>
	/// Recent pieces, oldest first. Only the newest entry is compared against a new spawn.
	/// </summary>
	private static List<PuzzlePiece> _last_pieces;
	private static int _last_pieces_limit = 5;
	

	[Tooltip("The puzzle piece container.")]
	public PuzzlePieceContainer puzzle_piece_container;
	private static PuzzlePieceContainer _puzzle_piece_container;

	[Tooltip("The puzzle bit prefab.")]
	public GameObject puzzle_bit;
	private static GameObject _puzzle_bit;

	private static int _puzzle_bit_buffer_amount = 20;
	[Tooltip("How many puzzle pieces to buffer initially")]
	public int puzzle_piece_buffer_amount = 20;

	/// <summary>
	/// Static, so the pool setup in Start runs once for the whole class, not once per piece.
	/// </summary>
	private static bool _statics_initialized;

	private PuzzleBit[] bits;
	
	
	void Awake () {
		bits = new PuzzleBit[2];
	}
	void Start () {
		if (!_statics_initialized) {
			_last_pieces = new List<PuzzlePiece>();

			// The first starting piece's inspector value replaces the static default, so a value
			// of 20 fills the pool with 20 inactive bits.
			_puzzle_bit_buffer_amount = puzzle_piece_buffer_amount;
			_puzzle_piece_container = puzzle_piece_container;
			_puzzle_bit = puzzle_bit;

			_puzzle_bit_pool = new List<GameObject>();
			for (int i = 0; i < _puzzle_bit_buffer_amount; i++) {
				GameObject b = Instantiate(_puzzle_bit);
				b.SetActive(false);
				_puzzle_bit_pool.Add(b);
			}

			_statics_initialized = true;
		}


	}
	void Update () {
		
	}

	public static void reset() {
		for (int i = 0; i < _puzzle_bit_pool.Count; i++) {
			_puzzle_bit_pool[i].SetActive(false);
            _puzzle_bit_pool[i].transform.parent = Player.instance.transform;
        }
	}


	/// <summary>
	/// Returns the first inactive bit, or grows the pool by one when every bit is in use. The bit
	/// comes back still inactive, so it must be activated before the next call, or the same object
	/// is returned again.
	/// </summary>
	public static GameObject getBitFromPool() {
		for (int i = 0; i < _puzzle_bit_pool.Count; i++) {
			if (!_puzzle_bit_pool[i].activeInHierarchy) {
				return _puzzle_bit_pool[i];
			}
		}

		GameObject b = Instantiate(_puzzle_bit);
		b.SetActive(false);
		_puzzle_bit_pool.Add(b);
		return b;
	}
	private static PuzzleBit SpawnBit() {
		GameObject b = getBitFromPool();
		
		b.transform.parent = _puzzle_piece_container.transform;
		b.transform.localRotation = Quaternion.identity;
		b.layer = 10;
		b.GetComponent<PuzzleBit>().puzzleState = PuzzleBit.STATE.SPAWNED;
		b.GetComponent<PuzzleBit>().SetVariation(PuzzleBit.getRandomVariation());
		// Activating the bit marks it as taken, so the second SpawnBit call of a pair gets a
		// different pooled object.
		b.SetActive(true);		

		return b.GetComponent<PuzzleBit>();
	}
	public static PuzzlePiece SpawnPiece() {
		Audio.instance.playName("PieceSpawn");
		// Instantiate runs the new piece's Awake, which allocates its bits array before SetLeftBit
		// writes into it.
		GameObject p = Instantiate(Resources.Load("PuzzlePiece")) as GameObject;
		PuzzlePiece puzzle_piece = p.GetComponent<PuzzlePiece>();
		
		puzzle_piece.SetLeftBit(SpawnBit());
		puzzle_piece.SetRightBit(SpawnBit());

		// isEqualsTo ignores order, so the previous pair swapped left to right also counts as a
		// repeat. Rejected bits are parked under Player and deactivated, which returns them to the
		// pool.
		if ((_last_pieces.Count > 0 && puzzle_piece.isEqualsTo(_last_pieces[_last_pieces.Count-1])) || puzzle_piece.hasOnlyOneColor() ) {
			puzzle_piece.GetLeftBit().transform.parent = Player.instance.transform;
			puzzle_piece.GetRightBit().transform.parent = Player.instance.transform;
			puzzle_piece.GetLeftBit().gameObject.SetActive(false);
			puzzle_piece.GetRightBit().gameObject.SetActive(false);


			puzzle_piece.SetLeftBit(SpawnBit());
			puzzle_piece.SetRightBit(SpawnBit());
		}


		_last_pieces.Add(puzzle_piece);
		// Keeps at most five entries by dropping the oldest.
		if (_last_pieces.Count > _last_pieces_limit) {
			_last_pieces.RemoveAt(0);
		}
		return puzzle_piece;
	}

	public void MakeRainbowPiece() {
		Audio.instance.playName("ReshuffleEffectSpawnPiece");
		foreach (PuzzleBit bit in this) {
			bit.MakeRainbowBit();
		}
		TutorialManager.instance.GotRainbow();
		DropitSave.instance.SavePiece(this,"current");
    }

	public void SetLeftBit(PuzzleBit bit) {
		bits[0] = bit;
		bit.transform.localPosition = new Vector3(-0.5f,0,0);
	}

	public void SetRightBit(PuzzleBit bit) {
		bits[1] = bit;
		bit.transform.localPosition = new Vector3(0.5f,0,0);
	}

	public PuzzleBit GetLeftBit() {
		return bits[0];
	}
	public PuzzleBit GetRightBit() {
		return bits[1];
	}
	//Iterate on the bits
	public IEnumerator GetEnumerator() {
		for (int i = 0; i < bits.Length; i++) {
			yield return bits[i];
		}
	}


	//Check Equals To
	public bool isEqualsTo(PuzzlePiece other) {
		bool ret = false;
		if (other != null) {
			bool checkA = GetLeftBit().variation == other.GetLeftBit().variation && GetRightBit().variation == other.GetRightBit().variation;
			// Mirrored match: a piece (A, B) equals a piece (B, A).
			bool checkB = GetLeftBit().variation == other.GetRightBit().variation && GetRightBit().variation == other.GetLeftBit().variation;
			ret = checkA || checkB;
		}
		return ret;
	}

	public bool hasOnlyOneColor()
	{
		return GetLeftBit().variation == GetRightBit().variation;
	}
}
