/*
 * Spins the decorative detail one full turn, plays the reshuffle sound and turns the current piece
 * into a rainbow piece. This happens when a collider tagged RainbowParticle enters, or when K is
 * released. When the spin ends, iTween calls back to let the player move pieces again.
 */
using UnityEngine;
using JalreTo;

public class CurrentPieceSlot : MonoBehaviour {

    public GameObject detail;

    public PuzzlePieceContainer piece_container;

    // Use this for initialization
    void Start()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.CompareTag("RainbowParticle")) {
            AnimateDetail();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.K))
        {
            AnimateDetail();
        }
    }

    public void AnimateDetail () {
        // iTween finds oncomplete by name on the oncompletetarget object, so
        // OnDetailAnimationFinished must keep its name.
        iTween.RotateAdd(detail, iTween.Hash("z", -360, "time", 1f, "oncomplete", "OnDetailAnimationFinished", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInOutSine));

        Audio.instance.playName("ReshuffleEffect");

        // piece_container and its current_piece must be set, or this call throws after the spin
        // has started.
        piece_container.current_piece.MakeRainbowPiece();
    }

    void OnDetailAnimationFinished()
    {
        Player.instance.canMovePiece = true;
    }
}
