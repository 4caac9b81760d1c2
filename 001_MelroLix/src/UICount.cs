/*
 * Runs a countdown display that also updates in the editor. startCountLabelNum shows the object
 * and restarts a 0.1-second repeating tick. Each tick lowers countNum by 0.1, can fade and scale
 * the number, and shows its integer part on uimix or else on countNumLabel. The object hides once
 * the count reaches 1. GetStringInfo builds label text by inserting the coloured count into
 * showString.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICount : MonoBehaviour
{
    public UILabel descriptionLabel;        //描述标签

    public UIMix uimix;

    public UILabel countNumLabel;          //计数标签

    public UISprite bgSprite;               //背景图片

    public bool fadeOut;                            //渐变效果

    public bool needScale;                      //是否需要缩放

    public Vector3 startScale = Vector3.one;                    //开始缩放倍数      

    public Vector3 endScale = Vector3.one;                      //结束缩放倍数

    public float countNum;                                          //计算数字

    public string showString;

    private string[] showStr;

    public bool startCountDown;//开始倒计时

    /// <summary>
    /// 开始计数
    /// </summary>
    /// <param name="num"></param>
    public void startCountLabelNum(int num)
    {
        gameObject.SetActive(true);

        // Cancelling first stops a restart from running two ticks at once, which would count down
        // twice as fast.
        CancelInvoke("startCount");

        countNum = num;

        if (null != uimix)
        {
            uimix.SetZhanLi(num.ToString());
            NGUITools.SetActiveChildren(uimix.gameObject, true) ;
        }
        if (null != countNumLabel)
        {
            countNumLabel.text = GetStringInfo(showString);
        }

        // With num 3, the display shows 3 at once, then 2 and 1 for about a second each, and hides
        // roughly two seconds in.
        InvokeRepeating("startCount", 0f, 0.1f);
    }

    /// <summary>
    /// 开始 计数
    /// </summary>
    void startCount()
    {
        countNum -= 0.1f;

        // Fading runs before the end check, so it also applies on the final tick.
        if (fadeOut)
        {
            fadeOutNum(countNum);
        }

        // Stopping at 1 rather than 0 means the last number shown is 1, never 0.
        if (countNum <= 1f)
        {
            countNum = 0;
            CancelInvoke("startCount");

            gameObject.SetActive(false);

            return;
        }
        if (gameObject.activeSelf)
        {
            if (null != uimix)
            {
                uimix.SetZhanLi(((int)countNum).ToString());
            }
            else if (null != countNumLabel)
            {
                countNumLabel.text = GetStringInfo(showString);
            }
        }
        
    }

    /// <summary>
    /// 处理消失状态
    /// </summary>
    /// <param name="count"></param>
    void fadeOutNum(float count)
    {
        // The fractional part falls from about 0.9 to 0 within each whole number, so each number
        // fades out. A count of 2.3 gives alpha 0.3 and a scale 30% of the way from endScale to
        // startScale.
        float fraction = count - (int)count;

        if (null != uimix)
        {
            for (int i = 0; i < uimix.transform.childCount; i++)
            {
                uimix.transform.GetChild(i).GetComponent<UISprite>().alpha = count - (int)count;
            }
            if (needScale)
            {
                uimix.transform.localScale = new Vector3(Mathf.Lerp(endScale.x, startScale.x, fraction),
                    Mathf.Lerp(endScale.y, startScale.y, fraction), 0);
            }
        }
        else if (null != countNumLabel)
        {
            countNumLabel.alpha = count - (int)count;
            if (needScale)
            {
                countNumLabel.transform.localScale = new Vector3(Mathf.Lerp(endScale.x, startScale.x, fraction),
                    Mathf.Lerp(endScale.y, startScale.y, fraction), 0);
            }
        }

    }


    /// <summary>
    /// 获取提示文字颜色
    /// </summary>
    /// <returns></returns>
    public string GetStringInfo(string str)
    {
        showStr = str.Split('&');

        // The text is split on '&'. Two parts put the count between them and one part puts it
        // after, wrapped in NGUI [ff3333] colour markup, so "Left &s" with 5 gives "Left
        // [ff3333]5[-]s". With countNum at or below 0, the first part is returned alone.
        if (countNum > 0 && showStr.Length == 2)
        {
            str = string.Format("{0}[ff3333]{1}[-]{2}",
                showStr[0], (int)countNum, showStr[1]);
            return str;
        }
        else if (countNum > 0 && showStr.Length == 1)
        {
            str = string.Format("{0}[ff3333]{1}[-]",
                    showStr[0], (int)countNum);
            return str;
        }
        else if (countNum > 0 && showStr.Length == 0)
        {
            return ((int)countNum).ToString();
        }

        return showStr[0];
    }

    public string GetStringInfo(string str,string colorStr)
    {
        showStr = str.Split('&');
        // Same layout, but colorStr supplies the opening colour tag and countNum is printed with
        // its fraction rather than truncated.
        if (countNum > 0 && showStr.Length == 2)
        {
            str = string.Format("{0}{1}{2}[-]{3}", showStr[0], colorStr, countNum, showStr[1]);
            return str;
        }
        else if (countNum > 0 && showStr.Length == 1)
        {
            str = string.Format("{0}{1}{2}[-]", showStr[0], colorStr, countNum);
            return str;
        }
        else if (countNum > 0 && showStr.Length == 0)
        {
            return ((int)countNum).ToString();
        }
        return showStr[0];
    }
}
