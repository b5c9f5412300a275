/*
 * Shows level progress as a bar whose displayed value tweens toward a target fraction, realValue,
 * with labels for the current percentage and the percentage just added. AddPoint raises the target
 * and starts a tween. CheckFullBar, which runs every frame, turns the current puzzle piece into a
 * rainbow piece once the target reaches 1. When a tween ends full, OnBarComplete and LerpToCero
 * play the full animation and drain the bar, and two flags mark these phases for IsIdle.
 */
using UnityEngine;
using System.Collections;

public class SpecialBar : MonoBehaviour {

	[HideInInspector]
	public static SpecialBar instance;
	public UIProgressBar progBar;
	/// <summary>
	/// Points needed to fill the bar at each level, indexed by currentLevel.
	/// </summary>
	public int[] maxBarLevels;
	public int currentLevel;
	public GameObject popUpJoker; 
	private int currentColorIndex;
	private UISprite fillVar;
	public float colorTime;
	public PuzzlePieceContainer piece_container;
	/// <summary>
	/// Target fill from 0 to 1; while a tween runs, the shown progBar.value trails it.
	/// </summary>
	public float realValue;
	public bool onTokenBarAnimation;
	private UILabel currentPer;
	private UILabel nextPer;
	private Animator anim;
	/// <summary>
	/// True from the moment a full bar starts animating until the drain ends; it blocks
	/// CheckFullBar and OnBarComplete in that time.
	/// </summary>
	private bool onFinishAnim;

	void Awake () {

		instance = this;

		progBar = GetComponent<UIProgressBar> ();

		progBar.value = 0;

		fillVar = transform.GetChild(0).gameObject.GetComponent<UISprite>();
	
		currentPer = transform.FindChild("%").FindChild("Current %").GetComponent<UILabel>();

		nextPer = transform.FindChild("%").FindChild("Next %").GetComponent<UILabel>();

		anim = GetComponent<Animator>();
	}

	/// <summary>
	/// Restores a saved state with no tween, but still refreshes the percent label.
	/// </summary>
	public void UpdateBarSave(float value, int level){

		progBar.value = value;

		realValue = value;

		currentLevel = level;

		UpdateBarLerp(value);

	}

	public void AddPoint(float points){

		onTokenBarAnimation = true;

		anim.Play("ShowNext%");

		// SAVE VALUE OF COINS TO ADD TO CURRENT LEVEL PERCENTAGE

		realValue += points / maxBarLevels[currentLevel];

		if(realValue > 1){
			realValue = 1;
		}

		// The label uses the unclamped amount: with 50 points per level, adding 10 points shows
		// +20% even when the bar is already capped.
		float per = (points/maxBarLevels[currentLevel]) * 100;

		nextPer.text = "+" + Mathf.RoundToInt(per).ToString() + "%";

		LerpValue(progBar.value, realValue, 0.4f);

	}

	public void CheckFullBar(){
		// Resets the target while the shown bar may still be tweening upward; OnBarComplete
		// handles the visible drain. At the last level the level stops rising and that level
		// repeats.
		if (realValue >= 1 && piece_container.HasCurrentPiece() && onFinishAnim == false) {
			piece_container.current_piece.MakeRainbowPiece ();
			realValue = 0;
			if (currentLevel < maxBarLevels.Length - 1) {
				currentLevel++;
			}
		}

	}

	void LerpValue(float start, float finish, float time){

		Hashtable args = new Hashtable();
		args.Add( "from", start );
		args.Add( "to", finish );
		args.Add( "time", time );
		// iTween calls these methods by name, so renaming either one stops the updates or the
		// completion.
		args.Add( "onupdate", "UpdateBarLerp" );
		args.Add( "oncomplete", "OnBarComplete" );
		args.Add( "easetype", iTween.EaseType.easeInCubic );

		iTween.ValueTo( gameObject, args );

	}

	public bool IsIdle(){
		if (onTokenBarAnimation == false && onFinishAnim == false) {
			return true;
		}
		return false;
	}

	public void OnBarComplete(){

		// Ignores completions during the full-bar phase, including the completion of the drain
		// tween itself.
		if(onFinishAnim) return;
	
		if(progBar.value >= 1){
			anim.SetTrigger("IsFull");
			StartCoroutine(LerpToCero());
			onFinishAnim = true;
			JalreTo.Audio.instance.playName("RainbowStars");
		}else{
			// The flag that AddPoint raised is lowered only through this coroutine, 0.1 seconds
			// later.
			StartCoroutine(WaitForChangeValue());
		}

	}

	IEnumerator WaitForChangeValue(){
		yield return new WaitForSeconds(0.1f);
		onTokenBarAnimation = false;
	}

	IEnumerator LerpToCero(){

		// Gives the full animation time to show before draining; the second wait matches the
		// 0.8-second drain.
		yield return new WaitForSeconds(0.75f);

		LerpValue(progBar.value, 0, 0.8f);

		JalreTo.Audio.instance.playName("Rainbow");

		yield return new WaitForSeconds(0.8f);

		onFinishAnim = false;

	}

	public void UpdateBarLerp(float val){

		progBar.value = val;

		// For example, 0.456 shows as 46%.
		currentPer.text = Mathf.RoundToInt(val*100).ToString() + "%";
	}

	public void reset(){

		realValue = 0;
		progBar.value = 0;
		currentPer.text = "0%";
	}

	
	// Update is called once per frame
	void Update () {

		if(Input.GetKeyDown(KeyCode.V)){
			AddPoint(10);
		}

		if(gameObject.activeInHierarchy){
			CheckFullBar();
		}

	}

	IEnumerator ColorTransition(){

		TweenColor.Begin (fillVar.gameObject, colorTime, PopUpsColors.instance.cColor[currentColorIndex]);

		yield return new WaitForSeconds (colorTime);
		
		currentColorIndex++;

		if (currentColorIndex >= PopUpsColors.instance.cColor.Length) {
			currentColorIndex = 0;
		}

		TweenColor.Begin (fillVar.gameObject, colorTime, PopUpsColors.instance.cColor[currentColorIndex]);

		// Starts itself again, so once started the color cycle never ends.
		StartCoroutine (ColorTransition ());

	}

	public void AddColor(){

		currentColorIndex++;

		Debug.Log("ChangeColor");
		
		if(currentColorIndex >= PopUpsColors.instance.cColor.Length) {
			currentColorIndex = 0;
		}

		// The oncomplete step calls AddColor again, so the color changes chain every two seconds.
		iTween.ColorTo(transform.GetChild(0).gameObject,iTween.Hash("color",PopUpsColors.instance.cColor[currentColorIndex],"time",2f, "oncomplete", "AddColor", "easetype", iTween.EaseType.easeInOutCubic));

	}



}
