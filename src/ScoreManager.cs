/*
 * Shows the arcade score on a UILabel and feeds awarded points into the game one at a time.
 * AddScore adds to a pending total and restarts ScoreAnimation. The coroutine invokes
 * eventAddScore with 1 every timeScore seconds until the total is drained, and keeps the
 * animator's isBig flag on meanwhile.
 */
using UnityEngine;
using System.Collections;

public class ScoreManager : MonoBehaviour {

	public static ScoreManager instance;

	[HideInInspector]
	public UILabel score;
	Color nextColor;
	float timeScore;
	
	public Animator score_animator;

    private int totalScore;
    void Awake()
    {
        instance = this;

		score = this.gameObject.GetComponent<UILabel>();
        score_animator = GetComponent<Animator>();
    }

	void Update ()
    {
        // The label shows the score from TorroDorArcade every frame, not totalScore.
        score.text = JalreTo.TorroDorArcade.instance.getScore().ToString();
    }

    public void AddScore(int score,float newTimeScore)
    {
        timeScore = newTimeScore;
        score_animator.SetBool("isBig",true);
        totalScore += score;
        StopCoroutine("ScoreAnimation");
        // Stopping and starting by name keeps a single drain running. AddScore(10, 0.05) while 5
        // are pending drains 15 points over about 0.75 s.
        StartCoroutine("ScoreAnimation");
    }

	IEnumerator ScoreAnimation()
    {
        ColorHit(Color.white);
        while (totalScore > 0)
        {
            GameManager.instance.eventAddScore.Invoke(1);
            totalScore--;
            yield return new WaitForSeconds(timeScore);
        }
        totalScore = 0;
        score_animator.SetBool("isBig", false);
    }


	/// <summary>
	/// Only stores the color. Corhit reads it as the tint to flash toward.
	/// </summary>
	public void ColorHit(Color cColor)
    {
		nextColor = cColor;
	}

	IEnumerator Corhit(float time)
    {
		TweenScale.Begin(this.gameObject,time,new Vector3(1.5f,1.5f,1.5f));
		TweenColor.Begin(this.gameObject,time,nextColor);
		yield return new WaitForSeconds(time + 0.05f);
		TweenScale.Begin(this.gameObject,time,new Vector3(1f,1f,1f));
		TweenColor.Begin(this.gameObject,time,Color.white);
	}
	
	
}
