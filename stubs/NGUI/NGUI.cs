// Stand-in for the NGUI user interface library: widgets, labels, sprites, the UI root, the
// progress bar, scale and colour tweens, buttons and event triggers.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    bool sized;
    int givenWidth, givenHeight;

    /// <summary>Restores the size the widget was first given.</summary>
    public void MakePixelPerfect()
    {
        if (!sized)
        {
            sized = true;
            givenWidth = width;
            givenHeight = height;
        }
        width = givenWidth;
        height = givenHeight;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color gradientTop = Color.white;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 720;
    public int manualHeight = 1280;
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

/// <summary>Runs a tween over its duration in Update, then turns itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
    protected float duration, elapsed;

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.elapsed = 0;
        tween.enabled = true;
        return tween;
    }

    protected abstract void Apply(float t);

    void Update()
    {
        elapsed += Time.deltaTime;
        Apply(duration <= 0 ? 1 : elapsed / duration);
        if (elapsed >= duration)
            enabled = false;
    }
}

/// <summary>Lerps the object's local scale to a target over a duration.</summary>
public class TweenScale : UITweener
{
    Vector3 from, to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        return tween;
    }

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.Lerp(from, to, t);
    }
}

/// <summary>Lerps the widget's colour to a target over a duration.</summary>
public class TweenColor : UITweener
{
    Color from, to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        UIWidget widget = go.GetComponent<UIWidget>();
        tween.from = widget != null ? widget.color : Color.white;
        tween.to = color;
        return tween;
    }

    protected override void Apply(float t)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = Color.Lerp(from, to, t);
    }
}

/// <summary>A method of a MonoBehaviour, called without arguments.</summary>
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
            Engine.Invoke(d.target, d.methodName);
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
