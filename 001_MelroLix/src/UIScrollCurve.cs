/*
 * Lays out a row of UI objects along a cubic Bezier curve built from the first four key points,
 * and lets the player drag or fling them along it before it snaps the nearest object to a resting
 * point. One parameter, currTime, drives everything: Drag moves it directly, Press(false) starts a
 * repeating StartBC that applies a decaying velocity, and Update's SlowAction eases it toward
 * trueAdsorbent once the motion ends. Each change is drawn by CalculationBezierCurve, which
 * places, scales and layers each active object by evaluating the curve one interval behind the
 * object before it. When a snap lands, onFinished and onChange report the object at
 * adsorbentIndex. Start calls Init, which shifts the key points by the screen pivot before the
 * first layout.
 */
using ZEngine;
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIScrollCurve : MonoBehaviour
{ 
    /// <summary>
    /// Called with the snapped object when an easing snap finishes, and only if that object is
    /// active.
    /// </summary>
    public VoidDelegate onChange;
    /// <summary>
    /// Horizontal reads delta.x; Vertical reads negated delta.y, so both directions feed the same
    /// currTime.
    /// </summary>
    public DragDirectionValue dragDirecton = DragDirectionValue.Horizontal;

    [Tooltip("支持点锚点的启用拖放")]
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
    [Tooltip("拓宽方式")]
    public ExtendedMode extended = ExtendedMode.Extended;
    [Tooltip("关键点列表")]
    public List<KeyPoint> list = new List<KeyPoint>(); 
    [Tooltip("对象列表")]
    public List<CurveObj> objList = new List<CurveObj>(); 
    /// <summary>
    /// Curve time where the focused object sits: with all objects active, currTime = i *
    /// intervalTime + adsorbent puts object i exactly here.
    /// </summary>
    [Tooltip("贝塞尔曲线吸附点")]
    public float adsorbent = 0.5f; 
    /// <summary>
    /// Current snap target for currTime, which SlowAction eases toward.
    /// </summary>
    [Tooltip("对象实际吸附点")]
    private float trueAdsorbent;
    /// <summary>
    /// Gap in curve time between consecutive active objects; GetMinMaxArea also uses it to widen
    /// the scroll range.
    /// </summary>
    [Tooltip("贝塞尔曲线对象间隔的时间")]
    public float intervalTime = 0.1f;
    /// <summary>
    /// Seconds between ticks of the repeating invokes, and also the minimum time change per drag
    /// added in GetDeltaIncrement.
    /// </summary>
    [Tooltip("运动的时间每次移动的间隔")]
    private float step = 0.01f;
    [Tooltip("是否根据放大比例缩小")] 
    public bool isAutoScale = true;
    [Tooltip("是否永远显示sprite")] 
    public bool alwaysShowSprite = false;
    /// <summary>
    /// SetDepth gives the focused object objSize * depth and subtracts depth for each index step
    /// away from it.
    /// </summary>
    [Tooltip("贝塞尔曲线对象深度间隔")]
    public int depth;

    /// <summary>
    /// Curve parameter of the first active object; every kind of movement changes only this value.
    /// </summary>
    private float currTime = 0.0f;
    /// <summary>
    /// Outputs of GetBezierCurvePoint, which CalculationBezierCurve reads right after each call for
    /// the object being placed.
    /// </summary>
    private Vector2 pos = Vector2.zero;
    private Vector2 scale = Vector2.one;
    private float spriteAlpha = 0.0f;
    private float blurAlpha = 0.0f;
    private int keyPointCount = 0;
    private int objSize = 0;
    /// <summary>
    /// Last drag delta; on release it is scaled down and becomes the fling velocity that GetDamp
    /// decays on each tick.
    /// </summary>
    private Vector2 dragDelta;

    /// <summary>
    /// While true, Update eases currTime toward trueAdsorbent each frame.
    /// </summary>
    private bool moveToAdsorbent = false;

    /// <summary>
    /// The fling velocity is multiplied by this on each tick, and the fling ends once its size is
    /// at or below mMinDelta.
    /// </summary>
    private float mDamp = 0.9f;
    private float mMinDelta = 0.00001f;

    /// <summary>
    /// Base bounds of the curve parameter; GetMinMaxArea widens them by the spread of the objects
    /// into trueMinTime and trueMaxTime, the limits that are enforced.
    /// </summary>
    private float mMinCurrTime = 0f;
    private float trueMinTime = 0.0f;
    private float trueMaxTime = 0.0f;
    /// <summary>
    /// Sign of the fling, +1 or -1, taken from dragDelta on release.
    /// </summary>
    private int direction = 0;
    /// <summary>
    /// Index into objList of the object nearest the resting point, updated by GetNearestPoint.
    /// </summary>
    private int adsorbentIndex = 0;
    /// <summary>
    /// Largest change in currTime per frame while snapping.
    /// </summary>
    private float adsorbentOffset = 0.05f;
    private float mMaxCurrTime = 1f; 

    private Camera uiCamera = null;
    private Action ReScal;

    //把结束事件分解出来
    [HideInInspector]
    [NonSerialized]
    private List<EventDelegate> onFinished = new List<EventDelegate>();

    void Start()
    {
        Init();
    }

    /// <summary>
    /// 初始化控件所需的内容
    /// </summary>
    void Init()
    { 
        // Counts are cached before GetMinMaxArea because it needs objSize; StartBC(0f) draws the
        // first layout without moving anything.
        keyPointCount = list.Count;
        objSize = objList.Count;
        GetMinMaxArea();
        trueAdsorbent = adsorbent;
        RefreshAnchor();
        StartBC(0f);
    }

    /// <summary>
    /// 每帧执行吸附运动
    /// </summary>
    void Update()
    {
        SlowAction();
    }

    /// <summary>
    /// 获取当前点集合中的最大点和最小点
    /// </summary> 
    private void GetMinMaxArea()
    {
        // Contain raises the lower bound so the last object keeps t >= mMinCurrTime, while
        // Extended raises the upper bound so the last object can reach the end point. Example with
        // 5 objects and intervalTime 0.1: Contain gives 0.4 to 1, and Extended gives 0 to 1.4.
        switch (extended)
        {
            case ExtendedMode.Contain:
                trueMinTime = mMinCurrTime + (objSize - 1) * intervalTime;
                trueMaxTime = mMaxCurrTime;
                break;
            case ExtendedMode.Extended:
                trueMinTime = mMinCurrTime;
                trueMaxTime = mMaxCurrTime + (objSize - 1) * intervalTime;
                break;
        }
    }

    /// <summary>
    /// 刷新锚点
    /// </summary>
    private void RefreshAnchor()
    {
        // Works in a virtual space 640 units high whose width follows the camera's aspect ratio; a
        // 1920x1080 camera gives w ≈ 1137.8 and halfWidth ≈ 568.9.
        uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
        float w = uiCamera.pixelWidth * (640f / uiCamera.pixelHeight);
        float h = 640f;
        float halfWidth = w * 0.5f;
        float halfHeight = h * 0.5f;
        Vector2 pivotOffset = new Vector3(halfWidth, halfHeight);
        // The horizontal and vertical parts are chosen separately, so TopLeft, for example, adds
        // (-halfWidth, +halfHeight) to every key point.
        if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.TopLeft)
            pivotOffset.x = -halfWidth;
        else if (pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Top)
            pivotOffset.x = 0;
        else if (pivot == UIWidget.Pivot.BottomRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.TopRight)
            pivotOffset.x = halfWidth;


        if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
            pivotOffset.y = halfHeight;
        else if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
            pivotOffset.y = 0;
        else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight)
            pivotOffset.y = -halfHeight;

        for (int i = 0; i < keyPointCount; i++)
        {
            // The offset is added to the stored key points, so each call shifts them again; only
            // Init calls this. Rounding keeps orthographic positions on whole units.
            list[i].keyPointPos += pivotOffset;
            if (uiCamera.orthographic)
            {
                list[i].keyPointPos.x = Mathf.Round(list[i].keyPointPos.x);
                list[i].keyPointPos.y = Mathf.Round(list[i].keyPointPos.y);
            }
        }
    }

    /// <summary>
    /// 拖动
    /// </summary>
    public void Drag(Vector2 delta)
    {
        // The row moves right away, and the stored delta becomes the fling velocity if the touch
        // ends next.
        this.dragDelta = delta;
        StartBC(GetDeltaIncrement(delta));
    }

    /// <summary>
    /// 触摸屏幕
    /// </summary>
    public void Press(bool pressed)
    { 
        if (pressed == false)
        {
            // Example: a final horizontal delta of 20 becomes 0.036, the first tick moves 0.0324,
            // and about 77 decaying ticks cover roughly 0.324 in curve time before the velocity
            // drops below mMinDelta.
            dragDelta *= 0.0018f;
            GetDirection();
            CancelInvoke("CalculationBezierCurve");
            InvokeRepeating("StartBC", 0, step);
        }
        else 
        {
            // Touching again stops any inertia or snap still running.
            CancelInvoke("StartBC");
            moveToAdsorbent = false;
        }
    }

    /// <summary>
    /// 滚动鼠标滚轮
    /// </summary>
    public void Scroll(float delta) 
    {
    }

    /// <summary>
    /// 获取当前的吸附点对象
    /// </summary>
    public GameObject GetAdsorbentObj()
    {
        return objList[adsorbentIndex].obj;
    }

    /// <summary>
    /// 设置当前的吸附点对象
    /// </summary>
    /// <param name="obj">对象</param>
    public void OnSetAdsorbentObj(GameObject obj) 
    {
        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i].obj == obj)
            {
                OnSetAdsorbentObj(i); 
                return;
            }
        }
    }

    /// <summary>
    /// 设置当前的吸附点对象
    /// </summary>
    /// <param name="index">索引</param>
    public void OnSetAdsorbentObj(int index) 
    {
        // Stopping both timed loops leaves movement to SlowAction; with intervalTime 0.1 and
        // adsorbent 0.5, index 2 targets currTime 0.7.
        CancelInvoke("CalculationBezierCurve");
        CancelInvoke("StartBC");
        trueAdsorbent = index * intervalTime + adsorbent;
        moveToAdsorbent = true;
    }

    /// <summary>
    /// 获取运动的增量
    /// </summary>
    private float GetDeltaIncrement(Vector2 delta)
    {
        // Each nonzero drag moves at least step in its own direction. Example: delta.x of 10 gives
        // an increment of 6 and a time change of 0.006 + 0.01 = 0.016.
        float deltaIncrement = GetIncrement(delta);
        if (deltaIncrement > 0)
            return deltaIncrement * 0.001f + step;
        else if (deltaIncrement < 0)
            return deltaIncrement * 0.001f - step;
        return 0;
    }

    /// <summary>
    /// 获取增量值
    /// </summary>
    private float GetIncrement(Vector2 delta)
    {
        float increment = 0;

        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                increment = delta.x;
                break;
            case DragDirectionValue.Vertical:
                increment = -delta.y;
                break;
            default:
                increment = delta.x;
                break;
        }
        return increment * 0.6f;
    }

    /// <summary>
    /// 阻尼速度系数
    /// </summary>
    private float GetDamp()
    {
        // Decays the speed by mDamp and puts back the fling's sign, writing into dragDelta so the
        // next tick continues from the decayed value; the vertical branch negates to match
        // GetIncrement.
        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                dragDelta.x = Mathf.Abs(dragDelta.x) * mDamp;
                return dragDelta.x = dragDelta.x * direction;
            case DragDirectionValue.Vertical:
                dragDelta.y = Mathf.Abs(dragDelta.y) * -mDamp;
                return dragDelta.y = dragDelta.y * direction;
            default:
                dragDelta.x = Mathf.Abs(dragDelta.x) * mDamp;
                return dragDelta.x = dragDelta.x * direction;
        }
    }

    /// <summary>
    /// 获取方向
    /// </summary> 
    private void GetDirection()
    {
        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                // A zero delta counts as -1, but GetDamp then returns 0 and the fling ends at
                // once.
                direction = dragDelta.x > 0 ? 1 : -1;
                break;
            case DragDirectionValue.Vertical:
                direction = dragDelta.y > 0 ? 1 : -1;
                break;
            default:
                direction = dragDelta.x > 0 ? 1 : -1;
                break;
        }
    }

    /// <summary>
    /// 获取最靠近当前吸附点的点
    /// </summary> 
    private int GetNearestPoint()
    {
        // Ties go to the lower index because the comparison is strict. Example: currTime 0.72,
        // intervalTime 0.1 and adsorbent 0.5 give distance 0.02 for i=2 and -0.08 for i=3, so
        // index 2 wins. With no objects the result is 0.
        float nearestDistance = float.MaxValue;
        float distance = 0;
        int nearestIndex = 0;

        for (int i = 0; i < objSize; i++)
        {
            distance = currTime - i * intervalTime - adsorbent;
            if (Mathf.Abs(distance) < Mathf.Abs(nearestDistance))
            {
                nearestIndex = i;
                nearestDistance = distance;
            }
        }
        adsorbentIndex = nearestIndex;
        return nearestIndex;
    }

    /// <summary>
    /// 根据最靠近的点设置实际吸附点
    /// </summary> 
    private void GetAdsorbentPos() 
    {
        trueAdsorbent = GetNearestPoint() * intervalTime + adsorbent;
    }

    /// <summary>
    /// 向吸附点缓动，到达后触发执行完毕事件
    /// </summary> 
    private void SlowAction()
    {
        // Example: going from 0.62 toward 0.7, frames add 0.05 and then 0.03, and the third frame
        // finds offset 0 and fires onFinished and onChange.
        if (moveToAdsorbent == false) return;

        float offset = GetOffset();
        if (offset == 0)
        {
            moveToAdsorbent = false;
            EventDelegate.Execute(onFinished);
            if (onChange != null && objList[adsorbentIndex].obj.activeSelf)
                onChange(objList[adsorbentIndex].obj); 
            return;
        }

        currTime += offset;
        CalculationBezierCurve();
    }

    /// <summary>
    /// 设置显示深度
    /// </summary> 
    private void SetDepth()
    {
        // Only the nearest object shows its sharp sprite and the rest show a grey blur sprite,
        // unless alwaysShowSprite keeps every main sprite visible and skips all depth changes.
        int nearestIndex = GetNearestPoint();

        int depthIndex = depth;
        bool isShow = false;
        for (int i = 0; i < objSize; i++)
        {
            // Inactive objects keep their previous depth and alpha.
            if (!objList[i].obj.activeSelf) continue;

            if (alwaysShowSprite) 
            {
                isShow = true;
            } else {
                if (i != nearestIndex)
                {
                    isShow = false;
                }
                else
                {
                    isShow = true;
                }

                // Example: with 5 objects, depth 10 and nearest index 2, index 2 gets 50, indices
                // 1 and 3 get 40, and indices 0 and 4 get 30.
                depthIndex = objSize * depth - Mathf.Abs(i - nearestIndex) * depth;

                int spriteDepth = objList[i].sprite.depth;
                UIWidget[] widget = objList[i].obj.GetComponentsInChildren<UIWidget>();
                for (int j = 0; j < widget.Length; j++)
                {
                    // Each child widget keeps its depth offset from the main sprite, which lands
                    // on depthIndex; this reads sprite.depth, so sprite must be assigned here.
                    widget[j].depth = depthIndex + widget[j].depth - spriteDepth;
                }
                widget = objList[i].obj.GetComponentsInChildren<UIWidget>();
                for (int j = 0; j < widget.Length; j++)
                {
                    // Children other than the two sprites are fully shown on the focused object
                    // and hidden on all others.
                    if (widget[j] != objList[i].sprite && widget[j] != objList[i].blurSprite)
                    {
                        widget[j].alpha = isShow ? 1 : 0;
                    }
                }
            }
            
            if (!isShow)
            {

                if (objList[i].sprite != null)
                {
                    objList[i].sprite.alpha = 0;
                }
                if (objList[i].blurSprite != null)
                {
                    objList[i].blurSprite.color = Color.gray;
                    objList[i].blurSprite.alpha = 1f;
                }
            }
            else 
            {
                if (objList[i].sprite != null)
                {
                    objList[i].sprite.color = Color.white;
                    objList[i].sprite.alpha = 1f;
                }
                if (objList[i].blurSprite != null)
                {
                    objList[i].blurSprite.alpha = 0;
                } 
            }
        }
    }

    /// <summary>
    /// 获取偏移量
    /// </summary> 
    private float GetOffset()
    {
        // Moves at most adsorbentOffset toward the target and returns the exact remainder once
        // within reach, so the target is hit without overshoot; returns 0 when currTime already
        // equals the target.
        float offset = 0;

        if (currTime > trueAdsorbent)
        {
            if (currTime - adsorbentOffset < trueAdsorbent)
            {
                offset = trueAdsorbent - currTime;
            }
            else
            {
                offset = -adsorbentOffset;
            }
        }
        else if (currTime < trueAdsorbent)
        {
            if (currTime + adsorbentOffset > trueAdsorbent)
            {
                offset = trueAdsorbent - currTime;
            }
            else
            {
                offset = adsorbentOffset;
            }
        }
        return offset;
    }

    public void StartBC()
    {
        float delta = GetDamp();
        // The fling ends when the velocity has decayed or currTime has left the scroll range;
        // either way the nearest object becomes the snap target and Update takes over.
        if (Mathf.Abs(delta) <= mMinDelta || currTime < trueMinTime || currTime > trueMaxTime)
        {
            CancelInvoke("StartBC");
            GetAdsorbentPos();
            moveToAdsorbent = true;
        }
        else
        {
            currTime += delta;
            CalculationBezierCurve();
        }
    }

    public void StartBC(bool direction)
    {
        // true starts at the curve start (time 0) and false at the end (time 1).
        StartBC(direction, direction ? 0 : 1);
    }

    public void StartBC(float time)
    {
        // Moves by a fixed amount and lays out once; Init passes 0 to draw the first layout.
        currTime += time;
        CalculationBezierCurve();
    }

    /// <summary>
    /// 开始对贝塞尔曲线的吸附运算
    /// </summary>
    /// <param name="direction">是否向此点运算</param>
    public void StartBC(bool direction, float currTime)
    {
        keyPointCount = list.Count;
        if (keyPointCount < 2)
        {
            Debug.LogError("关键点个数不足，现有关键点个数为：" + keyPointCount);
            return;
        }
        // Sets currTime directly and then re-lays the objects every step seconds until currTime
        // leaves the range or Press or OnSetAdsorbentObj cancels the loop.
        this.currTime = currTime;

        InvokeRepeating("CalculationBezierCurve", 0, step);
    }

    /// <summary>
    /// 计算贝塞尔曲线
    /// </summary> 
    private void CalculationBezierCurve()
    {
        // Out-of-range times stop the repeating layout and leave the objects where they were.
        if (currTime < trueMinTime || currTime > trueMaxTime)
        {
            CancelInvoke("CalculationBezierCurve");
            return;
        }

        int activeCount = 0;
        //计算三阶贝塞尔曲线的时间轨迹点并赋值到对象位置上
        //调整先后顺序设定缩放
        for (int i = 0; i < objSize; i++)
        {
            if (!objList[i].obj.activeSelf)
            {
                continue;
            }
            activeCount++;
            // Active items take consecutive slots one interval apart. The first active item sits
            // at currTime, and inactive items take no slot.
            GetBezierCurvePoint(list, currTime - (activeCount - 1) * intervalTime, i);

            // Keeps each object's z, so only x, y and scale follow the curve.
            objList[i].obj.transform.localPosition = new Vector3(pos.x, pos.y, objList[i].obj.transform.localPosition.z);
            objList[i].obj.transform.localScale = scale;
            // SetDepth runs after this loop and sets the final sprite and blur alpha.
            if (objList[i].sprite != null)
            {
                objList[i].sprite.alpha = spriteAlpha;
            }
            if (objList[i].blurSprite != null)
            {
                objList[i].blurSprite.alpha = blurAlpha;
            }
        }
        SetDepth();
    }
    
    /// <summary>
    /// 通过线求得贝塞尔曲线轨迹点
    /// </summary>
    /// <param name="cp">点集合</param>
    /// <param name="t">时间长度:从LIST[0]到LIST[3]的时间值(0到1的范围),超出范围则会发生变化</param>
    /// <param name="index">当前对象索引</param>
    private Vector2 GetBezierCurvePoint(List<KeyPoint> cp, float t, int index)
    {
        pos = Vector2.zero;
        scale = Vector2.zero;
        spriteAlpha = 0.0f;
        blurAlpha = 0.0f;

        // Power form of the cubic: c = 3(P1−P0), b = 3(P2−P1) − c, a = P3 − P0 − c − b, then B(t)
        // = a t³ + b t² + c t + P0. Only entries 0 to 3 are read. Example: x values 0, 1, 2, 3
        // give c=3, b=0, a=0, so x = 3t.
        float ax, bx, cx;
        cx = 3.0f * (cp[1].keyPointPos.x - cp[0].keyPointPos.x);
        bx = 3.0f * (cp[2].keyPointPos.x - cp[1].keyPointPos.x) - cx;
        ax = cp[3].keyPointPos.x - cp[0].keyPointPos.x - cx - bx;

        float ay, by, cy;
        cy = 3.0f * (cp[1].keyPointPos.y - cp[0].keyPointPos.y);
        by = 3.0f * (cp[2].keyPointPos.y - cp[1].keyPointPos.y) - cy;
        ay = cp[3].keyPointPos.y - cp[0].keyPointPos.y - cy - by;

        float ox, ux, vx;
        // Scale follows its own cubic through the key point scales, built the same way.
        vx = 3.0f * (cp[1].keyPointScale.x - cp[0].keyPointScale.x);
        ux = 3.0f * (cp[2].keyPointScale.x - cp[1].keyPointScale.x) - vx;
        ox = cp[3].keyPointScale.x - cp[0].keyPointScale.x - vx - ux;

        float oy, uy, vy;
        vy = 3.0f * (cp[1].keyPointScale.y - cp[0].keyPointScale.y);
        uy = 3.0f * (cp[2].keyPointScale.y - cp[1].keyPointScale.y) - vy;
        oy = cp[3].keyPointScale.y - cp[0].keyPointScale.y - vy - uy;

        // t is not clamped to 0..1, so objects past either end follow the cubic's extension.
        float tSquared = t * t;
        float tCubed = tSquared * t;
        pos.x = ax * tCubed + bx * tSquared + cx * t + cp[0].keyPointPos.x;
        pos.y = ay * tCubed + by * tSquared + cy * t + cp[0].keyPointPos.y;
        scale.x = ox * tCubed + ux * tSquared + vx * t + cp[0].keyPointScale.x;
        scale.y = oy * tCubed + uy * tSquared + vy * t + cp[0].keyPointScale.y;

        // With isAutoScale, objects whose index is below the focused one shrink to nothing;
        // negative scales from extrapolation are clamped to 0.
        if (adsorbentIndex > index && isAutoScale)
        {
            scale.Set(0, 0);
        }
        scale.x = scale.x < 0 ? 0 : scale.x;
        scale.y = scale.y < 0 ? 0 : scale.y;
        return pos;
    }

    //计算曲线的点位置
    private Vector2 PointOnCubicBezier(Vector2[] cp, float t)
    {
        // The same power-form cubic for a plain array of four points, returning the point instead
        // of writing fields.
        float ax, bx, cx;
        cx = 3.0f * (cp[1].x - cp[0].x);
        bx = 3.0f * (cp[2].x - cp[1].x) - cx;
        ax = cp[3].x - cp[0].x - cx - bx;

        float ay, by, cy;
        cy = 3.0f * (cp[1].y - cp[0].y);
        by = 3.0f * (cp[2].y - cp[1].y) - cy;
        ay = cp[3].y - cp[0].y - cy - by;

        float tSquared = t * t;
        float tCubed = tSquared * t;

        Vector2 result;
        result.x = ax * tCubed + bx * tSquared + cx * t + cp[0].x;
        result.y = ay * tCubed + by * tSquared + cy * t + cp[0].y;
        return result;
    }

    /// <summary>
    /// 计算曲线轨迹点，曲线点数越多，说明越平滑
    /// </summary>
    private void ComputeBezier(Vector2[] cp, int numberOfPoints, Vector2[] curve)
    {
        // Samples evenly from t = 0 to 1 inclusive, e.g. 5 points give t = 0, 0.25, 0.5, 0.75 and
        // 1; needs numberOfPoints >= 2 and a curve array at least that long.
        float dt = 1.0f / (numberOfPoints - 1);
        for (int i = 0; i < numberOfPoints; i++)
        {
            curve[i] = PointOnCubicBezier(cp, i * dt);
        }
    }

    /// <summary>
    ///  贝塞尔曲线公式  
    /// </summary> 
    private float BezierCurve(int n, int k, float time)
    {
        // Bernstein basis term; n=3, k=1 and t=0.5 give 3 × 0.5 × 0.25 = 0.375.
        return C(n, k) * Mathf.Pow(time, k) * Mathf.Pow(1 - time, n - k);
    }

    /// <summary>
    /// C(n, k) = n！/（k！*(n-k)！）
    /// </summary> 
    private float C(int n, int k)
    {
        // Example: C(4, 2) = 24 / (2 × 2) = 6. The factorials are ints, so n must be at most 12 to
        // stay in range.
        int numerator = jieCheng(n);
        int denominator = jieCheng(k) * jieCheng(n - k);
        return (float)numerator / denominator;
    }

    /// <summary>
    ///  阶乘
    /// </summary> 
    private int jieCheng(int n)
    {
        // n must not be negative, or the recursion never reaches this base case.
        if (n == 0 || n == 1)
        {
            return 1;
        }
        return n * jieCheng(n - 1);
    }

    /// <summary>
    /// Callers add handlers here, and SlowAction runs them all when a snap completes, before
    /// onChange.
    /// </summary>
    public List<EventDelegate> OnFinished
    {
        get
        {
            return onFinished;
        }
    }

    /// <summary>
    /// Position is pivot-relative until RefreshAnchor shifts it; scale is interpolated along the
    /// curve just like position.
    /// </summary>
    [Serializable]
    public class KeyPoint
    {
        public bool blur = false;
        public Vector2 keyPointPos = Vector2.zero;
        public Vector2 keyPointScale = Vector2.one;
        public float spriteAlpha = 1f;
        public float blurAlpha = 1f;
    }

    /// <summary>
    /// The main sprite shows on the focused object and the blur sprite on the others; SetDepth
    /// needs sprite set unless alwaysShowSprite is on.
    /// </summary>
    [Serializable]
    public class CurveObj
    {
        public GameObject obj;
        public UISprite sprite;
        public UISprite blurSprite;
    }

    /// <summary>
    /// Signature for onChange, which receives the object that finished snapping.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// 拖动方向
    /// </summary>
    public enum DragDirectionValue
    {
        /// <summary>
        /// 水平拖动
        /// </summary>
        Horizontal,
        /// <summary>
        /// 垂直拖动
        /// </summary>
        Vertical
    }

    /// <summary>
    /// 拓展模式
    /// </summary>
    public enum ExtendedMode
    {
        /// <summary>
        /// 扩展模式:包含关键点的时间扩大,保存开始和结束点的位置不变,中间位置可能会有改变(开始和结束点的对象不出现重叠)
        /// </summary>
        Contain,
        /// <summary>
        /// 扩展模式:时间间隔扩大，将重设关键点,开始和结束点的位置也发生变化(整条曲线都出现重叠)
        /// </summary>
        Extended,
    }
}
