/*
 * Forwards clicks from the UIDragScrollCircular component on the same object to onClickItem,
 * passing the mouse position, unless data.IsPlayIng is set.
 */
using UnityEngine;

/// <summary>
/// 窗口右侧六角形人物信息界面选择组件
/// </summary>
public class buttonIndexData : MonoBehaviour
{
    public int index;
    public RoleInfoWindowData data;
    public OnClickItemEvent onClickItem;

    public delegate void OnClickItemEvent(Vector3 pos);
    

    /// <summary>
    /// Requires a UIDragScrollCircular on this object; without one, GetComponent returns null and
    /// the assignment throws.
    /// </summary>
    void Start()
    {
        GetComponent<UIDragScrollCircular>().onClick = new UIDragScrollCircular
        .OnClickEvent(OnClickBtnEvent);
    }

    void OnClickBtnEvent()
    {
        if (!data.IsPlayIng && onClickItem != null)
            onClickItem(Input.mousePosition);
    }
}
