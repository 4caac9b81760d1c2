/*
 * Drives a buff icon's cooldown display. StartCD shows the object and resets the fill; each frame
 * Update then fills cdSpt and writes the remaining time as hours, minutes and seconds. When time
 * runs out the object is destroyed or hidden and UpdateBuffUIEvent fires. Callers set
 * cachedRemainTime, cachedTotalTime and cachedStartTime, all in seconds, before StartCD.
 */
using UnityEngine;
public class BuffInfoData : MonoBehaviour
{
    public UISprite bgSpt;
    public UITexture newbgSpt;
    public UISprite cdSpt;
    public bool isCanDestroy;
    public UILabel overlayNumLbl;
    public UILabel buffNameLbl;
    public UILabel buffDTimeLbl;
    public int cachedBuffId;
    public long cachedTotalTime;
    public long cachedRemainTime;
    public UILabel buffDesLbl;
    public float cachedStartTime;
    public int cachedActorId;

    private bool isStartCD;

    public VoidDelegate UpdateBuffUIEvent;

    private long second;
    private long minute;
    private long hour;

    private string hourStr = string.Empty;
    private string minuteStr = string.Empty;
    private string secondStr = string.Empty;

    public delegate void VoidDelegate();

    /// <summary>
    /// Only forwards to UpdateBuffUIEvent, if one is set.
    /// </summary>
    public void OnInputJiaZuNameChangeEvent()
    {
        if (UpdateBuffUIEvent != null)
        {
            UpdateBuffUIEvent();
        }
    }

    public void StartCD()
    {
        gameObject.SetActive(true);
        cdSpt.gameObject.SetActive(true);
        cdSpt.fillAmount = 0;
        isStartCD = true;
    }

    public void StopCD()
    {
        isStartCD = false;
        cdSpt.gameObject.SetActive(false);
    }

    public void Update()
    {
        if (isStartCD)
        {
            // cachedStartTime must be a Time.realtimeSinceStartup reading taken when
            // cachedRemainTime was captured; e.g. total 10, remain 8, 3 seconds later: left 5,
            // fill (10 - 5) / 10 = 0.5.
            float secondsLeft = (cachedRemainTime - (Time.realtimeSinceStartup - cachedStartTime));
            float cdFill = (cachedTotalTime - secondsLeft)/cachedTotalTime;
            if (secondsLeft > 0)
            {
                cdSpt.fillAmount = cdFill;
                if (buffDTimeLbl != null)
                {
                    buffDTimeLbl.text = string.Format("{0}{1}", "[b0f5ff]", GetHMS(Mathf.RoundToInt(secondsLeft)));    
                }
            }
            else
            {
                cdSpt.fillAmount = 1;
                isStartCD = false;
                if (isCanDestroy)
                {
                    // Detaching first takes it out of its parent right away, since Destroy only
                    // takes effect at the end of the frame.
                    transform.parent = null;
                    GameObject.Destroy(this.gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
                if (UpdateBuffUIEvent != null)
                {
                    UpdateBuffUIEvent();
                }
            }
        }
    }

    public string GetHMS(long seconds)
    {
        // Worked example: 3725 gives second 5, minute 62 % 60 = 2 and hour 1, formatted as
        // [01:02:05]; each part is zero-padded to two digits.
        second = seconds % 60;
        minute = (seconds / 60) % 60;
        hour = (seconds / 3600) % 60;
        hourStr = string.Empty + hour;
        minuteStr = string.Empty + minute;
        secondStr = string.Empty + second;
        if (hour < 10)
        {
            hourStr = string.Format("0{0}", hour);
        }
        if (minute < 10)
        {
            minuteStr = string.Format("0{0}", minute);
        }
        if (second < 10)
        {
            secondStr = string.Format("0{0}", second);
        }
        return string.Format("[{0}:{1}:{2}]", hourStr, minuteStr, secondStr);
    }
}
