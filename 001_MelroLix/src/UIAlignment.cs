using UnityEngine;

/// <summary>
/// This script, when attached to an object with widgets, will position the object so that its widget bounds are aligned to the chosen side, corner or center of the camera's screen area.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Alignment")]
public class UIAlignment : MonoBehaviour
{
    public enum Style
    {
        None,
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        BottomMidleCenter,
        TopMidleCenter,
        Center,
        MtCenterY
    }

    public bool runOnlyOnce = true;
    public Camera uiCamera;
    public Vector3 pixelOffset = Vector3.zero;
    public Style style;
    public bool drawWireCube;

    Transform mTran;
    bool mStarted;
    Rect mRect;
    Vector3 cameraCenter = Vector3.zero;
    Vector3 center;
    Vector3 pos;
    Vector3 offset = Vector3.zero;
    float posZ;
    Bounds bounds;

    void Awake()
    {
        mTran = transform;
        UICamera.onScreenResize += OnScreenResize;
    }

    void Start ()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        Run();
        mStarted = true;
    }

    public void Run()
    {
        if (uiCamera != null)
        {
            posZ = mTran.position.z;
            SetCameraCenter();
            Update();
        }
    }

    void OnScreenResize()
    {
        // mStarted keeps resize events from aligning before Start has looked up the camera.
        if (mStarted && runOnlyOnce && uiCamera != null)
        {
            posZ = mTran.position.z;
            SetCameraCenter();
            Update();
        }
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= OnScreenResize;
    }

    void SetCameraCenter()
    {
        mRect = uiCamera.pixelRect;
        cameraCenter.Set((mRect.xMin + mRect.xMax) * 0.5f, (mRect.yMin + mRect.yMax) * 0.5f, 0f);
    }

    void Update()
    {
        if (style == Style.None || uiCamera == null) return;
        SetCameraCenter();
        // This also refreshes the bounds field that GetOffset reads, so it must run before
        // GetOffset.
        center = GetControlCenter(mTran);
        center = uiCamera.WorldToScreenPoint(center);
        pos = uiCamera.WorldToScreenPoint(mTran.position);
        offset = GetOffset();
        // Subtracting the offset moves the object so the chosen bounds edge lands on the target.
        // For Right with a pixel rect from 0 to 800 and max.x at 780, offset.x is -20, so the
        // object shifts right by 20. A positive pixelOffset is subtracted too, moving it left or
        // down.
        pos -= offset;
        pos = uiCamera.ScreenToWorldPoint(pos);
        // The z captured in Run is restored, so screen-space alignment never changes depth.
        pos.z = posZ;
        //Mt specialized
        if (style == Style.MtCenterY)
        {
            pos.x *= (pixelOffset.x + 1);
            pos.y *= (pixelOffset.y + 1);
        }
        // The transform is written only when the position has actually changed.
        if (mTran.position != pos) mTran.position = pos;
        // In play mode a run-once alignment stops after the first pass. In edit mode it keeps
        // following the widgets.
        if (runOnlyOnce && Application.isPlaying) enabled = false;
    }

    Vector3 GetOffset()
    {
        //The anchors at the corners,the center of the edges are adjusted according to its control center.
        //such as style==TopLeft,offset x is still depend on bounds min's screen point,offset y is depend on bounds max's screen point even though it can be adjusted by center.
        //and all the offsets are still effected by the pixelOffset.
        Vector3 min = uiCamera.WorldToScreenPoint(bounds.min);
        Vector3 max = uiCamera.WorldToScreenPoint(bounds.max);
        if (style != Style.MtCenterY)
        {
            //solved offset x
            if (style == Style.TopLeft || style == Style.Left || style == Style.BottomLeft)
            {
                offset.x = min.x;
            }
            else if (style == Style.Top || style == Style.Center || style == Style.Bottom)
            {
                offset.x = center.x - cameraCenter.x;
            }
            else if (style == Style.TopRight || style == Style.Right || style == Style.BottomRight)
            {
                offset.x = max.x - cameraCenter.x * 2f;
            }
            else if (style == Style.BottomMidleCenter)
            {
                offset.x = center.x - cameraCenter.x;
            }
            else if (style == Style.TopMidleCenter)
            {
                offset.x = center.x - cameraCenter.x;
            }
            //solved offset y
            if (style == Style.TopLeft || style == Style.Top || style == Style.TopRight)
            {
                offset.y = max.y - cameraCenter.y * 2f;
            }
            else if (style == Style.Left || style == Style.Center || style == Style.Right)
            {
                offset.y = center.y - cameraCenter.y;
            }
            else if (style == Style.BottomLeft || style == Style.Bottom || style == Style.BottomRight)
            {
                offset.y = min.y;
            }
            else if (style == Style.BottomMidleCenter)
            {
                // The target height is 0.7 of the centre y, so on a 600-pixel-high rect the bounds
                // centre is placed at y 210.
                offset.y = center.y - cameraCenter.y * 0.7f;
            }
            else if (style == Style.TopMidleCenter)
            {
                // 1.4 of the centre y puts the bounds centre at y 420 on a 600-pixel-high rect.
                offset.y = center.y - cameraCenter.y * 1.4f;
            }
            return offset + pixelOffset;
        }
        else
        {
            offset.x = center.x - cameraCenter.x;
            offset.y = min.y;
            return offset + pixelOffset;
        }
    }

    Vector3 GetControlCenter(Transform trans)
    {
        bounds = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
        return bounds.center;
    }
}
