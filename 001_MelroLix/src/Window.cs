/*
 * Base class for NGUI windows, with virtual hooks (Awake, Init, Open, Close, Refresh, focus and
 * scene-load notices) that subclasses override. Init marks the window as initialised, then hides
 * every Transform listed in hideChildren. That list is filled by RefreshDefaultHideChildren from
 * the currently inactive descendants, or edited one object at a time by SetChildDefaultHide. Clean
 * resets public fields through reflection. LockAnchor and UnLockAnchor turn the anchors stored in
 * childAnchorInfoList on or off.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口,策划设计窗口在unity上的调现。UI分为window,window是带有唯一ID的最外层类，可与窗口管理器交互。下辖1~N个子UI界面或窗口组件集合
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class Window : MonoBehaviour
{
	public bool firstWindow = true;//是否为第一个界面

    /// <summary>
    /// 预设窗口要隐藏的物体
    /// </summary>
	[SerializeField]
	public List<Transform> hideChildren = new List<Transform>();

    /// <summary>
    /// 挂载该脚本父物体为NGUICustomFormScaleItem的物体所拥有的组件（NGUICustomFormScaleItem一定放到名称为 UIAnchor 的空物体中）
    /// </summary>
	private List<ChildAnchorInfo> childAnchorInfoList = new List<ChildAnchorInfo>();

    private UIAnchor anchor;

    /// <summary>
    /// 窗口显隐
    /// </summary>
	[NonSerialized]
	public Transform offset;

    /// <summary>
    /// 窗口快捷显隐标记
    /// </summary>
	public bool fullScreenWindow = false;
    /// <summary>
    /// 可以快捷呼出标记
    /// </summary>
	public bool canShowWhenFullScreen = false;

    
    [NonSerialized]
    public bool firstOpen = false;//标志是否第一次开启

    protected bool isInited = false;

    /// <summary>
    /// 脚本物体自动卸载标记
    /// </summary>
    [HideInInspector]
    public bool isUnload = true; // 是否自动卸载UI资源，传送时不卸载，其他时候卸载

    /// <summary>
    /// 需要等所有协议数据回来，再显示的窗口将true
    /// </summary>
    public bool needWaitWindow = false;

    /// <summary>
    /// 界面打开播放特效标记
    /// </summary>
    public UIPlayWindow playWindow;

    public bool byFullScreenHide = false;

    protected Vector3 defaultOpenPos = Vector3.zero;
    public bool resetPosAtOpened = true;

    /// <summary>
    /// 界面是否显示
    /// </summary>
	public bool visible
	{
        // Uses activeSelf, so a window whose parent is inactive can still count as visible.
        get 
		{
			if( offset != null )
			{
				return offset.gameObject.activeSelf;
			}
			else
			{
                return this.gameObject.activeSelf;
			}
		
		}
	}

    /// <summary>
    /// 功能同Monobehaviour
    /// </summary>
	protected virtual void Awake()
	{

	}

    /// <summary>
    /// 初始化窗口背景及属性
    /// </summary>
	public virtual void Init()
	{
		if( needWaitWindow)
		{


		}

		// The flag is set before the children are hidden.
		isInited = true;

        HideDefaultHideChildren();
        LoadAttributes();
	}

    /// <summary>
    /// 功能同Update
    /// </summary>
	public virtual void OnUpdate()
	{

	}

    /// <summary>
    /// 窗口被打开时回调函数
    /// </summary>
    /// <param name="byuser"></param>
	public virtual void Open( bool byuser)
	{
		//刷新
		Refresh();
	}
   
    /// <summary>
    /// 窗口被关闭时回调函数
    /// </summary>
    /// <param name="byuser"></param>
	public virtual void Close( bool byuser )
	{
		
	}

	private void delayopenwin()
	{
		
	}

	/// <summary>
	/// 通知数据更新
	/// </summary>
	public virtual void Refresh()
	{
		
	}

    /// <summary>
    /// 窗口关闭资源清理（切换场景调用,销毁窗口特效，产生窗口预设时调用，自定义方法）
    /// </summary>
    public virtual void Clean()
	{
		this.firstOpen = false;

        // GetFields() returns the public fields of the runtime type, subclass fields included, but
        // not private or protected ones. Passing null resets value-type fields such as the bool
        // flags to default, and sets reference fields such as hideChildren to null, so that list
        // must be assigned again before RefreshDefaultHideChildren, HideDefaultHideChildren or
        // SetChildDefaultHide use it.
        FieldInfo[] infos = this.GetType().GetFields();
        for (int i = 0; i < infos.Length; i++)
        {
            FieldInfo fInfo = infos[i];
            fInfo.SetValue(this, null);
        }
    }

    /// <summary>
    /// 设置窗口层次
    /// </summary>
    /// <param name="depth"></param>
	public virtual void SetDepth(float depth)
	{

	}


    /// <summary>
	/// 场景切换时调用。在Unity场景的窗体一般挂载在场景的一个子活动物体上, 都是遮罩、灰阶背景这些东西
    /// 它们不同于主角死亡的复活界面，还有一些行会师门活动提示、弹提示框的界面功能不能这样清除。
    /// </summary>
	private void LoadAttributes()
	{

	}

	public void RefreshDefaultHideChildren()
	{
		// Rebuilds the list only while the window is shown, so the snapshot records what is
		// inactive in the normal open state.
		if( visible )
		{
			hideChildren.Clear();
			for( int i = 0; i < this.transform.childCount; ++i )
			{
				CheckDisableChildren( transform.GetChild( i ) );
			}
		}
	}

	private void CheckDisableChildren( Transform obj )
	{
		if( obj == null )
		{
			return;
		}

		// An inactive object is still descended into, so inactive objects nested under it are
		// listed too. For example, inactive A with inactive child B adds both.
		if( !obj.gameObject.activeSelf )
		{
			hideChildren.Add( obj );
		}

		for( int i = 0; i < obj.childCount; ++i )
		{
			CheckDisableChildren( obj.GetChild( i ) );
		}
	}

    /// <summary>
    /// 窗体打开关闭后，需要清除遮罩、灰阶背景和场景状态等
    /// </summary>
	public void HideDefaultHideChildren()
	{
		foreach( var item in hideChildren )
		{
			// Entries whose objects have been destroyed compare equal to null in Unity and are
			// skipped.
			if( item != null )
			{
				item.gameObject.SetActive( false );
			}
		}
	}

	public void SetChildDefaultHide( Transform obj, bool hide, bool toChildren )
	{
		if( obj == null )
		{
			return;
		}

		// Ignores objects whose nearest Window, found from obj upward, is a different window, so
		// nested windows keep their own lists.
		if( NGUITools.FindInParents<Window>( obj.gameObject ) != this )
		{
			return;
		}

		// Adding is idempotent, and hide == false removes the object. When toChildren is set, the
		// same rule is then applied to every descendant.
		if( hideChildren.Contains( obj ) )
		{
			if( hide )
			{
				return;//本次的hide参数已被包含在hideChildren中
			}
			hideChildren.Remove( obj );
		}
		else if( hide )
		{
			hideChildren.Add( obj );     //添加自动隐藏列表成员
		}

		if( toChildren )
		{
			for( int i = 0; i < obj.transform.childCount; ++i )
			{
				SetChildDefaultHide( obj.GetChild( i ), hide, toChildren );
			}
		}
	}

    /// <summary>
    /// 窗口获得焦点，最上层是他，派生类关注窗口焦点时手动调用
    /// </summary>
	public virtual void OnFocus()
	{

	}

    /// <summary>
    /// 窗口丢失焦点，在它下面还有界面或游戏人物，派生类关注窗口焦点时手动调用
    /// </summary>
	public virtual void OnLostFocus()
	{
	}

    /// <summary>
    /// 解锁窗口位置，以场景为中心,Unity编辑状态下测试用
    /// </summary>
    [ContextMenu("UnLockAnchor")]
    public void UnLockAnchor()
    {
        // Disabling the anchors stops them from repositioning the window, so it can be moved
        // freely in the editor.
        foreach (ChildAnchorInfo info in childAnchorInfoList)
        {
            if (info.anchor != null)
            {
                info.anchor.enabled = false;
            }
        }
    }

    /// <summary>
    /// 锁定窗口位置，以场景为中心
    /// </summary>
    [ContextMenu("LockAnchor")]
    public void LockAnchor()
    {
        foreach (ChildAnchorInfo info in childAnchorInfoList)
        {
            if (info.anchor != null)
            {
                info.anchor.enabled = true;
            }
        }
    }

    /// <summary>
    /// 将传送数据延迟至切换场景后发送，应用于所有通过UIManger中Sendtoserver的协议集合
    /// </summary>
    public virtual void OnReadyToLoadScene()
    {

    }

    /// <summary>
    /// 定位信息类,包括位置信息与深度信息
    /// </summary>
    public class ChildAnchorInfo
    {
        public UIAnchor anchor;
        public Transform offset;
        /// <summary>
        /// deletaDepth and defualtPos keep the names they are declared with.
        /// </summary>
        public float deletaDepth;
        public Vector3 defualtPos = Vector3.zero;		
	}
}
