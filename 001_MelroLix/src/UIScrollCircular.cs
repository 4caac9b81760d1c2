/*
 * Lays out the Transforms in list around a circle and turns the ring from drag input, then lets it
 * coast and snap so that one item settles on a chosen angle. All placement comes from one
 * unwrapped angle, currAngle: item i sits at currAngle minus i*intervalAngle, or plus it when
 * clockWise is false. Callers are expected to send Press(true), then Drag calls, then
 * Press(false). Release starts a timer that repeats StartMove with a shrinking velocity until it
 * is small or leaves the allowed range. A snap target is then picked, Update steps toward it, and
 * on arrival onFinished runs and LateUpdate toggles the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollCircular : MonoBehaviour
{

    /// <summary>
    /// Any value but Center moves centerCircle once in Init by half the virtual screen size toward
    /// that side or corner.
    /// </summary>
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

    public ExtendedMode extended = ExtendedMode.Extended;
    public DragDirectionValue dragDirecton = DragDirectionValue.Horizontal;

    public bool clockWise = true;
    /// <summary>
    /// When false, both the drag increment and the coasting direction are negated, so the ring
    /// turns the other way for the same gesture.
    /// </summary>
    public bool isAddRightOrDown = true;
    public bool isNeedRefrush = false;
    public List<ObjParameter> list = new List<ObjParameter>();

    /// <summary>
    /// In the parents' local space, since the result is written to each item's localPosition.
    /// </summary>
    public Vector2 centerCircle;
    public float radius;

    //起始位置
    public float initAngle;
    //最小角度和最大角度
    public float minAngle = 0;
    public float maxAngle;

    //吸附的角度
    public float adsorbentAngle;

    //吸附偏移量
    public float adsorbentOffset = 5;

    /// <summary>
    /// The angle currAngle must reach so that one item lands on adsorbentAngle, or a limit bound
    /// when isLimitAngle applies.
    /// </summary>
    private float trueAdsorbentAngle;
    /// <summary>
    /// Set when coasting ends and cleared when the snap lands or a new press or drag begins;
    /// SlowAction does nothing while it is false.
    /// </summary>
    private bool moveToAdsorbent = false;

    //间隔的角度
    public float intervalAngle;

    public bool isLimitAngle = false;//超出角度 不吸附
    public float minLimitAngle;//最小角度
    public float maxLimitAngle;//最大角度
    private float trueMinLimitAngle;
    private float trueMaxLimitAngle;

	/// <summary>
	/// Scratch result of CircularMovement, read straight after by CalculationCircular.
	/// </summary>
	Vector2 pos = new Vector2();
    float currAngle = 0;
    /// <summary>
    /// Coasting keeps 90% of the previous tick's step, so a 10-degree release step falls to 1 or
    /// less after 22 ticks, about 1.1 seconds at step.
    /// </summary>
    private float mDamp = 0.9f;

    float mMinDelta = 1f;
    /// <summary>
    /// Seconds between coasting ticks, used as the InvokeRepeating period.
    /// </summary>
    private float step = 0.05f;

    [System.Serializable]
    public class ObjParameter
    {
        public Transform tran;
    }

    /// <summary>
    /// Holds the last drag's raw delta; after release GetDamp overwrites it each tick with the
    /// decayed velocity.
    /// </summary>
    Vector2 dragDelta;

    /// <summary>
    /// Cached from list.Count in Init, so items added to list later are neither placed nor snapped.
    /// </summary>
    float objSize;
    float radian;

    void Start()
    {
        Init();
        StartMove();
    }

    /// <summary>
    /// Allowed range for currAngle during coasting; leaving it stops the coast and starts the snap.
    /// </summary>
    float trueMinAngle = 0;
    float trueMaxAngle = 0;
    void Init()
    {
        objSize = list.Count;

        GetMinMaxArea();
       
        GetLimitAngle();

        RefreshAlignment();

        // An initAngle outside the range falls back to the lower bound rather than being clamped
        // to the nearer one.
        if (initAngle < trueMinAngle || initAngle > trueMaxAngle)
            initAngle = trueMinAngle;

        currAngle = initAngle;
        CalculationCircular();
    }

    void GetMinMaxArea()
    {
        switch (extended)
        {
            case ExtendedMode.Contain:
                // Angular spread from the first item to the last; with 5 items 30 degrees apart it
                // is 120.
                float contain = (objSize - 1) * intervalAngle;
                if (clockWise)
                {
                    // Contain keeps every item inside minAngle..maxAngle: with min 0, max 180 and
                    // spread 120, currAngle runs 120..180, so the last item stays in 0..60.
                    if (maxAngle - minAngle > contain)
                    {
                        trueMinAngle = minAngle + contain;
                        trueMaxAngle = maxAngle;
                    }
                    else
                    {
                        // When the arc is too narrow for the spread, the bounds swap roles; min 0,
                        // max 90 and spread 120 give 90..120.
                        trueMinAngle = maxAngle;
                        trueMaxAngle = minAngle + contain;
                    }
                }
                else
                {
                    if (maxAngle - minAngle > contain)
                    {
                        trueMinAngle = minAngle;
                        trueMaxAngle = maxAngle - contain;
                    }
                    else
                    {
                        trueMinAngle = maxAngle - (objSize - 1) * intervalAngle;
                        trueMaxAngle = minAngle;
                    }
                }
                break;
            // Extended lets each item reach every angle in minAngle..maxAngle: min 0, max 90 and
            // spread 120 give currAngle 0..210 clockwise.
            case ExtendedMode.Extended:
                if (clockWise)
                {
                    trueMinAngle = minAngle;
                    trueMaxAngle = maxAngle + (objSize - 1) * intervalAngle;
                }
                else
                {
                    trueMinAngle = minAngle - (objSize - 1) * intervalAngle;
                    trueMaxAngle = maxAngle;
                }
                break;
        }
        // C# % keeps the sign. Both bounds move by the whole turns of the one nearer 0, so the range
        // keeps its width and currAngle, which is never wrapped, compares with both alike.
        float turns = Mathf.Abs(trueMinAngle) < Mathf.Abs(trueMaxAngle) ? trueMinAngle - trueMinAngle % 360 : trueMaxAngle - trueMaxAngle % 360;
        trueMinAngle = trueMinAngle - turns;
        trueMaxAngle = trueMaxAngle - turns;
    }
    /// <summary>
    /// Limits are stored as currAngle values, so the spread is subtracted to make the bound refer
    /// to the first item rather than the last.
    /// </summary>
    void GetLimitAngle()
    {
        if (isLimitAngle)
        {
            if (clockWise)
            {
                trueMinLimitAngle = minLimitAngle;
                trueMaxLimitAngle = maxLimitAngle - (objSize - 1) * intervalAngle;
            }
            else
            {
                // GetAdsorbentPos tests the bounds mirrored, so here min holds the upper one.
                trueMinLimitAngle = maxLimitAngle - (objSize - 1) * intervalAngle;
                trueMaxLimitAngle = minLimitAngle;
            }

        }
    }
    /// <summary>
    /// Adds whole turns until the angle is non-negative, so -450 becomes 270.
    /// </summary>
    float GetAngle(float angle)
    {
        while (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }


    /// <summary>
    /// Each call adds the pivot offset to centerCircle again, so the shift accumulates if it is
    /// called more than once.
    /// </summary>
    public void RefreshAlignment()
    {
        if (pivot == UIWidget.Pivot.Center)
            return;

        Vector2 offset = GetPosOffset();
        centerCircle += offset;
    }
    Vector2 GetPosOffset()
    {

        Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);

        // Assumes a virtual screen 640 units high; a 1920x1080 camera gives a width of about
        // 1137.8, so a Left pivot shifts x by about -568.9.
        float mWidth = camera.pixelWidth * (640f / camera.pixelHeight);
        float mHeight = 640;

        float halfWidth = mWidth * 0.5f;
        float halfHeight = mHeight * 0.5f;
        Vector2 absOffset = new Vector3(halfWidth, halfHeight);

        if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.BottomLeft)
            absOffset.x = -halfWidth;

        else if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom)
            absOffset.x = 0f;

        else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight)
            absOffset.x = halfWidth;


        if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight)
            absOffset.y = halfHeight;

        else if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right)
            absOffset.y = 0f;

        else if (pivot == UIWidget.Pivot.BottomLeft || pivot == UIWidget.Pivot.Bottom || pivot == UIWidget.Pivot.BottomRight)
            absOffset.y = -halfHeight;

        return absOffset;
    }

    /// <summary>
    /// Moves the ring at once by the scaled delta, with no range check or damping.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        dragDelta = delta;
        // A drag stops any snap still running; the press reaches the ring only after a drag.
        moveToAdsorbent = false;
        StartMove(GetDeltaIncrement(delta));
    }
    public void Press(bool press)
    {
        if (!press)
        {
            GetDirection();
            CancelInvoke("StartMove");
            CancelInvoke("CalculationCircular");
            // Starts coasting at once with the direction taken from the last drag delta.
            InvokeRepeating("StartMove", 0f, step);
        }
        else
        {
            // Pressing stops the coast and the snap, so the ring stays where the finger caught it.
            CancelInvoke("StartMove");
            moveToAdsorbent = false;
        }
    }
    public void Scroll(float delta)
    {
    }

    /*获取增量*/
    float GetDeltaIncrement(Vector2 delta)
    {
        float increment = GetIncrement(delta);

        if (isAddRightOrDown)
            increment = increment * 1;
        else
            increment = increment * -1;


        return increment;
    }
    /// <summary>
    /// Horizontal drags are negated, so dragging right by 10 pixels lowers currAngle by 6 degrees;
    /// vertical drags keep their sign.
    /// </summary>
    float GetIncrement(Vector2 delta)
    {
        float increment = 0;
        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                increment = -delta.x;
                break;
            case DragDirectionValue.Vertical:
                increment = delta.y;
                break;
            default: increment = -delta.x;
                break;
        }

        return (increment) * 0.6f;
    }

    /// <summary>
    /// Returns the next coasting step and stores it back into dragDelta so the following call
    /// shrinks it again.
    /// </summary>
    float GetDamp()
    {
        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                // The sign comes only from direction, fixed at release, so the coast keeps the
                // drag's sense: last x 10 gives -9, then -8.1.
                dragDelta.x = Mathf.Abs(dragDelta.x) * -mDamp;
                return dragDelta.x = dragDelta.x * direction;
            case DragDirectionValue.Vertical:
                dragDelta.y = Mathf.Abs(dragDelta.y) * mDamp;
                return dragDelta.y = dragDelta.y * direction;
            default:
                dragDelta.x = Mathf.Abs(dragDelta.x)  * -mDamp;
                return dragDelta.x = dragDelta.x * direction;
        }
    }


    int direction;
    /// <summary>
    /// Taken from the sign of the last drag delta, with zero counting as negative.
    /// </summary>
    void GetDirection()
    {
        switch (dragDirecton)
        {
            case DragDirectionValue.Horizontal:
                direction = dragDelta.x > 0 ? 1 : -1;
                break;
            case DragDirectionValue.Vertical:
                direction = dragDelta.y > 0 ? 1 : -1;
                break;
            default:
                direction = dragDelta.x > 0 ? 1 : -1;
                break;
        }

        if (isAddRightOrDown)
            direction = direction * 1;
        else
            direction = direction * -1;
    }

    /// <summary>
    /// Executed each time a snap finishes, not once per gesture.
    /// </summary>
    private List<EventDelegate> onFinished = new List<EventDelegate>();

    void SlowAction()
    {
        if (!moveToAdsorbent)
            return;

        float offset = GetOffset();
        // The snap ends only when the remaining step is exactly zero; until then each frame moves
        // the ring again.
        if (offset == 0f)
        { 
            isNeedRefrush = true;
            moveToAdsorbent = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        currAngle += offset;
        CalculationCircular();
    }

    /// <summary>
    /// Picks the item whose angle is closest to adsorbentAngle; on a tie the lower index wins, and
    /// an empty list gives 0.
    /// </summary>
    int GetNearestPoint()
    {
        float nearestValue = float.MaxValue;
        float distance = 0;
        int returnIndex = 0;
        for (int i = 0; i < objSize; i++)
        {
            if (clockWise)
                distance = currAngle - i * intervalAngle - adsorbentAngle;
            else
                distance = currAngle + i * intervalAngle - adsorbentAngle;
            if (Mathf.Abs(distance) < Mathf.Abs(nearestValue))
            {
                returnIndex = i;
                nearestValue = distance;
            }
        }
        return returnIndex;
    }

    /// <summary>
    /// Outside the limits the bound itself becomes the target; inside them the target places the
    /// nearest item exactly on adsorbentAngle.
    /// </summary>
    void GetAdsorbentPos()
    {
        if (isLimitAngle)
        {
			if (clockWise)
			{
				if (currAngle < trueMinLimitAngle)
				{
					trueAdsorbentAngle = trueMinLimitAngle;
				}
				else if (currAngle > trueMaxLimitAngle)
				{
					trueAdsorbentAngle = trueMaxLimitAngle;
				}
				else
				{
					// With interval 30, adsorbent 90 and currAngle 155, item 2 sits at 95, so the
					// target is 150.
					trueAdsorbentAngle = GetNearestPoint() * intervalAngle + adsorbentAngle;
				}
			}
			else
			{
				if (currAngle > trueMinLimitAngle)
				{
					trueAdsorbentAngle = trueMinLimitAngle;
				}
				else if (currAngle < trueMaxLimitAngle)
				{
					trueAdsorbentAngle = trueMaxLimitAngle;
				}
				else
				{
					trueAdsorbentAngle = adsorbentAngle - GetNearestPoint() * intervalAngle;
				}
			}

            
        }
        else
        {
            if (clockWise)
                trueAdsorbentAngle = GetNearestPoint() * intervalAngle + adsorbentAngle;
            else
                trueAdsorbentAngle = adsorbentAngle - GetNearestPoint() * intervalAngle;

            
        }
    }
    /// <summary>
    /// Moves at most adsorbentOffset per frame: from 150 toward 138 with an offset of 5 it yields
    /// -5, -5, then -2, then 0.
    /// </summary>
    float GetOffset()
    {
        float offset = 0;
        if (currAngle > trueAdsorbentAngle)
        {
            if (currAngle - adsorbentOffset < trueAdsorbentAngle)
                offset = trueAdsorbentAngle - currAngle;
            else
                offset = -adsorbentOffset;
        }
        else if (currAngle < trueAdsorbentAngle)
        {
            if (currAngle + adsorbentOffset > trueAdsorbentAngle)
                offset = trueAdsorbentAngle - currAngle;
            else
                offset = adsorbentOffset;
        }
        return offset;
    }

    /// <summary>
    /// Run by Start with no drag, so the zero step ends at once and the ring snaps on the first
    /// frames.
    /// </summary>
    void StartMove()
    {
        float offset = GetDamp();
        // Leaving the range ends coasting but does not pull currAngle back; the snap target
        // decides where it settles.
        if ((Mathf.Abs(offset) <= mMinDelta) || (currAngle < trueMinAngle) || (currAngle > trueMaxAngle))
        {
            CancelInvoke("StartMove");
            GetAdsorbentPos();
            moveToAdsorbent = true;
            return;
        }

        currAngle += offset;
        CalculationCircular();
    }
    /// <summary>
    /// Public direct rotation with no range check and no snap afterward.
    /// </summary>
    public void StartMove(float angle)
    {
        currAngle += angle;
        CalculationCircular();
    }

    public float currrentAngle { get { return currAngle; } }
    /// <summary>
    /// Every item is repositioned on each call, so any change to currAngle has to be followed by
    /// this.
    /// </summary>
    void CalculationCircular()
    {
        for (int i = 0; i < objSize; i++)
        {
            if (clockWise)
                CircularMovement(currAngle - i * (intervalAngle));
            else
                CircularMovement(currAngle + i * (intervalAngle));

            list[i].tran.localPosition = pos;
        }
    }

    /// <summary>
    /// With y up, angle 0 is to the right of the center and larger angles turn counterclockwise;
    /// the sign kept by % does not matter to cos and sin.
    /// </summary>
    void CircularMovement(float angle)
    {
        angle = angle % 360;
        radian = angle * Mathf.PI / 180;
        pos.x = Mathf.Cos(radian) * radius + centerCircle.x;
        pos.y = Mathf.Sin(radian) * radius + centerCircle.y;
    }

    /// <summary>
    /// Deactivating and reactivating in one frame makes the object's components run OnDisable and
    /// OnEnable after a snap has placed the items.
    /// </summary>
    void LateUpdate()
    {
        if (isNeedRefrush)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            isNeedRefrush = false;
        }
    }

    void Update()
    {
        SlowAction();
    }

    public List<EventDelegate> OnFinished { get { return onFinished; } }

    /// <summary>
    /// Chooses how minAngle and maxAngle bound the ring; see GetMinMaxArea for the worked ranges.
    /// </summary>
    public enum ExtendedMode
    {
        Contain,

        Extended
    }
    public enum DragDirectionValue
    {
        Horizontal,

        Vertical
    }
}
