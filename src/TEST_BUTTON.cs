using UnityEngine;

public class TEST_BUTTON : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Debug action for checking by hand which pieces can currently be reached.
    /// </summary>
    public void TestAction()
    {
        JalreTo.Audio.instance.playName("button");
        PuzzleGrid.instance.GetReachableBits();
    }
}
