/*
 * Shifts a UITable opposite to the movement of a target transform, so the table keeps its world
 * position while the target moves. The shift is applied each time the table raises onReposition.
 * The handler is attached in OnEnable and whenever the tween reports being enabled. It is removed
 * on disable, or by the handler itself once the tween has stopped.
 */
using UnityEngine;

public class TablePosChangeOffset : MonoBehaviour
{
    //table搜索的tween的object
    public UITable table;

    //不进行table自动reposition的transform
    public Transform target;
    public UITweener tween;

    private Vector3 lastTargetPos;

    //用于承接偏移量临时值
    private Vector3 offset;

    //target对象的transform
    private Transform trans;

    //table对象的transform
    private Transform tableTrans;

    void Start()
    {
        if (target == null)
        {
            target = this.transform;
        }
        if (tween == null)
        {
            tween = target.GetComponent<UITweener>();
        }

        tween.onEnable += OnTweenEnable;
        //获取自身的transform
        trans = target;

        if (table != null)
        {
            tableTrans = table.transform;
        }
        else
        {
            // Disabling here also makes OnEnable return early on later enables.
            enabled = false;
        }
    }

    private void OnTweenEnable(bool enable)
    {
        if (enable && table != null) 
        {
            // Removing before adding keeps a single subscription, so the table is not shifted
            // twice per reposition.
            table.onReposition -= OnReposition;
            table.onReposition += OnReposition;
        }
    }

    //重置的时候执行
    void OnEnable()
    {
        if (!enabled)
        {
            return;
        }

        if (trans == null)
        {
            // OnEnable runs before Start on first activation, so trans can still be unset here.
            trans = target != null ? target : transform;
        }
        //初始化坐标
        lastTargetPos = trans.position;

        if (table != null)
        {
            table.onReposition -= OnReposition;
            table.onReposition += OnReposition;
        }
    }

    void OnDisable()
    {
        if (table != null)
        {
            table.onReposition -= OnReposition;
        }
    }

    void OnDestroy()
    {
        if (tween != null)
        {
            tween.onEnable -= OnTweenEnable;
        }
    }

    void OnReposition()
    {   
        // Shifts only when the table's repositionNow flag is set.
        if (table.repositionNow)
        {
            // Offset is the target's movement since the last shift (or OnEnable); e.g. target moved
            // from y=0 to y=40, so the table shifts down 40.
            offset = trans.position - lastTargetPos;

            tableTrans.position -= offset;
            lastTargetPos = trans.position;

            // Once the tween is disabled the handler detaches itself, and OnTweenEnable
            // re-attaches it when the tween is enabled again.
            if (tween.enabled == false)
            {
                table.onReposition -= OnReposition;
                table.onReposition -= OnReposition;
            }
        }
    }



}
