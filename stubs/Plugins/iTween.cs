// Stand-in for the iTween tweening library: each tween is a component on the object it moves,
// runs over its time in Update, then sends oncomplete and removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInCubic, easeInOutCubic, easeInOutSine }

    enum Kind { Move, Rotate, RotateAdd, Fade, Value, Color }

    Kind kind;
    Hashtable args;
    float time, elapsed;
    EaseType ease;
    bool local;
    Vector3 fromVector, toVector;
    float fromValue, toValue;
    Color fromColor, toColor;

    public static void Init(GameObject target) { }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd argument count silently drops the last key here, whereas iTween's Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Move, args);
        t.fromVector = t.local ? target.transform.localPosition : target.transform.position;
        t.toVector = (Vector3)args["position"];
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Rotate, args);
        // Only the z axis turns here, whereas iTween's RotateTo also takes x and y.
        t.fromValue = (t.local ? target.transform.localRotation : target.transform.rotation).eulerAngles.z;
        float to = Convert.ToSingle(args["z"]);
        t.toValue = t.fromValue + ((((to - t.fromValue) % 360) + 540) % 360 - 180);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.RotateAdd, args);
        t.local = true;
        t.fromValue = target.transform.localRotation.eulerAngles.z;
        t.toValue = t.fromValue + Convert.ToSingle(args["z"]);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Fade, args);
        t.fromValue = t.CurrentColor().a;
        t.toValue = Convert.ToSingle(args["alpha"]);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Value, args);
        t.fromValue = Convert.ToSingle(args["from"]);
        t.toValue = Convert.ToSingle(args["to"]);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Color, args);
        t.fromColor = t.CurrentColor();
        t.toColor = (Color)args["color"];
    }

    static iTween Launch(GameObject target, Kind kind, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.kind == kind)
                Destroy(running);
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        // Without time or easetype this stub uses 1 second and linear easing, while iTween's own
        // default ease is easeOutExpo.
        t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        t.local = args.ContainsKey("islocal") && (bool)args["islocal"];
        return t;
    }

    Color CurrentColor()
    {
        UIWidget widget = GetComponent<UIWidget>();
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        TextMesh text = GetComponent<TextMesh>();
        return widget != null ? widget.color : sprite != null ? sprite.color : text != null ? text.color : Color.white;
    }

    void SetColor(Color c)
    {
        UIWidget widget = GetComponent<UIWidget>();
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        TextMesh text = GetComponent<TextMesh>();
        if (widget != null) widget.color = c;
        if (sprite != null) sprite.color = c;
        if (text != null) text.color = c;
    }

    static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
            case EaseType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
            default: return t;
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        Apply(p >= 1 ? 1 : Ease(ease, p));
        if (p < 1)
            return;
        Destroy(this);
        if (args.ContainsKey("oncomplete"))
        {
            GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
            target.SendMessage((string)args["oncomplete"]);
        }
    }

    void Apply(float e)
    {
        float value = fromValue + (toValue - fromValue) * e;
        switch (kind)
        {
            case Kind.Move:
                Vector3 v = fromVector + (toVector - fromVector) * e;
                if (local) transform.localPosition = v; else transform.position = v;
                break;
            case Kind.Rotate:
            case Kind.RotateAdd:
                if (local) transform.localRotation = Quaternion.Euler(0, 0, value);
                else transform.rotation = Quaternion.Euler(0, 0, value);
                break;
            case Kind.Fade:
                Color c = CurrentColor();
                c.a = value;
                SetColor(c);
                break;
            case Kind.Value:
                if (args.ContainsKey("onupdate"))
                    gameObject.SendMessage((string)args["onupdate"], value);
                break;
            case Kind.Color:
                SetColor(Color.Lerp(fromColor, toColor, e));
                break;
        }
    }
}
