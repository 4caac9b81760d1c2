/*
 * Passes drag, scroll and press events to an assigned UIScrollCircular or to the one in the
 * parents, and calls onClick on click. With isRoleInfo set, drags are ignored while the
 * RoleInfoWindowData reports IsPlayIng, and ControlEffectGuiDao gets the button index with true on
 * drag and false on release.
 */
using UnityEngine;

/// <summary>
/// Very basic drag-scroll functionality.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll Circular")]
public class UIDragScrollCircular : MonoBehaviour
{
	/// <summary>
	/// Target scroll circular.
	/// </summary>
	
	public UIScrollCircular circular;
	public bool isRoleInfo;
	public GameObject data;

	private UIScrollCircular mCircular;
	private Transform mTrans;
	private bool mStarted;
	/// <summary>
	/// True when circular came from the parent search, so the search is repeated after each
	/// release. An assignment that differs from mCircular turns this off in OnPress.
	/// </summary>
	private bool mAutoFind = false;
	private bool isClick = false;

	public delegate void OnClickEvent();
	public OnClickEvent onClick;

	void OnEnable ()
	{
		mTrans = transform;

		if (mStarted && mAutoFind && circular == null)
			FindScrollCircular();
	}

	void Start ()
	{
		mTrans = transform;
		mStarted = true;
		FindScrollCircular();
	}
	void OnClick(){
		if(onClick != null){
			onClick();
		}
	}
	void FindScrollCircular ()
	{
		UIScrollCircular sv = NGUITools.FindInParents<UIScrollCircular>(mTrans);

		if (circular == null)
		{
			circular = sv;
			mAutoFind = true;
		}
		else if (circular == sv)
		{
			mAutoFind = true;
		}
		mCircular = sv;
	}

	public void OnPress (bool pressed)
	{
		if (mAutoFind && circular != mCircular)
		{
			mCircular = circular;
			mAutoFind = false;
		}
		if (isRoleInfo && !pressed && GetComponent<buttonIndexData>() != null) {
			data.GetComponent<RoleInfoWindowData>().ControlEffectGuiDao(GetComponent<buttonIndexData>().index,false);
		}
		// isClick is set only by OnDrag in isRoleInfo mode and is cleared here, so Press reaches
		// circular once after each such drag.
		if (circular && enabled && NGUITools.GetActive(gameObject) && isClick)
		{
			isClick = false;
			circular.Press(pressed);

			if (!pressed && mAutoFind)
			{
				circular = NGUITools.FindInParents<UIScrollCircular>(mTrans);
				mCircular = circular;
			}
		}
	}

	/// <summary>
	/// Drag the object along the plane.
	/// </summary>

	public void OnDrag (Vector2 delta)
	{
		if (circular && NGUITools.GetActive(this))
		{
			if(isRoleInfo) {
				if(data.GetComponent<RoleInfoWindowData>().IsPlayIng){
					return;
				}
				if (GetComponent<buttonIndexData>() != null) {
					data.GetComponent<RoleInfoWindowData>().ControlEffectGuiDao(GetComponent<buttonIndexData>().index,true);
				}
				isClick = true;
			}
			circular.Drag(delta);
		}
	}

	/// <summary>
	/// Scroll the object vertically.
	/// </summary>

	void OnScroll (float delta)
	{
		if (circular && NGUITools.GetActive(this))
			circular.Scroll(delta);
	}
}
