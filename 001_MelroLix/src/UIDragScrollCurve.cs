/*
 * Passes press, drag and scroll events to a UIScrollCurve, which is taken from the nearest parent
 * when none is assigned.
 */
using UnityEngine;

/// <summary>
/// Very basic drag-scroll functionality.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll Curve")]
public class UIDragScrollCurve : MonoBehaviour
{
	/// <summary>
	/// Target scroll curve.
	/// </summary>
	
	public UIScrollCurve curve;

	private UIScrollCurve mCurve;
	private Transform mTrans;
	private bool mStarted;
	private bool mAutoFind = false;

	void OnEnable ()
	{
		mTrans = transform;

		// The search is repeated on re-enable only once Start has run, and only if the target came
		// from the search and is now null.
		if (mStarted && mAutoFind && curve == null)
			FindScrollCurve();
	}

	void Start ()
	{
		mTrans = transform;
		mStarted = true;
		FindScrollCurve();
	}
	
	void FindScrollCurve ()
	{
		UIScrollCurve sv = NGUITools.FindInParents<UIScrollCurve>(mTrans);
		
		if (curve == null)
		{
			curve = sv;
			mAutoFind = true;
		}
		else if (curve == sv)
		{
			mAutoFind = true;
		}
		mCurve = sv;
	}

	void OnPress (bool pressed)
	{
		// A curve assigned from outside since the last search ends automatic searching.
		if (mAutoFind && curve != mCurve)
		{
			mCurve = curve;
			mAutoFind = false;
		}
		
		if (curve && enabled && NGUITools.GetActive(gameObject))
		{
			curve.Press(pressed);

			// After release the parents are searched again, so a reparented object follows its new
			// curve.
			if (!pressed && mAutoFind)
			{
				curve = NGUITools.FindInParents<UIScrollCurve>(mTrans);
				mCurve = curve;
			}
		}
	}

	/// <summary>
	/// Drag the object along the plane.
	/// </summary>

	void OnDrag (Vector2 delta)
	{
		if (curve && NGUITools.GetActive(this))
			curve.Drag(delta);
	}

	/// <summary>
	/// Scroll the object vertically.
	/// </summary>

	void OnScroll (float delta)
	{
		if (curve && NGUITools.GetActive(this))
			curve.Scroll(delta);
	}
}
