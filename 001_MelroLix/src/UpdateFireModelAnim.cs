/*
 * Lets the user drag a model around a vertical axis and, on release, springs it to the nearest
 * multiple of Rigin degrees. OnPress stops any running snap when pressed; on release it disables
 * the left and right arrow button colliders and calls OnEnterPlayAni, which picks the target yaw
 * and sets isPlayAni. Update then eases localRotation toward that target each frame. When the
 * remaining difference is at most 1, it sets the rotation exactly, raises onChangeMouton and
 * re-enables the colliders. The button pair comes from changeData when isChangePersonality is set
 * and changeData exists, otherwise from fireModel.
 */
using UnityEngine;

public class UpdateFireModelAnim : MonoBehaviour 
{
    private bool isPlayAni = false;
    public Transform Target = null;
    public int Rigin = 120;
    public float strength = 25;
    private Vector3 rotationTag;

    /// <summary>
    /// 模型数据
    /// </summary>
    public fireModelListData fireModel;
    public changePersonalityData changeData;
    public bool isChangePersonality = false;

    public delegate void OnChangeMutonFireModel();
    public OnChangeMutonFireModel onChangeMouton = null;

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            isPlayAni = false;
        }
        else
        {
            // The same condition picks the button pair again in Update, so the colliders that are
            // disabled here are the ones that get re-enabled.
            if (isChangePersonality && changeData)
            {
                changeData.LeftButtonObj.GetComponent<BoxCollider>().enabled = false;
                changeData.RightButtonObj.GetComponent<BoxCollider>().enabled = false;
            }

            else
            {
                fireModel.LeftButtonObj.GetComponent<BoxCollider>().enabled = false;
                fireModel.RightButtonObj.GetComponent<BoxCollider>().enabled = false;
            }
            OnEnterPlayAni();
        }
    }

    private void OnEnterPlayAni()
    {
        //判断是否在四折之一模型处
        if (Target.transform.localRotation.y != 0)
        {
            // This tests the quaternion's y component; the degree value used for rounding is read
            // from eulerAngles just below.
            if (Target.transform.localRotation.y % Rigin != 0)
            {
                //存储的是欧拉角度数
                float angle = Target.transform.localRotation.eulerAngles.y;
                //防止误差的情况出现，浮点数进行整型转换后--进行取整运算
                int wholeAngle = (int)angle;
                //求出余数
                int remainder = wholeAngle % Rigin;
                //求商
                float step = angle / Rigin;
                // Rounds half up: a remainder of at least Rigin/2 pushes step past the next whole
                // number. For example, with angle 200.7 and Rigin 120, the remainder is 80, so
                // step 1.6725 becomes 2.6725 and the target is 240. For angle 170, the remainder
                // is 50, so step 1.4167 gives 120.
                if (remainder > 0)
                {
                    if (remainder >= Rigin / 2)
                    {
                        step++;
                    }
                }
                else if(remainder < 0)
                {
                    if(remainder <= Rigin / 2 * -1)
                    {
                        step --;
                    }
                }
                // Casting drops the fraction of step, so the target is always a whole multiple
                // of Rigin.
                rotationTag = new Vector3(0, (int)step * Rigin, 0);
                isPlayAni = true;
            }
        }
        else
        {
            // Already on step 0: Update snaps there and re-enables the arrow buttons.
            rotationTag = Vector3.zero;
            isPlayAni = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlayAni)
        {
            Vector3 currentRotation = Target.transform.localRotation.eulerAngles;
            // Copies x and z from the current rotation into the target, so the snap only changes
            // yaw, before the distance test.
            rotationTag.x= Target.transform.localRotation.x;
            rotationTag.z = Target.transform.localRotation.z;
            float distance = Vector3.Distance(currentRotation, rotationTag);
            if (distance > 1)
            {
                // Moves a fraction of the way each frame, scaled by deltaTime with a fixed
                // strength of 20, so it never lands exactly; the else branch finishes the move.
                Target.transform.localRotation = Quaternion.Euler(NGUIMath.SpringLerp(currentRotation, rotationTag, 20f, Time.deltaTime));
            }
            else
            {
                Target.transform.localRotation = Quaternion.Euler(rotationTag);
                isPlayAni = false;
                // The callback runs before the colliders come back on.
                if (onChangeMouton != null)
                {
                    onChangeMouton();
                }
                if (isChangePersonality && changeData)
                {
                    changeData.LeftButtonObj.GetComponent<BoxCollider>().enabled = true;
                    changeData.RightButtonObj.GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    fireModel.LeftButtonObj.GetComponent<BoxCollider>().enabled = true;
                    fireModel.RightButtonObj.GetComponent<BoxCollider>().enabled = true;
                }
                    
            }
        }
    }
}
