/*
 * Renders this object's camera into a reused 512×512 RGB texture for sharing, and sets the
 * translated "beat my score" caption in Start.
 */
using JalreTo;
using UnityEngine;
using UnityEngine.UI;

public class SharePictureTaker : MonoBehaviour {
    public static SharePictureTaker instance;
    public RenderTexture renderTexture;
    public Text beatMyScoreText;
    public Text scoreText;
    private Texture2D texture;

    private void Start() {
        instance = this;
        texture = new Texture2D(512, 512, TextureFormat.RGB24, false);
        beatMyScoreText.text = Language.get("Screenshot.BeatMyScore", true);
    }

    public Texture2D GetPic() {
        // ReadPixels copies from the active render texture, so the camera's target is made active
        // first. Each call overwrites and returns the same Texture2D.
        RenderTexture.active = GetComponent<Camera>().targetTexture;
        GetComponent<Camera>().Render();
        // The 512×512 rectangle matches the texture made in Start and expects a target texture at
        // least that size.
        texture.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
        texture.Apply();
        return texture;
    }
}
