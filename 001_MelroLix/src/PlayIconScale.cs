/*
 * Plays a timed icon pulse followed by three line effects for one side, chosen by index, using
 * prefabs and timings from a RoleInfoWindowData. setData must run first: it stores that data, and
 * its values replace the field defaults. PlayIconMovie picks the left set for index 1 or the right
 * set for index 2. After openTime seconds it sets isPlayMovie, so Update runs a stage machine from
 * 0 to 5. When the third line spawns, data.PlayIconOver is told that this instance has finished.
 */
using System;
using UnityEngine;

public class PlayIconScale : MonoBehaviour
{
    private GameObject ClickEffect;
    /// <summary>
    /// These hold the instances spawned from ClickEffect, oneLine, twoLine and threeLine;
    /// ClosePlayIconEffect destroys them.
    /// </summary>
    private GameObject CurrClickObj;
    private GameObject CurrOneLineObj;
    private GameObject CurrThreeLineObj;
    private GameObject CurrTwoLineObj;
    private RoleInfoWindowData data;
    public UISprite icon;
    public int index;
    /// <summary>
    /// Stage 0 grows the icon, stage 1 shrinks it, and stages 2 to 4 spawn the three lines. Stage 5
    /// matches no branch, so Update idles until ClosePlayIconEffect returns the stage to 0.
    /// </summary>
    private int stage;
    private bool isPlayMovie;
    private GameObject oneLine;
    private float onePlayStage = 0.5f;
    private float openTime;
    private float saveTime;
    private float scaleTime = 0.3f;
    private GameObject threeLine;
    private GameObject twoLine;

    /// <summary>
    /// Destroys spawned effects, resets the scale and stops the movie; PlayIconMovie plays it again
    /// from stage 0.
    /// </summary>
    public void ClosePlayIconEffect()
    {
        if (this.CurrThreeLineObj != null)
        {
            UnityEngine.Object.Destroy(this.CurrThreeLineObj);
            this.CurrThreeLineObj = null;
        }
        if (this.CurrTwoLineObj != null)
        {
            UnityEngine.Object.Destroy(this.CurrTwoLineObj);
            this.CurrTwoLineObj = null;
        }
        if (this.CurrOneLineObj != null)
        {
            UnityEngine.Object.Destroy(this.CurrOneLineObj);
            this.CurrOneLineObj = null;
        }
        if (this.CurrClickObj != null)
        {
            UnityEngine.Object.Destroy(this.CurrClickObj);
            this.CurrClickObj = null;
        }
        this.stage = 0;
        this.isPlayMovie = false;
        this.icon.gameObject.transform.localScale = Vector3.one;
    }

    private void PlayStart()
    {
        this.isPlayMovie = true;
    }

    public void PlayIconMovie()
    {
        // Any index other than 1 or 2 keeps whatever prefabs were picked before, and these are
        // null on a fresh instance.
        if (this.index == 1)
        {
            this.ClickEffect = this.data.OnClickLeftEffect;
            this.oneLine = this.data.OneLeftEffect;
            this.twoLine = this.data.TwoLeftEffect;
            this.threeLine = this.data.TreeLeftEffect;
        }
        else if (this.index == 2)
        {
            this.ClickEffect = this.data.OnClickRightEffect;
            this.oneLine = this.data.OneRightEffect;
            this.twoLine = this.data.TwoRightEffect;
            this.threeLine = this.data.ThreeRightEffect;
        }
        // Invoke calls PlayStart by name after openTime seconds; openTime stays 0 until setData
        // sets it.
        base.Invoke("PlayStart", this.openTime);
    }

    public void setData(RoleInfoWindowData _data)
    {
        this.data = _data;
        // data must not be null here, because its fields are read at once.
        this.scaleTime = this.data.scaleTime;
        this.onePlayStage = this.data.onePlayStage;
        this.openTime = this.data.openTime;
    }

    private void Update()
    {
        if (this.isPlayMovie)
        {
            if (this.stage == 0)
            {
                // Grows the icon by 0.5 per second on each axis; for example, with scaleTime 0.3
                // the icon reaches about 1.15 before the click effect appears.
                this.icon.gameObject.transform.localScale += new Vector3(Time.deltaTime * 0.5f, Time.deltaTime * 0.5f, Time.deltaTime * 0.5f);
                this.saveTime += Time.deltaTime;
                if (this.saveTime >= this.scaleTime)
                {
                    if (this.ClickEffect != null)
                    {
                        this.CurrClickObj = (GameObject) UnityEngine.Object.Instantiate(this.ClickEffect);
                        this.CurrClickObj.transform.parent = base.transform;
                        this.CurrClickObj.transform.localPosition = Vector3.zero;
                        // Each spawned effect sits at the icon's origin and gets a local scale of
                        // 320 on every axis.
                        this.CurrClickObj.transform.localScale = new Vector3(320f, 320f, 320f);
                    }
                    this.saveTime = 0f;
                    this.stage = 1;
                }
            }
            else if (this.stage == 1)
            {
                // Shrinks back at the same rate for scaleTime, so the icon returns to about 1
                // before stage 2.
                this.icon.gameObject.transform.localScale -= new Vector3(Time.deltaTime * 0.5f, Time.deltaTime * 0.5f, Time.deltaTime * 0.5f);
                this.saveTime += Time.deltaTime;
                if (this.saveTime >= this.scaleTime)
                {
                    this.saveTime = 0f;
                    this.stage = 2;
                }
            }
            else if (this.stage == 2)
            {
                // Stage 2 spawns the first line on the frame it is reached and moves on without
                // waiting.
                if (this.oneLine != null)
                {
                    this.CurrOneLineObj = (GameObject) UnityEngine.Object.Instantiate(this.oneLine);
                    this.CurrOneLineObj.transform.parent = base.transform;
                    this.CurrOneLineObj.transform.localPosition = Vector3.zero;
                    this.CurrOneLineObj.transform.localScale = new Vector3(320f, 320f, 320f);
                    if (this.index == 1)
                    {
                        // On the left side, index 1, each line is turned 180 degrees about Y to
                        // mirror it.
                        this.CurrOneLineObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                    }
                }
                this.stage = 3;
            }
            else if (this.stage == 3)
            {
                this.saveTime += Time.deltaTime;
                // Example: with onePlayStage 0.5, the second line appears 0.5 seconds after the
                // first, and the third 0.5 seconds after that.
                if (this.saveTime >= this.onePlayStage)
                {
                    if (this.twoLine != null)
                    {
                        this.CurrTwoLineObj = (GameObject) UnityEngine.Object.Instantiate(this.twoLine);
                        this.CurrTwoLineObj.transform.parent = base.transform;
                        this.CurrTwoLineObj.transform.localPosition = Vector3.zero;
                        this.CurrTwoLineObj.transform.localScale = new Vector3(320f, 320f, 320f);
                        if (this.index == 1)
                        {
                            this.CurrTwoLineObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                        }
                    }
                    this.saveTime = 0f;
                    this.stage = 4;
                }
            }
            else if (this.stage == 4)
            {
                this.saveTime += Time.deltaTime;
                if (this.saveTime >= this.onePlayStage)
                {
                    if (this.threeLine != null)
                    {
                        this.CurrThreeLineObj = (GameObject) UnityEngine.Object.Instantiate(this.threeLine);
                        this.CurrThreeLineObj.transform.parent = base.transform;
                        this.CurrThreeLineObj.transform.localPosition = Vector3.zero;
                        this.CurrThreeLineObj.transform.localScale = new Vector3(320f, 320f, 320f);
                        if (this.index == 1)
                        {
                            this.CurrThreeLineObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                        }
                    }
                    // Tells data that this icon's sequence is done; stage 5 then stops any further
                    // spawning.
                    this.data.PlayIconOver(this);
                    this.saveTime = 0f;
                    this.stage = 5;
                }
            }
        }
    }
}
