using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JalreTo;

public class PuzzleBit : MonoBehaviour {
	/// <summary>
	/// Edit the array to define the number of variations validated
	/// for an amount of points
	/// </summary>
	[System.Serializable]
	public struct VariationsLimit
	{
		public int points_needed;
		public int variations_quanity;
		public bool IsValid(){
			// Valid quantities are 1 to 7, the colour count, so TOKEN is never drawn at random.
			bool var_valid = (0 < variations_quanity) && (variations_quanity < (int)VARIATION.NumberOfVariations) ;
			bool points_valid = (points_needed>=0);
			return var_valid && points_valid;
		}
	}
	public VariationsLimit[] var_limit_per_points;
	int current_var_limit_index =0;
    /// <summary>
    /// In this class, we encapsulate all the behaviour
    /// and data of a single Puzzle Bit. The implemented
    /// functionality of a simple engine will vary according
    /// to the specification of the puzzle.
    /// </summary>
    [HideInInspector]
	public enum STATE
    {
		NONE,
		SPAWNED,
		RELEASED,
		POSITIONED,
		DISSAPEARING
	};
	public STATE puzzleState = STATE.SPAWNED;
		//The simple designs
	[HideInInspector]
	public enum VARIATION
	{
		NONE,           // 0
		COLOR_VIOLET,   // 1
		COLOR_YELLOW,   // 2
		COLOR_GREEN,    // 3
		COLOR_RED,      // 4
		COLOR_BLUE,     // 5
        COLOR_LIGHTBLUE, // 6
        COLOR_ORANGE,   // 7

        //At this moment is for counting
        NumberOfVariations, // 8
        TOKEN // 9

	}

    //Coin Bits
    [HideInInspector]
    public int coin_bonus = 1;
    public GameObject coin_object;
    SpriteRenderer coin_renderer;
    Animator coin_animator;
    ParticleSystem coin_particle_system;
	//Variations bits
    public GameObject visual_bit_object;
	public SpriteRenderer visual_bit_renderer;
	public Animator visual_bit_animator;
    public VARIATION variation = VARIATION.NONE; 

    [Tooltip("To disable the variation sprites, comment the VARIATION enum inside this script")]public List<Sprite> variationSprites;

    [Tooltip("The sprite of a simple coin")]public Sprite simpleCoinSprite;

    [Tooltip("The sprite of a super coin")]public Sprite megaCoinSprite;

	public Sprite tokenSprite;
	[HideInInspector]
	public List<GameObject> matched;
	[HideInInspector]
	public List<GameObject> possibleMatches;

    static int variations_limit = 0;
    // Methods
    private void Awake() {
        puzzleState = STATE.NONE;
		variation = VARIATION.NONE;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().isKinematic = true;
		matched = new List<GameObject>();
		possibleMatches = new List<GameObject>();

        coin_renderer = coin_object.GetComponent<SpriteRenderer>();
        coin_animator = coin_object.GetComponent<Animator>();
        coin_particle_system = coin_object.GetComponent<ParticleSystem>();
        coin_object.SetActive(false);

        visual_bit_animator =visual_bit_object.GetComponent<Animator>();
        visual_bit_renderer  =visual_bit_object.GetComponent<SpriteRenderer>();

        // Setup the variation limit at the moment that the class is initialize
        // in the principal grid
        if(!_statics_initialized){
            _statics_initialized = true;
            variations_limit = (int)VARIATION.NumberOfVariations;
            if(current_var_limit_index < var_limit_per_points.Length){
                if(var_limit_per_points[current_var_limit_index].IsValid()){
                    // The +1 turns a quantity into an exclusive upper bound for Random.Range, so a
                    // quantity of 4 gives a limit of 5 and colours 1 to 4.
                    variations_limit = (var_limit_per_points[current_var_limit_index].variations_quanity+1);
                }else{
                    variations_limit = (int)VARIATION.NumberOfVariations;
                }
            }
            GameManager.instance.eventAddScore.AddListener(OnScoreAdded);
        }

    }
    static bool _statics_initialized = false;

    /// <summary>
    /// If the current score is above the following limit in the array,
    /// then update the current variation limit.
    /// This method never set additional decrease any limit that has been set.
    /// </summary>
    /// <param name="count"></param>
    void OnScoreAdded(int count){
        // Only the bit that subscribed first updates the shared limit, using its own index and
        // array; the index only moves forward, one step per score event.
        int score = (int)JalreTo.TorroDorArcade.instance.getScore();
        if((current_var_limit_index+1) < var_limit_per_points.Length){
            // An invalid next entry blocks every later entry, since the index never skips past it.
            if( score >= var_limit_per_points[current_var_limit_index+1].points_needed && var_limit_per_points[current_var_limit_index+1].IsValid()){
                current_var_limit_index +=1;
                variations_limit = (var_limit_per_points[current_var_limit_index].variations_quanity+1);
            }
        }
    }

    private void Update() {
		if(GameManager.instance.playing){
			if(puzzleState == STATE.POSITIONED){
				// A positioned bit goes back to physics when the grid reports the space below it
				// is free.
				if(PuzzleGrid.instance.BitCanFall(this))
                {
					puzzleState = STATE.RELEASED;
					GetComponent<Rigidbody2D>().isKinematic = false;
				}
			}
			if(puzzleState == STATE.RELEASED){
				//We can't control a physic bit with
				// using sums in position.
			}
		}
    }

	public void SetVariation(VARIATION newVar){
		// Sprite list index is the enum value minus one, so NONE would read index -1 and fail; the
		// list must cover every colour up to the current limit.
		visual_bit_renderer.sprite = variationSprites[((int)newVar) - 1];
		this.variation = newVar;
	}
	// Change the bit to be the RainbowBit token
	public void MakeRainbowBit(){
		if(variation	!= VARIATION.TOKEN){
            // The swap animation is only triggered from the idle state, but the sprite and
            // variation change either way.
            if(visual_bit_animator.GetCurrentAnimatorStateInfo(0).IsName("IdleCurrent")){
                visual_bit_animator.SetTrigger("SwapForRainbow");
            }
            visual_bit_renderer.sprite = tokenSprite;
            this.variation = VARIATION.TOKEN;
        }
	}

	//We're just using Rand to generate a new type of bit:
	public static VARIATION getRandomVariation(){
		// Random.Range with ints excludes the upper bound, so a limit of 5 yields values 1 to 4
		// and never NONE; the +1 in the limit makes the configured quantity inclusive.
		return (VARIATION)Random.Range(1,variations_limit);
	}
	
	private void OnDisable()
    {
		puzzleState = STATE.NONE;
		variation = VARIATION.NONE;
        // Reset runs on disable so a pooled bit comes back with the grid's default coin bonus,
        // undoing any super coin bonus.
        coin_bonus = PuzzleGrid.instance.coin_bonus;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().isKinematic = true;
		matched.Clear();
		possibleMatches.Clear();
        coin_object.SetActive(false);
	}
	private void OnEnable(){
		GetComponent<Collider2D>().enabled = true;

        visual_bit_animator.Play("SpawnPiece");
	}
	public void Dissapear(){
		puzzleState = STATE.DISSAPEARING;
        this.variation = VARIATION.NONE;
        GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().isKinematic = true;
        coin_object.SetActive(false);
        visual_bit_animator.SetTrigger("DestroyPieceByMatch");
    }



	public void ActivatePhysics(){
		this.puzzleState = STATE.RELEASED;
		GetComponent<Rigidbody2D>().isKinematic = false;
	}
	void OnCollisionEnter2D(Collision2D col){
		if(this.puzzleState == STATE.RELEASED){
			//Hit the bottom
			if(col.gameObject.tag == "PuzzlePiece" || col.gameObject.tag == "ScreenBottom"){
				// Layer 9 marks a settled piece; the position is snapped to the grid after physics
				// is switched off so it stays put.
				this.gameObject.layer = 9;
				puzzleState = STATE.POSITIONED;
				GetComponent<Rigidbody2D>().isKinematic = true;
				transform.localPosition = PuzzleGrid.instance.GetSnappedPosition(transform.position);
                // The placement sound is skipped while it is already playing, so many pieces
                // landing together play it once.
                if (JalreTo.Audio.instance.isPlaying("PiecePlaced") == false) {
                    JalreTo.Audio.instance.playName("PiecePlaced");
                }
			}	
		}
	}
    public void MakeCoined(bool isSuperCoin) {
        if (!isSuperCoin) {
            coin_renderer.sprite = simpleCoinSprite;
        } else {
            coin_bonus = PuzzleGrid.instance.super_coin_bonus;
            coin_renderer.sprite = megaCoinSprite;
        }
        coin_object.SetActive(true);
    }

    public bool HasCoin() {
        return coin_object.activeInHierarchy;
    }
}
