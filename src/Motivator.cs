/*
 * Shows short feedback pop-ups at a world position: sprites, outlined sprites or text labels,
 * taken from pools under MotivatorUI. Each request takes the first inactive pooled item and sets
 * its sprite or text. It then maps the world position to UI root coordinates, scales the item
 * randomly and plays a named clip, which is added to the item's Animation from the clip list on
 * first use. If a pool has no free item, the request is dropped with a warning. Awake must run
 * first to find the pools, deactivate their items and index the clips by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Motivator : MonoBehaviour {
    public static Motivator instance;
    public Camera mainCamera;

    public AnimationClip[] animations;
    Dictionary<string, AnimationClip> animationDict = new Dictionary<string, AnimationClip>();

    GameObject motivatorUI;

    Transform spritePool;
    Transform textPool;
    Transform outlinePool;

    void Awake() {
        instance = this;
        // Find looks up these children by name, so renaming MotivatorUI or its pools makes Awake
        // throw.
        motivatorUI = transform.Find("MotivatorUI").gameObject;

        spritePool = motivatorUI.transform.Find("SpritePool");
        textPool = motivatorUI.transform.Find("TextPool");
        outlinePool = motivatorUI.transform.Find("OutlinePool");

        foreach(Transform child in spritePool) {
            child.gameObject.SetActive(false);
        }

        foreach(Transform child in textPool) {
            child.gameObject.SetActive(false);
        }

        foreach(Transform child in outlinePool) {
            child.gameObject.SetActive(false);
        }

        // Clips are keyed by clip name, and Dictionary.Add throws if two clips share a name.
        foreach(AnimationClip clip in animations) {
            animationDict.Add(clip.name, clip);
        }
    }

    public void motivateSprite(string[] motivationSprites, Vector3 world_position, string animation = "default", float minScale = 0.35f, float maxScale = 0.55f) {
        // The integer Random.Range excludes its upper bound, so any entry can be picked; the array
        // needs at least one entry.
        string motivationSprite = motivationSprites[Random.Range(0, motivationSprites.Length)];

        motivateSprite(motivationSprite, world_position, animation, minScale, maxScale);
    }
    public void motivateSprite(string motivationSprite, Vector3 world_position, string animation = "default", float minScale = 0.35f, float maxScale = 0.55f) {
        GameObject item = getItemFromPool(spritePool);

        if(item == null)
            return;

        // Each pooled item is a wrapper whose first child is the widget; activation and position
        // are applied to the wrapper.
        GameObject child = item.transform.GetChild(0).gameObject;

        child.GetComponent<UISprite>().spriteName = motivationSprite;

        performMotivationWorld(child.GetComponent<UIWidget>(), world_position, animation, minScale, maxScale);
    }

    public void motivateOutline(string motivationSprite, Vector3 world_position, string animation = "default", float minScale = 0.35f, float maxScale = 0.55f) {
        GameObject item = getItemFromPool(outlinePool);

        if(item == null)
            return;

        GameObject child = item.transform.GetChild(0).gameObject;
        child.GetComponent<UISprite>().spriteName = motivationSprite;

        performMotivationWorld(child.GetComponent<UIWidget>(), world_position, animation, minScale, maxScale);
    }

    public void motivateText(string[] motivationText, Vector3 world_position, Color color, string animation = "default", float minScale = 0.15f, float maxScale = 0.35f) {
        string motivationString = motivationText[Random.Range(0, motivationText.Length)];

        motivateText(motivationString, world_position, color, animation, minScale, maxScale);
    }

    public void motivateText(string motivationText, Vector3 world_position, Color color, string animation = "default", float minScale = 0.15f, float maxScale = 0.35f) {
        GameObject item = getItemFromPool(textPool);

        if(item == null)
            return;

        GameObject child = item.transform.GetChild(0).gameObject;
        child.GetComponent<UILabel>().text = motivationText;
        // The color becomes the label's top gradient color; the bottom keeps its own setting.
        child.GetComponent<UILabel>().gradientTop = color;

        performMotivationWorld(child.GetComponent<UIWidget>(), world_position, animation, minScale, maxScale);
    }

    void performMotivationWorld(UIWidget item, Vector3 world_position, string animation = "default", float minScale = 0.15f, float maxScale = 0.35f) {
        // Screen pixels are mapped to UIRoot's virtual size with the origin at its center. With
        // manualWidth 720 on a 1080-pixel-wide screen, x 540 becomes 540/1080×720 − 360 = 0, the
        // center.
        Vector2 finalPosition = mainCamera.WorldToScreenPoint(world_position);
        finalPosition.x = (finalPosition.x / Screen.width) * motivatorUI.GetComponent<UIRoot>().manualWidth;
        finalPosition.x -= motivatorUI.GetComponent<UIRoot>().manualWidth / 2f;

        finalPosition.y = (finalPosition.y / Screen.height) * motivatorUI.GetComponent<UIRoot>().manualHeight;
        finalPosition.y -= motivatorUI.GetComponent<UIRoot>().manualHeight / 2f;

        performMotivation(item, finalPosition, animation, minScale, maxScale);
    }

    void performMotivation(UIWidget item, Vector2 position, string animation = "default", float minScale = 0.15f, float maxScale = 0.35f) {
        try {
            // A float scale between minScale and maxScale is picked for each showing.
            float scale = Random.Range(minScale, maxScale);

            item.transform.parent.gameObject.SetActive(true);

            // This resets the widget to its native size before scaling, so reusing a pooled item
            // does not compound the scale; for example, 200 px wide times 0.5 gives 100.
            item.MakePixelPerfect();
            item.width = (int)(item.width * scale);
            item.height = (int)(item.height * scale);

            item.transform.parent.localPosition = new Vector2(position.x, position.y);

            Animation anim = item.GetComponent<Animation>();
            // Clips are attached on first use. A name missing from animations throws here and is
            // caught below as a warning.
            if(anim.GetClip(animation) == null) {
                anim.AddClip(animationDict[animation], animation);
            }

            anim.Play(animation);

        } catch(System.Exception e) {
            Debug.LogWarning("Error showing motivation! " + item + " - " + position + " (" + e + ")");
        }
    }

    GameObject getItemFromPool(Transform pool) {
        foreach(Transform child in pool) {
            // An item counts as free once its wrapper is inactive again.
            if(!child.gameObject.activeInHierarchy) {
                return child.gameObject;
            }
        }
        Debug.LogWarning("Pool size is too small! " + pool);
        return null;
    }
}
