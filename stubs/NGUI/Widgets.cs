// Stand-in for NGUI's widgets and input components: nothing is drawn; the host reads their state
// and sends touches as NGUI's UICamera does (OnPress, OnClick, OnDragOver, OnDragOut).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width, height;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public class UISpriteAnimation : MonoBehaviour
{
    public string namePrefix;
    public int framesPerSecond = 30;
    bool playing;

    public bool isPlaying => playing && enabled;

    public void Play() => playing = true;
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;

    void OnClick() => EventDelegate.Execute(onClick);
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();

    void OnPress(bool pressed) => EventDelegate.Execute(pressed ? onPress : onRelease);
    void OnClick() => EventDelegate.Execute(onClick);
    void OnDragOver() => EventDelegate.Execute(onDragOver);
    void OnDragOut() => EventDelegate.Execute(onDragOut);
}

/// <summary>Fades alpha from 0 to 1 over duration on real time; it plays when its object is
/// activated and on PlayForward, and runs onFinished at the end.</summary>
public class TweenAlpha : MonoBehaviour
{
    public float duration = 1;
    public float value;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool playing;

    void OnEnable() => playing = true;

    public void PlayForward() => playing = true;

    public void ResetToBeginning() => value = 0;

    void Update()
    {
        if (!playing) return;
        value = duration > 0 ? Math.Min(1, value + Time.unscaledDeltaTime / duration) : 1;
        if (value < 1) return;
        playing = false;
        EventDelegate.Execute(onFinished);
    }
}

/// <summary>Floating combat text: the stand-in prints what it would show.</summary>
public class HUDText : MonoBehaviour
{
    public void Add(object obj, Color c, float stayDuration)
    {
        var target = GetComponent<UIFollowTarget>();
        Console.WriteLine("hud text" + (target != null && target.target != null ? " over " + target.target.name : "") + ": " + obj);
    }
}

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
}

public class UICamera : MonoBehaviour
{
    /// <summary>The camera of the first active UI camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            var ui = FindObjectOfType<UICamera>();
            return ui == null ? null : ui.GetComponent<Camera>();
        }
    }

    /// <summary>Sends an input message to an active object's scripts, as NGUI does.</summary>
    public static void Notify(GameObject go, string funcName, object obj) => Engine.SendMessage(go, funcName, obj);
}
