/*
 * Resizes and repositions this object to follow the target transform mTrans. AdaptiveSize measures
 * the target with GetControlSize, scales each axis that style enables by relativeSize and adds
 * extraSize. It writes the result to this object's UIWidget width and height or, if there is no
 * widget, to its local scale. Unless both axes are fixed, it then moves this object to the centre
 * of the target's world-space widget bounds and adds offSet on axes that style enables and that
 * are not fixed.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("NGUI/UI/Wrap")]
public class UIWrap : MonoBehaviour
{
    public Transform mTrans;
    public Vector2 relativeSize = Vector2.one;
    public Vector2 extraSize = Vector2.zero;
    public Vector2 offSet = Vector2.zero;
    /// <summary>
    /// With None, AdaptiveSize does nothing at all, and it also does nothing when mTrans is null.
    /// </summary>
    public Style style; // 默认为无规则
    public bool fixedPosX;
    public bool fixedPosY;
    public bool drawWireCube;

    /// <summary>
    /// Rebuilt on each AdaptiveSize call and applied after centring, so offsets never accumulate.
    /// </summary>
    private Vector3 offsetPos;

    private UIWidget widget; // 当前的控件依附的 UIWidget 组件

    public enum Style
    {
        None,       // 无规则
        Horizontal, // 水平方向
        Vertical,   // 竖直方向
        Both,       // 水平和竖直
    }

    public void AdaptiveSize()
    {
        widget = transform.GetComponent<UIWidget>();

        if (mTrans != null && style != Style.None)
        {
            Vector3 controlSize = GetControlSize(mTrans.gameObject);
            controlSize.x = Mathf.RoundToInt(controlSize.x);
            controlSize.y = Mathf.RoundToInt(controlSize.y);

            // Axes that style does not select stay at 1; this only matters for the localScale
            // path. Example: relativeSize.x 1, control width 120 and extraSize.x 20 give 140.
            Vector3 newSize = Vector3.one;

            if (style == Style.Both || style == Style.Horizontal)
            {
                newSize.x = relativeSize.x * controlSize.x + extraSize.x;
            }

            if (style == Style.Both || style == Style.Vertical)
            {
                newSize.y = relativeSize.y * controlSize.y + extraSize.y;
            }

            if (widget != null)
            {
                if (style == Style.Both || style == Style.Horizontal)
                {
                    // The cast truncates, so 100.7 becomes 100.
                    widget.width = (int)newSize.x;
                }
                if (style == Style.Both || style == Style.Vertical)
                {
                    widget.height = (int)newSize.y;
                }
            }
            else if (transform.localScale != newSize)
            {
                // The pixel size becomes a scale factor here, and z is always set to 1.
                transform.localScale = newSize;
            }


            if (!fixedPosX || !fixedPosY)
            {
                Vector3 center = GetControlCenter(mTrans);
                Vector3 newPos = transform.position;
                if (!fixedPosX)
                {
                    newPos.x = center.x;
                }
                if (!fixedPosY)
                {
                    newPos.y = center.y;
                }
            	// Keeps this object's own depth so that only x and y follow the target centre.
            	newPos.z = transform.position.z;
                transform.position = newPos;


                offsetPos = Vector3.zero;

                if (style == Style.Both || style == Style.Horizontal)
                {
                    if (!fixedPosX)
                    {
                        offsetPos.x = offSet.x;
                    }
                }
                if (style == Style.Both || style == Style.Vertical)
                {
                    if (!fixedPosY)
                    {
                        offsetPos.y = offSet.y;
                    }
                }

                // Added in local space after the world-space move, so the offset is in parent
                // units.
                transform.localPosition += offsetPos;

            }
        }
    }

    private Vector3 GetControlSize(GameObject control)
    {
        if (control == null)
        {
            return Vector3.zero;
        }


        // Checks run as label, then sprite, then widget bounds, and the first match wins.
        bool needExtents = true;
        Vector3 calSize = Vector3.zero;

        if (needExtents)
        {
            UILabel label = control.GetComponent<UILabel>();
            if (label != null)
            {
                needExtents = false;
                calSize = new Vector3(label.width, label.height);
            }
        }

        if (needExtents)
        {
            UISprite sprite = control.GetComponent<UISprite>();
            if (sprite != null)
            {
                needExtents = false;
                calSize = new Vector3(sprite.width, sprite.height);
            }
        }

        if (needExtents)
        {
            calSize = NGUIMath.CalculateRelativeWidgetBounds(control.transform).size ;
        }

        calSize.x = Mathf.RoundToInt(calSize.x);
        calSize.y = Mathf.RoundToInt(calSize.y);

        return calSize;
    }

    private Vector3 GetControlCenter(Transform trans)
    {
        return NGUIMath.CalculateAbsoluteWidgetBounds(trans).center;
    }
}
