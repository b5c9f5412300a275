/*
 * Runs a scripted first-play tutorial as a linear sequence of TutoStep values, saved under
 * TutoState. Game code calls hooks on spawn, placement, rotation, drag, swap and rainbow events.
 * Each hook checks the current step, may force piece colors or limit where a piece lands, and may
 * call NextStep. NextStep moves the hand hint, the dotted-line guide and the label, records a
 * visibleState number, and saves the step. After the tutorial, OnReset and OnPlay gate the bomb
 * and cross buttons through saved unlock flags.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

	public static TutorialManager instance;

	/// <summary>
	/// Order matters: steps advance by incrementing, checks such as &gt;= rainbow rely on position,
	/// and TutoState stores the integer value. Inserting or reordering entries changes what saved
	/// values mean.
	/// </summary>
	public enum TutoStep
	{
		spawn1,
		spawn2,
		place1,
		spawn3,
		rotate,
		place2,
		place3,
		spawn4,
		match,
		swapUnlock,
		swapBuy, // when the swap is free and its waiting to be used or bought
		swapBuying, // when the swap powerup wants to be bought
		swapUse,
		rainbow,
		over
	}

	public TutoStep tutorialStep;
	public Animator handAnim;
	public PowerUpButton swap;
	public PowerUpButton cross;
	public PowerUpButton bomb;
	public UILabel tutorialLabel;
	private Transform dottedLine;
	private Animator matchGlow;
	private Animator labelAnim;
	private bool wasPlaying;
	/// <summary>
	/// Hint number set by NextStep, from 1 at place1 to 8 at swapUse; it is not saved, so it is 0
	/// at the start of each session.
	/// </summary>
	private int visibleState;

	// Use this for initialization
	void Start ()
	{
		instance = this;

		dottedLine = transform.Find("dottedline");
		matchGlow = transform.Find("MatchGlow").GetComponent<Animator>();

		// A missing key gives 0, which is spawn1.
		tutorialStep = (TutoStep)PlayerPrefs.GetInt("TutoState",0);

		tutorialLabel.text = Language.get("DropIt.Welcome") + "\n" + Language.get("DropIt.Welcome2");
		labelAnim = tutorialLabel.GetComponent<Animator>();
	}

	public void SetTutorialPieceIfNeeded(ref PuzzlePiece piece)
	{
		switch(tutorialStep)
		{
			// Each spawn step fixes both bit colors of the new piece and advances; for example,
			// spawn2 gives red-red and moves on to place1.
			case TutoStep.spawn1:
				piece.GetLeftBit().SetVariation(PuzzleBit.VARIATION.COLOR_RED);
				piece.GetRightBit().SetVariation(PuzzleBit.VARIATION.COLOR_BLUE);
				NextStep();
				break;
			case TutoStep.spawn2:
				piece.GetLeftBit().SetVariation(PuzzleBit.VARIATION.COLOR_RED);
				piece.GetRightBit().SetVariation(PuzzleBit.VARIATION.COLOR_RED);
				NextStep();
				break;
			case TutoStep.spawn3:
				piece.GetLeftBit().SetVariation(PuzzleBit.VARIATION.COLOR_RED);
				piece.GetRightBit().SetVariation(PuzzleBit.VARIATION.COLOR_BLUE);
				NextStep();
				break;
			case TutoStep.spawn4:
				piece.GetLeftBit().SetVariation(PuzzleBit.VARIATION.COLOR_BLUE);
				piece.GetRightBit().SetVariation(PuzzleBit.VARIATION.COLOR_BLUE);
				NextStep();
				break;
		}
	}

	public bool CanPlacePieceInTuto(PuzzlePiece piece)
	{
		switch(tutorialStep)
		{
			// Each place step requires both bits on exact cells: place1 left (2,2) and right
			// (3,2), place2 left (2,3) and right (2,2), place3 left (3,2) and right (4,2). Every
			// other step accepts any position.
			case TutoStep.place1:
				if(!CanPlaceInPosition(piece.GetLeftBit(), 2, 2)
				   || !CanPlaceInPosition(piece.GetRightBit(), 3, 2))
				   return false;
				break;
			case TutoStep.place2:
				if(!CanPlaceInPosition(piece.GetLeftBit(), 2, 3)
				   || !CanPlaceInPosition(piece.GetRightBit(), 2, 2))
				   return false;
				break;
			case TutoStep.place3:
				if(!CanPlaceInPosition(piece.GetLeftBit(), 3, 2)
				   || !CanPlaceInPosition(piece.GetRightBit(), 4, 2))
				   return false;
				break;
		}
		return true;
	}

	private bool CanPlaceInPosition(PuzzleBit bit, int x, int y)
	{
		Vector3 bitPos = PuzzleGrid.instance.GetSnappedPosition(bit.transform.position);
		// The components are compared exactly, so a match needs GetSnappedPosition to return these
		// whole cell numbers.
		if(bitPos.x != x ||
		   bitPos.y != y)
			return false;
		return true;
	}

	public bool TutorialAllowsRotation()
	{
		// Asking is what advances the step: the first rotation query in rotate moves to place2,
		// where later queries are refused. From rainbow on, rotation is always allowed.
		if(tutorialStep == TutoStep.rotate)
		{
			NextStep();
			return true;
		}
		else if(tutorialStep >= TutoStep.rainbow)
			return true;
		return false;
	}

	public void PieceHasBeenPlaced()
	{
		switch(tutorialStep)
		{
			case TutoStep.place1:
				NextStep();
				break;
			case TutoStep.place2:
				NextStep();
				break;
			case TutoStep.place3:
				NextStep();
				break;
		}
	}

	public bool CanDrag()
	{
		// Steps that wait for a rotation or a swap action block dragging; swapBuying still allows
		// it.
		if(tutorialStep == TutoStep.rotate || tutorialStep == TutoStep.swapUnlock
		   || tutorialStep == TutoStep.swapBuy || tutorialStep == TutoStep.swapUse)
			return false;
		return true;
	}

	public void Swaped()
	{
		if(tutorialStep == TutoStep.swapUse)
		{
			NextStep();
		}
	}

	public void OnBomb()
	{
		if(PlayerPrefs.GetInt("ClickedBomb",0) == 0)
		{
			PlayerPrefs.SetInt("ClickedBomb",1);
			DropItTutorialPopup.SetPowerUpToShow(DropItTutorialPopup.TutorialType.Bomb);
			JalreTo.PopupManager.instance.showPopup<DropItTutorialPopup>();
		}
	}

	public void OnCross()
	{
		if(PlayerPrefs.GetInt("ClickedCross",0) == 0)
		{
			PlayerPrefs.SetInt("ClickedCross",1);
			DropItTutorialPopup.SetPowerUpToShow(DropItTutorialPopup.TutorialType.CrossBomb);
			JalreTo.PopupManager.instance.showPopup<DropItTutorialPopup>();
		}
	}

	public bool FreeSwap()
	{
		// Returns true only once, in swapBuy, and advances to swapBuying.
		if(tutorialStep == TutoStep.swapBuy)
		{
			NextStep();
			return true;
		}
		return false;
	}

	public void UsedSwap()
	{
		if(tutorialStep < TutoStep.rainbow)
		{
			// Using the swap before rainbow jumps to swapUse and then advances to rainbow,
			// skipping any earlier steps still left.
			tutorialStep = TutoStep.swapUse; 
			NextStep();
		}
	}

	public bool FreePowerUp(string power)
	{
		// The key is the power name plus Free, so each name returns true only once ever.
		if(PlayerPrefs.GetInt(power + "Free",0) == 0)
		{
			PlayerPrefs.SetInt(power + "Free", 1);
			return true;
		}
		return false;

	}

	public void UnlockedPower(DropItUnlockPowerupPopup.power power)
	{
		if(power == DropItUnlockPowerupPopup.power.swap && tutorialStep == TutoStep.swapUnlock)
		{
			NextStep();
		}
	}

	public void GotRainbow()
	{
		if(tutorialStep == TutoStep.rainbow)
		{
			// The popup appears one second later, after the step has already moved to over.
			Invoke("ShowRainbowTuto", 1f);
			NextStep();
		}
	}

	private void ShowRainbowTuto()
	{
		DropItTutorialPopup.SetPowerUpToShow(DropItTutorialPopup.TutorialType.Rainbow);
		JalreTo.PopupManager.instance.showPopup<DropItTutorialPopup>();
	}

	public void BoughtFreeSwap()
	{
		if(tutorialStep == TutoStep.swapBuying)
		{
			NextStep();
		}
	}

	private void NextStep()
	{
		tutorialStep ++;

		// The guide is hidden on every advance; only the three place steps show it again.
		dottedLine.gameObject.SetActive(false);

		switch(tutorialStep)
		{
			case TutoStep.place1:
				labelAnim.SetBool("IsOn", true);

				dottedLine.gameObject.SetActive(true);
				// Converts grid cell (2,2) to a world position, the same cell CanPlacePieceInTuto
				// requires for the left bit.
				dottedLine.position = PuzzleGrid.instance.transform.TransformPoint(new Vector3(2,2,0));
				dottedLine.rotation = Quaternion.identity;

				handAnim.Play("First");
				visibleState = 1;
				break;
			case TutoStep.place2:
				dottedLine.gameObject.SetActive(true);
				dottedLine.position = PuzzleGrid.instance.transform.TransformPoint(new Vector3(2,3,0));
				dottedLine.rotation = Quaternion.Euler(0,0,-90);

				handAnim.Play("HandPlace2");
				visibleState = 3;
				break;
			case TutoStep.place3:
				dottedLine.gameObject.SetActive(true);
				dottedLine.position = PuzzleGrid.instance.transform.TransformPoint(new Vector3(3,2,0));
				dottedLine.rotation = Quaternion.identity;

				handAnim.Play("HandPlace1");
				visibleState = 4;
				break;
			case TutoStep.rotate:
				handAnim.Play("HandRotate");
				visibleState = 2;
				break;
			case TutoStep.match:
				labelAnim.SetBool("IsOn", false);
				handAnim.Play("HandHidden");
				// The match step passes quickly: FinishMatch advances to swapUnlock 0.8 seconds
				// later.
				Invoke("FinishMatch",0.8f);
				matchGlow.Play("Glow");
				break;
			case TutoStep.swapUnlock:
				DropItUnlockPowerupPopup.SetPowerup(DropItUnlockPowerupPopup.power.swap);
				Invoke("ShowUnlock", 1.3f);
				visibleState = 5;
				break;
			case TutoStep.swapBuy:
				swap.Enable();
				// Places the hand 230 units to the right of the swap button, at local y 0.
				handAnim.transform.localPosition = new Vector3(swap.transform.localPosition.x + 230, 0, 0);
				handAnim.Play("HandSwap");
				visibleState = 6;
				break;
			case TutoStep.swapBuying:
				handAnim.Play("HandHidden");
				visibleState = 7;
				break;
			case TutoStep.swapUse:
				handAnim.Play("HandSwap");
				visibleState = 8;
				break;
			case TutoStep.rainbow:
				handAnim.Play("HandHidden");
				break;
			case TutoStep.over:
				handAnim.Play("HandHidden");
				break;
		}
		// Reparenting after the world position is set keeps that position and makes the guide
		// follow the grid.
		dottedLine.SetParent(PuzzleGrid.instance.transform);

		// OnPlay still restarts any step before rainbow at spawn1.
		PlayerPrefs.SetInt("TutoState",(int)tutorialStep);
	}

	private void FinishMatch()
	{
		NextStep();
	}

	private void ShowUnlock()
	{
		JalreTo.PopupManager.instance.showPopup<DropItUnlockPowerupPopup>();
	}

	public bool CanMatch()
	{
		// Matches stay blocked until swapUnlock, including during the match step itself.
		if(tutorialStep >= TutoStep.swapUnlock)
		{
			return true;
		}
		return false;
	}

	public void Draging(bool isDragging)
	{
		if(isDragging)
		{
			handAnim.Play("HandHidden");
		}
		else
		{
			// On release the place hint returns; place1 resumes with HandPlace1, not First.
			switch(tutorialStep)
			{
				case TutoStep.place1:
					handAnim.Play("HandPlace1");
					break;
				case TutoStep.place2:
					handAnim.Play("HandPlace2");
					break;
				case TutoStep.place3:
					handAnim.Play("HandPlace1");
					break;
			}
		}
	}

	public void OnReset()
	{
		handAnim.Play("HandHidden");

		// Unlocks at most one power-up per reset, and only after a play that reached rainbow. Each
		// flag goes 0 locked, 1 unlocked but not enabled, 2 enabled, so the first qualifying reset
		// unlocks the bomb and a later one unlocks the cross.
		if(tutorialStep >= TutoStep.rainbow && wasPlaying)
		{
			wasPlaying = false;
			if(PlayerPrefs.GetInt("BombUnlocked",0) == 0)
			{
				PlayerPrefs.SetInt("BombUnlocked",1);
				DropItUnlockPowerupPopup.SetPowerup(DropItUnlockPowerupPopup.power.bomb);
				JalreTo.PopupManager.instance.showPopup<DropItUnlockPowerupPopup>();
			}
			else if(PlayerPrefs.GetInt("CrossUnlocked",0) == 0)
			{
				PlayerPrefs.SetInt("CrossUnlocked",1);
				DropItUnlockPowerupPopup.SetPowerup(DropItUnlockPowerupPopup.power.cross);
				JalreTo.PopupManager.instance.showPopup<DropItUnlockPowerupPopup>();
			}
		}
	}

	public void OnPlay()
	{
		wasPlaying = true;
		// Before rainbow, each play disables all three buttons and restarts the tutorial at spawn1
		// without saving.
		if(tutorialStep < TutoStep.rainbow)
		{
			swap.Disable();
			cross.Disable();
			bomb.Disable();
			tutorialStep = TutoStep.spawn1;
		}
		else
		{
			if(PlayerPrefs.GetInt("BombUnlocked",0) == 0)
			{
				bomb.Disable();
			}
			else if(PlayerPrefs.GetInt("BombUnlocked",0) == 1)
			{
				PlayerPrefs.SetInt("BombUnlocked",2);
				Invoke("EnableBomb", 1.5f);
			}
			if(PlayerPrefs.GetInt("CrossUnlocked",0) == 0)
			{
				cross.Disable();
			}
			else if(PlayerPrefs.GetInt("CrossUnlocked",0) == 1)
			{
				PlayerPrefs.SetInt("CrossUnlocked",2);
				Invoke("EnableCross", 1.5f);
			}
		}
	}

	private void EnableBomb()
	{
		bomb.Enable();
	}

	private void EnableCross()
	{
		cross.Enable();
	}

	public int GetVisibleState()
	{
		return visibleState;
	}

	void OnApplicationQuit()
	{
		// Logs only hints 1 through 7, so nothing is sent before place1 or from swapUse onward,
		// where visibleState stays at 8.
		if(visibleState > 0 && visibleState < 8)
			GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Tutorial steps", "Tutorial step on game quit", visibleState);
	}

	public void SetTutorialLabelText()
	{
		tutorialLabel.text = Language.get("DropIt.3Bombs");
		labelAnim.SetBool("IsOn", true);
		// The label stays up for three seconds.
		Invoke("HideText", 3f);
	}

	private void HideText()
	{
		labelAnim.SetBool("IsOn", false);
	}
}
