// Replacement for NGUI's event and interaction parts: EventDelegate, UIEventListener,
// UIButtonMessage, UIToggle, UISlider, UITable, the tweens, UICamera, UIAnchor and UIDraggableCamera.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate ev = new EventDelegate(callback);
        list.Add(ev);
        return ev;
    }

    /// <summary>Runs every delegate of the list, over a copy, so a delegate may change the list.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate ev in list.ToArray())
        {
            ev.Execute();
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    void OnClick() { Send(Trigger.OnClick); }
    void OnDoubleClick() { Send(Trigger.OnDoubleClick); }
    void OnPress(bool isPressed) { Send(isPressed ? Trigger.OnPress : Trigger.OnRelease); }
    void OnHover(bool isOver) { Send(isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut); }

    /// <summary>On the message of its trigger, sends functionName with this object to the target (or to this object).</summary>
    void Send(Trigger happened)
    {
        if (trigger == happened && enabled && !string.IsNullOrEmpty(functionName))
        {
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    /// <summary>Setting a new value fires onChange with current set to this toggle.</summary>
    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value)
            {
                return;
            }
            mIsActive = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UISlider : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue;

    /// <summary>From 0 to 1; a change fires onChange with current set to this slider.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public int columns;
    public Vector2 padding;
    public bool repositionNow;
    public OnReposition onReposition;

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            Reposition();
            repositionNow = false;
        }
    }

    /// <summary>
    /// Lays the active children out by name, left to right and top down, each by its widget bounds
    /// and padding; columns per row (0: one row). Then calls onReposition.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        float x = 0f, y = 0f, rowHeight = 0f;
        int column = 0;
        foreach (Transform child in children)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(child);
            Vector3 scale = child.localScale;
            Vector3 min = Vector3.Scale(b.min, scale), max = Vector3.Scale(b.max, scale);
            child.localPosition = new Vector3(x + padding.x - min.x, -(y + padding.y) - max.y, child.localPosition.z);
            x += max.x - min.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, max.y - min.y + padding.y * 2f);
            if (columns > 0 && ++column >= columns)
            {
                column = 0;
                x = 0f;
                y += rowHeight;
                rowHeight = 0f;
            }
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}

public class UITweener : MonoBehaviour
{
    public delegate void OnEnableHandler(bool enable);

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    /// <summary>Called with true when the tween is enabled and false when it is disabled.</summary>
    public OnEnableHandler onEnable;
    protected float factor;

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    protected virtual void OnEnable()
    {
        if (onEnable != null)
        {
            onEnable(true);
        }
    }

    protected virtual void OnDisable()
    {
        if (onEnable != null)
        {
            onEnable(false);
        }
    }

    void Update()
    {
        factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected virtual void Sample(float t)
    {
    }
}

public class TweenRotation : UITweener
{
    public Quaternion from = Quaternion.identity;
    public Quaternion to = Quaternion.identity;

    protected override void Sample(float t)
    {
        transform.localRotation = Quaternion.Slerp(from, to, t);
    }

    /// <summary>Turns the object from where it is to rotation over duration; 0 turns it at once.</summary>
    public static TweenRotation Begin(GameObject go, float duration, Quaternion rotation)
    {
        TweenRotation tween = go.GetComponent<TweenRotation>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenRotation>();
        }
        tween.from = go.transform.localRotation;
        tween.to = rotation;
        tween.duration = duration;
        tween.factor = 0f;
        if (duration <= 0f)
        {
            tween.Sample(1f);
            tween.enabled = false;
        }
        else
        {
            tween.enabled = true;
        }
        return tween;
    }
}

public class UICamera : MonoBehaviour
{
    public enum ControlScheme { Mouse, Touch, Controller }

    public delegate void OnScreenResize();

    public static ControlScheme currentScheme = ControlScheme.Mouse;
    /// <summary>Called when a UICamera sees the screen change size.</summary>
    public static OnScreenResize onScreenResize;

    int lastWidth, lastHeight;

    void Start()
    {
        lastWidth = Screen.width;
        lastHeight = Screen.height;
    }

    void Update()
    {
        if (Screen.width != lastWidth || Screen.height != lastHeight)
        {
            lastWidth = Screen.width;
            lastHeight = Screen.height;
            if (onScreenResize != null)
            {
                onScreenResize();
            }
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIDraggableCamera : MonoBehaviour
{
    public Vector2 scale = Vector2.one;
    public float scrollWheelFactor;
    bool pressed;

    public void Press(bool isPressed)
    {
        pressed = isPressed;
    }

    /// <summary>While pressed, moves the camera against the drag, by scale.</summary>
    public void Drag(Vector2 delta)
    {
        if (pressed)
        {
            transform.localPosition += (Vector3)new Vector2(-delta.x * scale.x, -delta.y * scale.y);
        }
    }

    /// <summary>Moves the camera by the wheel times scrollWheelFactor.</summary>
    public void Scroll(float delta)
    {
        transform.localPosition += new Vector3(0f, delta * scrollWheelFactor * scale.y, 0f);
    }
}

public class UIScrollView : MonoBehaviour
{
}

public class UIButtonScale : MonoBehaviour
{
}
