/*
 * Drives a two-state page turn from drags: horizontal drag deltas build up a z rotation, and once
 * the rotation crosses a threshold the object is tweened over 0.2 seconds to the other state's
 * rest angle (near 179 for state 1, near 0 for state 0). OnDrag follows the finger and commits
 * turns, OnPress springs a partial turn back on release, and Reset returns to the current state's
 * rest angle. The shared isAnimationPlay flag blocks drags while a tween runs and is cleared in
 * each tween's finish callback. MoveStart gets the old state before a turn, MoveFinished the new
 * one after it.
 */
using System;
using UnityEngine;

/// <summary>
/// Turns the object between two page states when it is dragged.
/// </summary>

public class UITurn : MonoBehaviour
{
	public Action<byte> MoveFinished;
	public Action<byte> MoveStart;
	/// <summary>
	/// Target z angle in degrees: a left drag (negative x) raises it, a right drag lowers it, and
	/// it can go negative, which eulerAngles reports wrapped, so -40 reads as 320.
	/// </summary>
	public float curAngle;
	public byte curTemplate;
	bool isAnimationPlay;
	/// <summary>
	/// Read at the start of each drag step, before that step's rotation is applied, so the
	/// thresholds lag one drag event behind; OnPress reuses the last value.
	/// </summary>
	float objAngle;
	public float oldTime;
	/// <summary>
	/// True when the last drag moved right; Reset then rests state 0 at -1 instead of 0.
	/// </summary>
	bool isUp = false;

	public void OnDrag (Vector2 delta)
	{
		if (isAnimationPlay)
			return;

		if (delta.x < 0)
		{
			isUp = false;
			curAngle -= delta.x;
			objAngle = this.gameObject.transform.localRotation.eulerAngles.z;
			// State 0 turned left past 30 degrees: drags of -20 then -15 rotate to 20 and 35, and
			// the next drag reads 35 and commits the turn to 179.
			if (objAngle < 179 && objAngle >= 30 && curTemplate == 0)
			{
				if (MoveStart != null)
				{
					this.MoveStart(curTemplate);
				}
				// Checked again after MoveStart returns, so no turn starts if an animation is
				// already running by then.
				if (isAnimationPlay)
					return;
				curAngle = 179;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					oldTime = Time.time;
					curTemplate = 1;
					isAnimationPlay = false;
					GlobeBriage.GetInst().PlaySound();
					if (MoveFinished != null)
					{
						MoveFinished(curTemplate);
					}
				}));
			}
			else if (objAngle < 359 && objAngle >= 210 && curTemplate == 1)
			{
				if (MoveStart != null)
				{
					this.MoveStart(curTemplate);
				}
				if (isAnimationPlay)
					return;
				curAngle = -1;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					oldTime = Time.time;
					curTemplate = 0;
					isAnimationPlay = false;
					GlobeBriage.GetInst().PlaySound();
					if (MoveFinished != null)
					{
						MoveFinished(curTemplate);
					}
				}));
			}
			else
			{
				// Below every threshold the object just follows the finger through a zero-length
				// tween.
				TweenRotation.Begin(gameObject, 0, Quaternion.Euler(new Vector3(0, 0, curAngle)));
			}
		}
		else if (delta.x > 0)
		{
			isUp = true;
			curAngle -= delta.x;
			objAngle = this.gameObject.transform.localRotation.eulerAngles.z;
			// State 0 turned right: a rotation already at -40 reads as 320 and commits the turn to
			// -179.
			if (objAngle <= 330 && objAngle > 210 && curTemplate == 0)
			{
				if (MoveStart != null)
				{
					this.MoveStart(curTemplate);
				}
				if (isAnimationPlay)
					return;
				curAngle = -179;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					GlobeBriage.GetInst().PlaySound();
					oldTime = Time.time;
					curTemplate = 1;
					isAnimationPlay = false;
					if (MoveFinished != null)
					{
						MoveFinished(curTemplate);
					}
				}));
			}
			else if (objAngle <= 149 && objAngle > 0 && curTemplate == 1)
			{
				if (MoveStart != null)
				{
					this.MoveStart(curTemplate);
				}
				if (isAnimationPlay)
					return;
				curAngle = 1;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));

				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					GlobeBriage.GetInst().PlaySound();
					oldTime = Time.time;
					curTemplate = 0;
					isAnimationPlay = false;
					if (MoveFinished != null)
					{
						MoveFinished(curTemplate);
					}
				}));
			}
			else
			{
				TweenRotation.Begin(gameObject, 0, Quaternion.Euler(new Vector3(0, 0, curAngle)));
			}
		}
	}
	public void OnPress (bool pressed)
	{
		if (pressed)
		{
		}
		else
		{
			// On release, a partial turn that missed the commit ranges springs back to the current
			// state's rest angle; these four ranges sit just outside the drag thresholds.
			if (objAngle < 30 && objAngle > 0 && curTemplate == 0)
			{
				curAngle = 0;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					isAnimationPlay = false;
				}));
			}
			else if (objAngle < 210 && objAngle > 179 && curTemplate == 1)
			{
				curAngle = 179;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					isAnimationPlay = false;
				}));
			}
			else if (objAngle < 359 && objAngle >= 330 && curTemplate == 0)
			{
				curAngle = -1;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					isAnimationPlay = false;
				}));
			}
			else if (objAngle < 179 && objAngle >= 149 && curTemplate == 1)
			{
				curAngle = 179;
				isAnimationPlay = true;
				TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
				tweentemp.SetOnFinished(new EventDelegate(() =>
				{
					isAnimationPlay = false;
				}));
			}
		}
	}
	public void Reset ()
	{
		isAnimationPlay = true;
		if (curTemplate == 0)
		{
			if (isUp)
				curAngle = -1;
			else
				curAngle = 0;
			TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
			tweentemp.SetOnFinished(new EventDelegate(() =>
			{
				isAnimationPlay = false;
			}));
		}
		if (curTemplate == 1)
		{
			curAngle = 179;
			TweenRotation tweentemp = TweenRotation.Begin(gameObject, 0.2f, Quaternion.Euler(new Vector3(0, 0, curAngle)));
			tweentemp.SetOnFinished(new EventDelegate(() =>
			{
				isAnimationPlay = false;
			}));
		}
	}
}
