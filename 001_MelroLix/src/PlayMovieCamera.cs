/*
 * Moves this object horizontally in steps and snaps it to slots spaced SingleOffSet apart, clamped
 * between MinSinglePos and MaxSinglePos. The button methods shift the object by 71 and clear
 * isUpdatePos. While isUpdatePos is false, Update snaps to the nearest slot within one frame and,
 * once per move, schedules changeLineButton through Invoke. SetIsUpdatePos(true) suspends the
 * snapping.
 */
using UnityEngine;


public class PlayMovieCamera : MonoBehaviour
{
    private bool isChangeLine = true;
    private bool isUpdatePos;
    public int MaxSinglePos = 1820;
    public int MinSinglePos = -280;
    public int SingleOffSet = 140;


    public bool LeftButtonClick()
    {
        Vector3 localPosition = base.transform.localPosition;
        localPosition.x -= 71f;
        base.transform.localPosition = localPosition;
        this.isUpdatePos = false;
        this.isChangeLine = true;
        // Returns whether the position is still at or above MinSinglePos; Update clamps the
        // position afterward.
        return (localPosition.x >= this.MinSinglePos);
    }

    public bool RightButtonClick()
    {
        Vector3 localPosition = base.transform.localPosition;
        // Example from the slot at 280: 351 % 140 = 71, which is over the 70 threshold, so the
        // snap adds 69 and lands on 420, the next slot.
        localPosition.x += 71f;
        base.transform.localPosition = localPosition;
        this.isUpdatePos = false;
        this.isChangeLine = true;
        return (localPosition.x <= this.MaxSinglePos);
    }

    public void SetIsUpdatePos(bool isUpdate)
    {
        this.isUpdatePos = isUpdate;
    }

    private void Update()
    {
        if (!this.isUpdatePos)
        {
            int transPosOperation = this.GetTransPosOperation();
            Vector3 localPosition = base.transform.localPosition;
            localPosition.x += transPosOperation;
            if (localPosition.x > this.MaxSinglePos)
            {
                localPosition.x = this.MaxSinglePos;
            }
            if (localPosition.x < this.MinSinglePos)
            {
                localPosition.x = this.MinSinglePos;
            }
            base.transform.localPosition = localPosition;
            if (this.isChangeLine)
            {
                this.isChangeLine = false;
                base.Invoke("changeLineButton", 0.2f);
            }
        }
        else
        {
            this.isChangeLine = true;
        }
    }

    private int GetTransPosOperation()
    {
        // The int cast drops the fraction, and C#'s % keeps the sign of x, so the remainder is
        // negative when x is negative.
        int snapOffset = ((int)base.transform.localPosition.x) % this.SingleOffSet;
        if (base.transform.localPosition.x > 0f)
        {
            if (snapOffset > 70)
            {
                snapOffset = this.SingleOffSet - snapOffset;
            }
            else
            {
                snapOffset *= -1;
            }
        }
        else if (base.transform.localPosition.x < 0f)
        {
            // Example: x = -213 gives a remainder of -73, which is below -70, so this returns
            // -(140 - 73) = -67 and the snap lands on -280.
            if (snapOffset < -70)
            {
                snapOffset = -1 * (this.SingleOffSet + snapOffset);
            }
            else
            {
                snapOffset *= -1;
            }
        }
        return snapOffset;
    }
}
