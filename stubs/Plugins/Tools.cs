// Replacement for NGUI's static helpers NGUITools, NGUIMath and NGUIText: the members the project calls.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUITools
{
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).gameObject.SetActive(state);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    /// <summary>The first active camera whose culling mask holds the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        foreach (Camera cam in Camera.allCameras)
        {
            if ((cam.cullingMask & (1 << layer)) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    /// <summary>A new child of parent, on its layer, holding a widget drawn above the others under parent.</summary>
    public static T AddWidget<T>(GameObject parent) where T : UIWidget
    {
        int depth = 0;
        foreach (UIWidget w in parent.GetComponentsInChildren<UIWidget>(true))
        {
            depth = Mathf.Max(depth, w.depth + 1);
        }
        GameObject go = new GameObject(typeof(T).Name);
        go.layer = parent.layer;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        T widget = go.AddComponent<T>();
        widget.depth = depth;
        return widget;
    }

    /// <summary>A box collider (added if missing) that covers the object's widgets.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    /// <summary>Plays the clip on an AudioSource of the listener's object.</summary>
    public static AudioSource PlaySound(AudioListener listener, AudioClip clip, float volume, float pitch, bool loop)
    {
        if (listener == null || clip == null)
        {
            return null;
        }
        AudioSource source = listener.GetComponent<AudioSource>();
        if (source == null)
        {
            source = listener.gameObject.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.Play();
        return source;
    }

    /// <summary>Rebuilds the panels' draw calls: the renderer's work, nothing here.</summary>
    public static void UpdatePanel()
    {
    }
}

public static class NGUIMath
{
    /// <summary>Moves from towards to by a share that grows with strength and time.</summary>
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * deltaTime));
    }

    /// <summary>World-space bounds of the active widgets at and under trans.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        return Widgets(trans, null, trans.position);
    }

    /// <summary>Bounds of the active widgets at and under trans, in trans's local space.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return Widgets(trans, trans, Vector3.zero);
    }

    static Bounds Widgets(Transform trans, Transform space, Vector3 empty)
    {
        bool any = false;
        Bounds bounds = new Bounds(empty, Vector3.zero);
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled)
            {
                continue;
            }
            Vector3[] c = w.localCorners;
            foreach (Vector3 corner in new[] { c[0], c[1], new Vector3(c[0].x, c[1].y, 0f), new Vector3(c[1].x, c[0].y, 0f) })
            {
                Vector3 p = w.transform.TransformPoint(corner);
                if (space != null)
                {
                    p = space.InverseTransformPoint(p);
                }
                if (!any)
                {
                    bounds = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    bounds.Encapsulate(p);
                }
            }
        }
        return bounds;
    }
}

public static class NGUIText
{
    static readonly Regex colorTags = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

    /// <summary>The colour of the six hex digits at offset.</summary>
    public static Color ParseColor(string text, int offset)
    {
        int r = System.Convert.ToInt32(text.Substring(offset, 2), 16);
        int g = System.Convert.ToInt32(text.Substring(offset + 2, 2), 16);
        int b = System.Convert.ToInt32(text.Substring(offset + 4, 2), 16);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    /// <summary>The text without its [rrggbb] and [-] colour tags.</summary>
    public static string StripColors(string text)
    {
        return colorTags.Replace(text, string.Empty);
    }
}
