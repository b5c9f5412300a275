/*
 * Drives the player's current piece in the tray. A tap inside its circle collider rotates it, and
 * a drag past a distance threshold pulls it toward the pointer. On release the piece is either
 * placed on PuzzleGrid or eased back to its start position. In each frame that has a current
 * piece, two shadow objects preview the snapped cells whenever placement is legal. The same Update
 * loop moves the bomb and cross-bomb targets once StartBombing or StartCrossBombing sets their
 * flags, and FinishBombing or FinishCrossBombing detonates at the pointer. Both bomb kinds share
 * one cap, maxBombToUse, and their counters are reported by SendAverageBoosterUsage.
 */
using UnityEngine;
using JalreTo;

public class PuzzlePieceContainer : MonoBehaviour {
    public PuzzlePiece current_piece;
    public PuzzlePiece next_piece;
	/// <summary>
	/// Distance in world units the pointer must travel from tapStartPos before a hold becomes a
	/// drag.
	/// </summary>
	[Tooltip("The hold treshold")]
	public float holdDistanceTreshold = 1;


	public float rotateDuration = 0.2f;

	public GameObject next_piece_container;

	GameObject swapParticle;

	Vector3 startPosition;
	Quaternion startRotation;

	/// <summary>
	/// False until the first playing frame. That frame only enables the Player UI and consumes its
	/// input.
	/// </summary>
	public bool tapToStartFix = false;
	Vector3 tapStartPos;
	/// <summary>
	/// Quarter turns applied by DoRotation, kept in 0..3.
	/// </summary>
	int rotation_step = 0;

	[Tooltip("Offset the puzzle pieces when hold")]
	public float yOffset = 2;
	[Tooltip("The drag speed of the puzzle pieces")]
	public float dragSpeed = 7;

	/// <summary>
	/// dragSpeedVar grows by dragSpeedInit per second of dragging, is capped at dragSpeed and is
	/// zeroed on release. With values 1 and 7 the cap is reached after seven seconds of drag.
	/// </summary>
	public float dragSpeedInit = 1;
	private float dragSpeedVar = 0;

	public bool isBombing = false;
	public bool isCrossBombing = false;
    /// <summary>
    /// tappedInBounds is set when a press starts inside the collider and cleared on release. Once
    /// moving becomes true it stays true until that release.
    /// </summary>
    private bool tappedInBounds = false;
    private bool moving = false;

	private GameObject bombPopup;

	private GameObject[] shadowPrefab;


	public GameObject bombGridTargetSprite;
	private Animator bomb_grid_animator;
	public BombGridSpriteManager gridBomb;

	public GameObject crossBombTargetSprite;
	private Animator cross_bomb_animator;
	public CrossBombSpriteManager crossGrid;

    [System.NonSerialized]
    public int skipsUsed = 0;
    [System.NonSerialized]
    public int bombsUsed = 0;
    [System.NonSerialized]
    public int crossUsed = 0;

    /// <summary>
    /// Shared cap on bombs plus cross bombs. With 0, every bombsUsed + crossUsed &lt; maxBombToUse
    /// test fails, so neither kind can be started.
    /// </summary>
    public int maxBombToUse = 0;

    void Awake()
    {
        bombPopup = GameObject.Find("BombTuto");
        // FindGameObjectsWithTag returns only active objects, so the shadows are found first and
        // deactivated afterwards. Update indexes the first two, so at least two must exist.
        shadowPrefab = GameObject.FindGameObjectsWithTag("ShadowPiece");

        for (int i = 0; i < shadowPrefab.Length; i++)
        {
            shadowPrefab[i].SetActive(false);
        }
		
		swapParticle = next_piece_container.transform.Find("OnSwitchParticles").gameObject;
		bomb_grid_animator = bombGridTargetSprite.GetComponentInChildren<Animator>();
		cross_bomb_animator = crossBombTargetSprite.GetComponentInChildren<Animator>();
    }

	void Start () {
		// The home pose that reset, a placement, a swap and every release return to.
		startPosition = transform.position;
		startRotation = transform.rotation;
		
		current_piece = null;
		next_piece = null;

        iTween.Init(this.gameObject);
    }

	public void reset()
	{
		tapToStartFix = false;
		isBombing = false;
		isCrossBombing = false;
		rotation_step = 0;
		swapParticle.SetActive(false);
		transform.rotation = startRotation;
		transform.position = startPosition;
		current_piece = null;
		next_piece = null;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.instance.playing) {

            if(current_piece != null) {

                GameObject shadow0 = shadowPrefab[0];
                GameObject shadow1 = shadowPrefab[1];

                // Each bit's world position is snapped to a grid cell, and the shadows show only
                // while PieceCanBePlaced holds for the current pose.
                if (PuzzleGrid.instance.PieceCanBePlaced(current_piece))
                {
                    Vector3 shadowPos0 = current_piece.GetLeftBit().transform.position;
                    shadowPos0 = PuzzleGrid.instance.GetSnappedPosition(shadowPos0);
                    shadow0.transform.position = PuzzleGrid.instance.transform.TransformPoint(shadowPos0);

                    Vector3 shadowPos1 = current_piece.GetRightBit().transform.position;
                    shadowPos1 = PuzzleGrid.instance.GetSnappedPosition(shadowPos1);
                    shadow1.transform.position = PuzzleGrid.instance.transform.TransformPoint(shadowPos1);

                    shadow0.SetActive(true);
                    shadow1.SetActive(true);
                }
                else
                {
                    shadow0.SetActive(false);
                    shadow1.SetActive(false);
                }
            }


			// Touch 0 takes priority over the mouse. On mouse, mouseMoved and mouseStill are the
			// same held-but-not-just-pressed test, so the second branch runs on every held frame.
			bool mouseDown = Input.touchCount>0? (Input.GetTouch(0).phase == TouchPhase.Began) : Input.GetMouseButtonDown(0);
			bool mouseMoved = Input.touchCount>0? (Input.GetTouch(0).phase == TouchPhase.Moved) : Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
			bool mouseUp = Input.touchCount>0? (Input.GetTouch(0).phase == TouchPhase.Ended) :  Input.GetMouseButtonUp(0);
			bool mouseStill = Input.touchCount>0? (Input.GetTouch(0).phase == TouchPhase.Stationary) : Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
            Vector2 mousePos = Input.touchCount>0? 
                                new Vector2( Input.GetTouch(0).position.x, Input.GetTouch(0).position.y) :
                                new Vector2( Input.mousePosition.x, Input.mousePosition.y);
            // yOffset is added in screen pixels before conversion, so the dragged piece and the
            // bomb targets sit above the pointer.
            Vector2 mousePosOff = Input.touchCount>0? 
								new Vector2( Input.GetTouch(0).position.x, Input.GetTouch(0).position.y + yOffset) :
								new Vector2( Input.mousePosition.x, Input.mousePosition.y + yOffset);

			if (!tapToStartFix) {
				tapToStartFix = true;
				Player.instance.EnableUI();
				return;
			}

			// mousePosWorld drives dragging, targeting and tapStartPos. The raw mousePos, without
			// the offset, is used for the collider hit tests.
			Vector3 mousePosWorld =  Camera.main.ScreenToWorldPoint(new Vector3(mousePosOff.x, mousePosOff.y, 0));

			if ( mouseDown ) {
				// Presses are ignored entirely while the Player disallows moving, so
				// tappedInBounds and tapStartPos keep their old values.
				if (!Player.instance.canMovePiece) {
					return;
				}

				if (GetComponent<CircleCollider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(mousePos))) 
				{
					//It has started a touch in the piece bounds
					MenuConfig.instance.CloseMenu();
					tappedInBounds = true;
				}
				
				tapStartPos = mousePosWorld;	
			} 
			else if( mouseMoved || mouseStill) {
				if (tappedInBounds)
				{
					// Once moving is set the threshold no longer matters, so the piece keeps
					// following even if the pointer comes back near tapStartPos.
					if((mousePosWorld - tapStartPos).magnitude > holdDistanceTreshold || moving)
					{
						if (TutorialManager.instance.CanDrag()) {
							if (!moving) {
								Audio.instance.playName("PieceMove");
							}
						moving = true;
						TutorialManager.instance.Draging(true);
						// Walks the container's child transforms. Each child must carry a
						// PuzzleBit, and its sorting order is raised to 9 while dragged.
						foreach (Transform bit in transform) {
							bit.gameObject.GetComponent<PuzzleBit>().visual_bit_renderer.sortingOrder = 9;
						}
						dragSpeedVar += dragSpeedInit * Time.deltaTime;
						if(dragSpeedVar > dragSpeed) {
							dragSpeedVar = dragSpeed;
						}
						// The lerp factor is deltaTime times dragSpeedVar. At 60 fps with
						// dragSpeedVar 1, the piece closes about 1.7% of the gap per frame, and
						// about 12% at 7.
						transform.position = new Vector3(
							Mathf.Lerp(transform.position.x, mousePosWorld.x, Time.deltaTime * dragSpeedVar),
							Mathf.Lerp(transform.position.y, mousePosWorld.y, Time.deltaTime * dragSpeedVar)
							,0
							);
						// Returning here skips the hold-follow and bomb branches for this frame.
						return;
						}
					}
				}
				// Reached for an in-bounds press that hasn't passed the threshold, or when the
				// tutorial blocks dragging. The target is startPosition shifted by the pointer's
				// offset from tapStartPos. dragSpeedVar is still 0 until a drag has ramped it
				// during this press, so until then the lerp leaves the piece where it is.
				if(tappedInBounds) {
					
						Vector3 dif = (mousePosWorld - tapStartPos);
						Vector3 newPos = startPosition + dif;
						transform.position = new Vector3(
							Mathf.Lerp(transform.position.x, newPos.x, Time.deltaTime * dragSpeedVar),
							Mathf.Lerp(transform.position.y, newPos.y, Time.deltaTime * dragSpeedVar)
							,0
							);
				} else if(isBombing)
				{
					dragSpeedVar += dragSpeedInit * Time.deltaTime;
					if(dragSpeedVar > dragSpeed) {
						dragSpeedVar = dragSpeed;
					}
					// The bomb target eases toward the pointer with the same ramp. gridBomb jumps
					// to the snapped cell and is hidden whenever the pointer leaves the grid.
					bombGridTargetSprite.transform.position = new Vector3(
						Mathf.Lerp(bombGridTargetSprite.transform.position.x, mousePosWorld.x, Time.deltaTime * dragSpeedVar),
						Mathf.Lerp(bombGridTargetSprite.transform.position.y, mousePosWorld.y, Time.deltaTime * dragSpeedVar)
						,0
						);
					if(PuzzleGrid.instance.IsInBounds(mousePosWorld)) {
						Vector3 gridBombPos = PuzzleGrid.instance.GetSnappedPosition(mousePosWorld);
						gridBomb.transform.position = PuzzleGrid.instance.transform.TransformPoint(gridBombPos);
						gridBomb.gameObject.SetActive(true);
						gridBomb.SetSprites();
					} else {
						gridBomb.gameObject.SetActive(false);
					}
				} else if(isCrossBombing)
				{
					dragSpeedVar += dragSpeedInit * Time.deltaTime;
					if(dragSpeedVar > dragSpeed) {
						dragSpeedVar = dragSpeed;
					}
					// Same as the grid-bomb branch, using the cross target and the crossGrid
					// preview.
					crossBombTargetSprite.transform.position = new Vector3(
						Mathf.Lerp(crossBombTargetSprite.transform.position.x, mousePosWorld.x, Time.deltaTime * dragSpeedVar),
						Mathf.Lerp(crossBombTargetSprite.transform.position.y, mousePosWorld.y, Time.deltaTime * dragSpeedVar)
						,0
						);
					if(PuzzleGrid.instance.IsInBounds(mousePosWorld)) {
						Vector3 crossBombPos = PuzzleGrid.instance.GetSnappedPosition(mousePosWorld);
						crossGrid.transform.position = PuzzleGrid.instance.transform.TransformPoint(crossBombPos);
						crossGrid.gameObject.SetActive(true);
						crossGrid.SetSprites();
					} else {
						crossGrid.gameObject.SetActive(false);
					}
				}
			} else if(mouseUp) {
				// Zeroed so the next drag ramps up from nothing again.
				dragSpeedVar = 0;
				//It was holding, have to return to starting position
				foreach (GameObject shadow in shadowPrefab)
				{
					shadow.SetActive(false);
				}


				// A release inside the collider with no drag counts as a tap and rotates. Any
				// other release attempts placement.
				if (GetComponent<CircleCollider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(mousePos)) && !moving)
				{
					//It was a Click, rotate
					DoRotation();
				}
				else
				{
					//Try to place, return if cannot be placed
					if (PuzzleGrid.instance.PieceCanBePlaced(current_piece))
					{
						GameManager.instance.eventAddScore.Invoke(PuzzleGrid.instance.points_per_placed_block);
						PuzzleGrid.instance.PlacePiece(current_piece);
						Audio.instance.playName("PieceDropped");
						// Disabling the collider blocks taps and drags on the empty tray until
						// SetCurrentPiece enables it again. Score is added before PlacePiece, and
						// the piece object is destroyed only after the grid has received it.
						GetComponent<CircleCollider2D>().enabled = false;
						transform.position = startPosition;
						transform.rotation = startRotation;
						Object.DestroyObject(current_piece.gameObject);
						current_piece = null;
						rotation_step = 0;
					}
				}


				// The return sound plays only when a drag ended with at least two children still
				// under the container.
				if(moving && transform.childCount >= 2) {
					Audio.instance.playName("PieceReturn");
				}

				//Always return to the starting position
				iTween.MoveTo( this.gameObject, iTween.Hash(
										"position", 	this.startPosition,
										"time", 		0.2f,
										"easetype", 	iTween.EaseType.easeInOutCubic
									));

				// Runs after every release, placed or not, together with the 0.2 s eased move back
				// to startPosition, so the next press starts with fresh flags.
				tappedInBounds = false;
				moving = false;
				TutorialManager.instance.Draging(false);
			}
		}
	}

	/// <summary>
	/// With no GridBomb owned, a powerup popup opens, and the free-powerup check decides which
	/// flags it gets. Otherwise TutorialManager.OnBomb takes over.
	/// </summary>
	public void CheckBombTutorial() {
		MenuConfig.instance.CloseMenu();
		if(SaveGameSystem.instance.getPowerupCount("GridBomb") < 1) {	
			if(TutorialManager.instance.FreePowerUp("GridBomb")) {
				DropItPowerupPopup.SetPowerUpToShow("GridBomb",false,false,true,false,false);
			}
			else {
				DropItPowerupPopup.SetPowerUpToShow("GridBomb",true,false,false,true,false);
			}
			PopupManager.instance.showPopup<DropItPowerupPopup>();
		} else {
			TutorialManager.instance.OnBomb();
		}
	} 

	public void StartBombing() {
		// Ignored during a piece press or while a cross bomb is active, so only one targeting mode
		// runs at a time. Example: maxBombToUse 3 with 2 bombs and 1 cross bomb used gives 3 < 3,
		// which is false, so only the tutorial label is set.
		if(!tappedInBounds && !isCrossBombing) {
			if(SaveGameSystem.instance.getPowerupCount("GridBomb") < 1) {
				if(TutorialManager.instance.FreePowerUp("GridBomb")) {
					DropItPowerupPopup.SetPowerUpToShow("GridBomb",false,false,true,false,false);
				}
				else {
					DropItPowerupPopup.SetPowerUpToShow("GridBomb",true,false,false,true,false);
				}
				PopupManager.instance.showPopup<DropItPowerupPopup>();
			} else if( bombsUsed + crossUsed < maxBombToUse) { 
				isBombing = true;
				bomb_grid_animator.Play("BombDragIdle");
				gridBomb.gameObject.SetActive(true);
			}
            else
            {
                TutorialManager.instance.SetTutorialLabelText();
            }
		}
	}

	public void FinishBombing() {
		// Same cap test as StartBombing. When it fails, isBombing and the gridBomb preview are
		// left as they are.
		if( bombsUsed + crossUsed >= maxBombToUse) { 
			return;
		}

		isBombing = false;
		// Recomputes the pointer with the same yOffset as Update, so the blast lands on the cell
		// the preview snapped to.
		Vector2 mousePosOff = Input.touchCount>0? 
							new Vector2( Input.GetTouch(0).position.x, Input.GetTouch(0).position.y + yOffset) :
							new Vector2( Input.mousePosition.x, Input.mousePosition.y + yOffset);

		Vector3 mousePosWorld =  Camera.main.ScreenToWorldPoint(new Vector3(mousePosOff.x, mousePosOff.y, 0));
		
		// Needs an owned GridBomb and a legal spot. The powerup is consumed through
		// eventUsePowerup before the counters refresh, and bombsUsed counts toward the shared cap.
		// On failure only the error sound and animation play, and the stock is untouched.
		if(SaveGameSystem.instance.getPowerupCount("GridBomb") > 0 && PuzzleGrid.instance.BombCanBePlaced(mousePosWorld)) {
				Audio.instance.playName("ExplosionEffect");
				bomb_grid_animator.Play("BombExplode");
				PopUpsColors.instance.MotivatorBomb(Camera.main.transform.position);

				GameManager.instance.eventUsePowerup.Invoke("GridBomb",1);
				Player.instance.UpdatePowerUpsCounters();

				PuzzleGrid.instance.DetonateSurroundingPieces(mousePosWorld,true);

                bombsUsed++;

                GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used", "Bomb", 1);
        }
        else
        {
				Audio.instance.playName("ErrorEffect");
				bomb_grid_animator.Play("BombDisabled");
		}
        gridBomb.gameObject.SetActive(false);
	}

	public void CheckCrossBombTutorial() {
		MenuConfig.instance.CloseMenu();
		if(SaveGameSystem.instance.getPowerupCount("CrossBomb") < 1) {	
			if(TutorialManager.instance.FreePowerUp("CrossBomb")) {
				DropItPowerupPopup.SetPowerUpToShow("CrossBomb",false,false,true,false,false);
			}
			else {
				DropItPowerupPopup.SetPowerUpToShow("CrossBomb",true,false,false,true,false);
			}
			PopupManager.instance.showPopup<DropItPowerupPopup>();
		} else {
			TutorialManager.instance.OnCross();
		}
	} 

	/// <summary>
	/// Cross-bomb counterpart of StartBombing, blocked while a grid bomb is active.
	/// </summary>
	public void StartCrossBombing() {
		if(!tappedInBounds && !isBombing) {
			if(SaveGameSystem.instance.getPowerupCount("CrossBomb") < 1) {
				if(TutorialManager.instance.FreePowerUp("CrossBomb")) {
					DropItPowerupPopup.SetPowerUpToShow("CrossBomb",false,false,true,false,false);
				}
				else {
					DropItPowerupPopup.SetPowerUpToShow("CrossBomb",true,false,false,true,false);
				}
				PopupManager.instance.showPopup<DropItPowerupPopup>();
			} else if( bombsUsed + crossUsed < maxBombToUse) { 
				isCrossBombing = true;
				cross_bomb_animator.Play("BombDragIdle");
				crossGrid.gameObject.SetActive(true);
			}
            else
            {
                TutorialManager.instance.SetTutorialLabelText();
            }
        }
	}

    /// <summary>
    /// The same shared-cap test used by the start and finish methods.
    /// </summary>
    public bool CanDropBomb()
    {
        return bombsUsed + crossUsed < maxBombToUse;
    }

	public void FinishCrossBombing() {
		if( bombsUsed + crossUsed >= maxBombToUse) { 
            Debug.Log("Cant CrossBomb");
			return;
		}

		isCrossBombing = false;
		Vector2 mousePosOff = Input.touchCount>0? 
							new Vector2( Input.GetTouch(0).position.x, Input.GetTouch(0).position.y + yOffset) :
							new Vector2( Input.mousePosition.x, Input.mousePosition.y + yOffset);

		Vector3 mousePosWorld =  Camera.main.ScreenToWorldPoint(new Vector3(mousePosOff.x, mousePosOff.y, 0));
		
		// Same flow as FinishBombing, but it checks CrossBomb stock and CrossCanBePlaced and
		// counts crossUsed.
		if(SaveGameSystem.instance.getPowerupCount("CrossBomb") > 0 && PuzzleGrid.instance.CrossCanBePlaced(mousePosWorld)) {
				Audio.instance.playName("ExplosionEffect");
				cross_bomb_animator.Play("BombExplode");
				PopUpsColors.instance.MotivatorBomb(Camera.main.transform.position);

				GameManager.instance.eventUsePowerup.Invoke("CrossBomb",1);
				Player.instance.UpdatePowerUpsCounters();

                PuzzleGrid.instance.DetonateCrossPieces(mousePosWorld);

                crossUsed++;

                GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used", "Crossbomb", 1);
        }
        else
        {
				Audio.instance.playName("ErrorEffect");
				cross_bomb_animator.Play("BombDisabled");
		}
        crossGrid.gameObject.SetActive(false);
	}

	public void OnSwapPieceButtonPressed() {
		TutorialManager.instance.Swaped();
		MenuConfig.instance.CloseMenu();
		// With no Reshuffle left, only the popup is shown and the current piece is kept.
		if(SaveGameSystem.instance.getPowerupCount("Reshuffle") < 1) {	
			if(TutorialManager.instance.FreeSwap()) {
				DropItPowerupPopup.SetPowerUpToShow("Reshuffle",false,false,true,false,true);
			}
			else {
				DropItPowerupPopup.SetPowerUpToShow("Reshuffle",true,false,false,true,false);
			}
			PopupManager.instance.showPopup<DropItPowerupPopup>();
			return;
		}
		TutorialManager.instance.UsedSwap();
		Audio.instance.playName("Swap");
		Player.instance.swap_piece_button.GetComponentInChildren<Animator>().Play("SwapIconEnable"); 

		GameManager.instance.eventUsePowerup.Invoke("Reshuffle",1);
		Player.instance.UpdatePowerUpsCounters();

		// current_piece must be set here. The bits leave the tray for the Player transform before
		// Dissapear runs, so resetting the tray's rotation doesn't move them.
		foreach (PuzzleBit bit in current_piece) {
			bit.transform.parent = Player.instance.transform;
			bit.Dissapear();
		}
		Object.DestroyObject(current_piece.gameObject);
		current_piece = null;
		transform.rotation = startRotation;
		rotation_step = 0;

		swapParticle.SetActive(true);
		swapParticle.GetComponent<ParticleSystem>().Play();
		swapParticle.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
        skipsUsed++;
        GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used", "Skip", 1);
    }

	public void DoRotation() {
		if(!TutorialManager.instance.TutorialAllowsRotation()) {
			return;
		}

		Audio.instance.playName("PieceRotated");
		// rotation_step cycles 0..3. The tray turns to -90 * step on z while each bit turns +90 *
		// step locally, which cancels out and keeps the bit sprites in their world orientation.
		// Step 3 gives -270 on the tray and 270 on the bits.
		rotation_step = (rotation_step+1) % 4;
		float target_rotation = 90 * rotation_step;
		iTween.RotateTo(gameObject, iTween.Hash("z", -target_rotation, 
										   "time", rotateDuration,
										   "easetype", iTween.EaseType.easeInOutCubic));
		foreach (PuzzleBit bit in current_piece)
		{
			iTween.RotateTo(bit.gameObject, iTween.Hash("z", target_rotation, 
												   "time", rotateDuration,
												   "easetype", iTween.EaseType.easeInOutCubic, 
												   "islocal", true));
		}
	}

	public bool HasCurrentPiece() {
		return current_piece != null;
	}
	public void SetCurrentPiece(PuzzlePiece piece) {
		current_piece = piece;
		// Bits sit at ±0.45 in the tray, a little closer than the ±0.5 used at spawn and in the
		// next-piece slot. Enabling the collider re-arms input after a placement.
		piece.GetLeftBit().transform.parent = this.transform;		
		piece.GetLeftBit().transform.localPosition = new Vector3(-0.45f,0,0);
		piece.GetRightBit().transform.parent = this.transform;
		piece.GetRightBit().transform.localPosition = new Vector3(0.45f,0,0);
		GetComponent<CircleCollider2D>().enabled = true;
	}

	public bool HasNextPiece() {
		return next_piece != null;
	}
	public void SetNextPiece(PuzzlePiece piece) {
		next_piece = piece;
		piece.GetLeftBit().transform.parent = next_piece_container.transform;
		piece.GetLeftBit().transform.localPosition = new Vector3(-0.5f,0,0);
		piece.GetRightBit().transform.parent = next_piece_container.transform;
		piece.GetRightBit().transform.localPosition = new Vector3(0.5f,0,0);

		// Clears any rotation so the preview shows the piece unrotated.
		piece.GetLeftBit().transform.localRotation = Quaternion.identity;
		piece.GetRightBit().transform.localRotation = Quaternion.identity;
	}

    public void SendAverageBoosterUsage()
    {
        GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used per match", "Skip per match", skipsUsed);
        GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used per match", "Bombs per match", bombsUsed);
        GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Booster used per match", "Crossbombs per match", crossUsed);
        // Counters are zeroed after logging, so each call reports only what was used since the
        // previous call.
        skipsUsed = bombsUsed = crossUsed = 0;
    }
}
