/*
 * Drives the highlight and icon effects of a role window with left and right groups of feature
 * buttons, each described by an OnClickBtn record. ControlEffectGuiDao swaps one group's icons
 * between back and effect sprites and sets isShowPlayIcon, which makes LateUpdate call
 * ResoulsRodBackIcon a few frames later. When a PlayIconScale animation finishes, PlayIconOver
 * maps its ButtonType to a record, switches that toggle on, and after overTime seconds playOver
 * raises playEffectOver with the type. CloseEffectInit returns every icon and effect to rest, then
 * runs an optional callback.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ZEngine;

public class RoleInfoWindowData : Window {
    #region Public variables
    #region 左侧ui属性
    public GameObject takePhotoBtn;
    public List<GameObject> greenPointList;
    public UIButtonScale ShowBtn;
    [System.Serializable]
    public class OnClickBtn
    {
        /// <summary>
        /// ControlEffectGuiDao shows backIcon or effectBackIcon, one of the pair at a time, while a
        /// group's effect is toggled. CloseEffectInit restores backIcon. effectBtnText is the
        /// toggle that PlayIconOver switches on.
        /// </summary>
        public GameObject button;
        public GameObject effectBackIcon;
        public UISprite backIcon;
        public UIToggle effectBtnText;
        public bool isOpen;
        public UISprite systemIcon;
        public GameObject lockSystemIcon;
        public GameObject redPointTip;
    }
    #endregion
    #region 点击播放动画

    /// <summary>
    /// RightLianEffect and LeftLianEffect must carry PlayCreateLianData, because CloseEffectInit
    /// closes it on both and resets their local rotation.
    /// </summary>
    public GameObject OnClickRightEffect;
    public GameObject OneRightEffect;
    public GameObject TwoRightEffect;
    public GameObject ThreeRightEffect;
    public GameObject RightLianEffect;
    public GameObject RightGuiDaoEffect;
    public GameObject RightGuiDaoGuangEffect;//后来添加的归到的光四个角

    public delegate void OnPlayEffectOver(int clickType);
    /// <summary>
    /// Raised by playOver with currType, overTime seconds after PlayIconOver.
    /// </summary>
    public OnPlayEffectOver playEffectOver;//播放完毕事件

    public GameObject OnClickLeftEffect;
    public GameObject OneLeftEffect;
    public GameObject TwoLeftEffect;
    public GameObject TreeLeftEffect;
    public GameObject LeftLianEffect;
    public GameObject LeftGuiDaoEffect;
    public GameObject LeftGuiDaoGuangEffect;//后来添加的归到的光四个角
    #endregion
    #region 人物中间显示区域
    [System.Serializable]
    public class MiddleAreaInfo
    {
        public GameObject Panel;
        public GameObject Model;

        public GameObject PhotoCtrl;//拍照处理脚本的节点
        public UILabel RoleName;//人物名称
        public UILabel RoleLev;//人物等级
        public GameObject shaLuObj;//杀戮开关值
        public UILabel shaLuNum;
    }
    public MiddleAreaInfo MidInfo;
    #endregion
    #region 右侧按钮事件
    public OnClickBtn zuoqi;
    public OnClickBtn douyi;
    public OnClickBtn douhun;
    public OnClickBtn yihuo;
    public OnClickBtn zhuangbei;
    
    //新加
    public OnClickBtn liandan;//神炉，，，炼
    public OnClickBtn zhenbao;
    public OnClickBtn jiazu;
    public OnClickBtn jineng;
    public OnClickBtn haoyou;
    public OnClickBtn beibao;
    public OnClickBtn jiehun;
    //左侧按钮属性(按钮大小:140 像素)
    public OnClickBtn najie;
    public OnClickBtn baike;
    public OnClickBtn richang;
    public OnClickBtn shenwu;
    public OnClickBtn chengjiu;
    public OnClickBtn spagirism;
    public OnClickBtn zuwen;
    public OnClickBtn xuemai;
    public OnClickBtn renwu;
    public OnClickBtn shenZhuang;
    
    #endregion

    #region 播放动画的用到的脚本
    public GameObject MovieLeftBtn;
    public GameObject MovieRightBtn;
    #endregion
    #region 帮助(在里面改数据)和兰溪池的交互(目前屏蔽)
    //提示界面
    public GameObject najieCanLotteryTip;   //那戒能抽奖提示图标
    #endregion
    #endregion

    #region private
    /// <summary>
    /// Backing field for IsPlayIng. Within this class, only CloseEffectInit writes it, setting it
    /// false.
    /// </summary>
    private bool _isPlayIng;

    public Transform RightPoint; //右边四个角的路径点

    public Transform LeftPoint;//左边四个角的路径点
    #endregion
    #region 图标动画
    /// <summary>
    /// ButtonType of the most recently finished icon animation. PlayIconOver sets it and playOver
    /// reports it.
    /// </summary>
    public int currType;
    /// <summary>
    /// Set by ControlEffectGuiDao; LateUpdate clears it after the delayed sprite refresh.
    /// </summary>
    private bool isShowPlayIcon = false;
    public List<GameObject> playIcons;
    /// <summary>
    /// Icon whose animation finished last. CloseEffectInit calls ClosePlayIconEffect on it, so
    /// PlayIconOver must have run before a close.
    /// </summary>
    private PlayIconScale CurrPlayIcon;
    public GameObject diZuoeffParObj;//底座特效
    public GameObject rightSelectEffParObj;//右侧选中特效
    public GameObject rightLiuGuangEffParObj;//右侧流光特效
    public GameObject rightCircleEffParObj;//右侧圆圈特效
    public GameObject leftSelectEffParObj;//左侧选中特效
    public GameObject leftLiuGuangEffParObj;//左侧流光特效
    public GameObject leftCircleEffParObj;//左侧圆圈特效
    public GameObject rightJieMianParObj;//右侧界面特效
    public GameObject leftJieMianParObj;//左侧界面特效

    #endregion

    public UIScrollView leftVew;
    public UIScrollView rightVew;


    public float scaleTime=0.2f;
    public float upScaleTime=0.1f;
    public float onePlayStage=0.01f;//上回来了
    public float twoPlayStage=0.01f;//动，旋转

    public float threePlayStage=0.01f;//下放大

    public float openTime=0.6f;
    public float rotateTime=0.1f;
    public float oneTime=0.02f;
    public float twoTime=0.02f;
    public float threeTime=0.02f;
    public float overTime=1f;

    public delegate void OnCloseRoleEffect();

    /// <summary>
    /// Counts LateUpdate frames while isShowPlayIcon is set.
    /// </summary>
    private int refreshDelayFrames;
    protected override void Awake()
    {
        base.Awake();
        
    }
    /// <summary>
    /// Gives every PlayIconScale in playIcons a reference to this window. Each entry must carry
    /// that component.
    /// </summary>
    public void InitPlayIconsData() 
    {
        for (int i = 0; i < playIcons.Count; i++)
        {
            playIcons[i].GetComponent<PlayIconScale>().setData(this);
        }
    }

    public bool IsPlayIng
    {
        get { return this._isPlayIng; }
        set { this._isPlayIng = value; }
    }

    /// <summary>
    /// After ControlEffectGuiDao sets isShowPlayIcon, the counter runs from 1 to 5 across
    /// LateUpdate calls. On 5 it resets, marks all back icons changed and clears the flag. A new
    /// ControlEffectGuiDao call during the wait continues the count rather than restarting it.
    /// </summary>
    void LateUpdate() 
    {
        if (isShowPlayIcon)
        { 
            refreshDelayFrames++;
            if (refreshDelayFrames == 5)
            {
                refreshDelayFrames = 0;
                this.ResoulsRodBackIcon();
                isShowPlayIcon = false;
            }
        }
    }
    /// <summary>
    /// Resets both groups. It hides the circle and LiuGuang effect roots, shows each back icon at
    /// its sprite's native pixel size, and hides each effect icon. Then it closes both chain
    /// effects and returns them to identity rotation, clears IsPlayIng, and finally calls
    /// closeEffect if one was given.
    /// </summary>
    public void CloseEffectInit(OnCloseRoleEffect closeEffect) 
    {
        CurrPlayIcon.ClosePlayIconEffect();
        this.rightCircleEffParObj.SetActive(false);
        this.rightLiuGuangEffParObj.SetActive(false);
        //右边
        this.zhenbao.backIcon.gameObject.SetActive(true);
        this.zhenbao.backIcon.MakePixelPerfect();
        this.zhenbao.effectBackIcon.gameObject.SetActive(false);

        this.jiazu.backIcon.gameObject.SetActive(true);
        this.jiazu.backIcon.MakePixelPerfect();
        this.jiazu.effectBackIcon.gameObject.SetActive(false);

        this.jineng.backIcon.gameObject.SetActive(true);
        this.jineng.backIcon.MakePixelPerfect();
        this.jineng.effectBackIcon.gameObject.SetActive(false);

        this.haoyou.backIcon.gameObject.SetActive(true);
        this.haoyou.backIcon.MakePixelPerfect();
        this.haoyou.effectBackIcon.gameObject.SetActive(false);

        this.beibao.backIcon.gameObject.SetActive(true);
        this.beibao.backIcon.MakePixelPerfect();
        this.beibao.effectBackIcon.gameObject.SetActive(false);

        this.jiehun.backIcon.gameObject.SetActive(true);
        this.jiehun.backIcon.MakePixelPerfect();
        this.jiehun.effectBackIcon.gameObject.SetActive(false);

        this.richang.backIcon.gameObject.SetActive(true);
        this.richang.backIcon.MakePixelPerfect();
        this.richang.effectBackIcon.gameObject.SetActive(false);

        this.baike.backIcon.gameObject.SetActive(true);
        this.baike.backIcon.MakePixelPerfect();
        this.baike.effectBackIcon.gameObject.SetActive(false);

        this.xuemai.backIcon.gameObject.SetActive(true);
        this.xuemai.backIcon.MakePixelPerfect();
        this.xuemai.effectBackIcon.gameObject.SetActive(false);

        //左边
        this.leftCircleEffParObj.SetActive(false);
        this.leftLiuGuangEffParObj.SetActive(false);

        this.douhun.backIcon.gameObject.SetActive(true);
        this.douhun.backIcon.MakePixelPerfect();
        this.douhun.effectBackIcon.gameObject.SetActive(false);
        
        this.zhuangbei.backIcon.gameObject.SetActive(true);
        this.zhuangbei.backIcon.MakePixelPerfect();
        this.zhuangbei.effectBackIcon.gameObject.SetActive(false);

        this.yihuo.backIcon.gameObject.SetActive(true);
        this.yihuo.backIcon.MakePixelPerfect();
        this.yihuo.effectBackIcon.gameObject.SetActive(false);

        this.douyi.backIcon.gameObject.SetActive(true);
        this.douyi.backIcon.MakePixelPerfect();
        this.douyi.effectBackIcon.gameObject.SetActive(false);

        this.zuoqi.backIcon.gameObject.SetActive(true);
        this.zuoqi.backIcon.MakePixelPerfect();
        this.zuoqi.effectBackIcon.gameObject.SetActive(false);

        this.liandan.backIcon.gameObject.SetActive(true);
        this.liandan.backIcon.MakePixelPerfect();
        this.liandan.effectBackIcon.gameObject.SetActive(false);

        this.najie.backIcon.gameObject.SetActive(true);
        this.najie.backIcon.MakePixelPerfect();
        this.najie.effectBackIcon.gameObject.SetActive(false);

        this.chengjiu.backIcon.gameObject.SetActive(true);
        this.chengjiu.backIcon.MakePixelPerfect();
        this.chengjiu.effectBackIcon.gameObject.SetActive(false);

        this.shenwu.backIcon.gameObject.SetActive(true);
        this.shenwu.backIcon.MakePixelPerfect();
        this.shenwu.effectBackIcon.gameObject.SetActive(false);

        this.spagirism.backIcon.gameObject.SetActive(true);
        this.spagirism.backIcon.MakePixelPerfect();
        this.spagirism.effectBackIcon.gameObject.SetActive(false);

        this.zuwen.backIcon.gameObject.SetActive(true);
        this.zuwen.backIcon.MakePixelPerfect();
        this.zuwen.effectBackIcon.gameObject.SetActive(false);

        this.shenZhuang.backIcon.gameObject.SetActive(true);
        this.shenZhuang.backIcon.MakePixelPerfect();
        this.shenZhuang.effectBackIcon.gameObject.SetActive(false);


        //左右边框
        this.renwu.backIcon.gameObject.SetActive(true);
        this.renwu.backIcon.MakePixelPerfect();
        this.renwu.effectBackIcon.gameObject.SetActive(false);
    
        LeftLianEffect.GetComponent<PlayCreateLianData>().CloseEffectEvent();
        RightLianEffect.GetComponent<PlayCreateLianData>().CloseEffectEvent();
        RightLianEffect.GetComponent<PlayCreateLianData>().CloseEffectEvent();
        LeftLianEffect.GetComponent<PlayCreateLianData>().CloseEffectEvent();
        RightLianEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        LeftLianEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        
        // Cleared only after every visual reset, with the caller's callback running last.
        IsPlayIng = false;
        if (closeEffect != null)
        {
            closeEffect();
        }
    }
    /// <summary>
    /// 控制归到光部分单个图标的显示
    /// </summary>
    public void ControlEffectGuiDao(int index,bool isShowEffect) 
    {
        if (index == 2)
        {//按下的是右边
            if (this.rightCircleEffParObj == null)
            {
                return;
            }
            this.rightCircleEffParObj.SetActive(isShowEffect);
            this.rightLiuGuangEffParObj.SetActive(isShowEffect);
            //右边
            this.zhenbao.backIcon.gameObject.SetActive(!isShowEffect);
            this.zhenbao.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.jiazu.backIcon.gameObject.SetActive(!isShowEffect);
            this.jiazu.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.jineng.backIcon.gameObject.SetActive(!isShowEffect);
            this.jineng.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.haoyou.backIcon.gameObject.SetActive(!isShowEffect);
            this.haoyou.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.beibao.backIcon.gameObject.SetActive(!isShowEffect);
            this.beibao.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.jiehun.backIcon.gameObject.SetActive(!isShowEffect);
            this.jiehun.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.richang.backIcon.gameObject.SetActive(!isShowEffect);
            this.richang.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.baike.backIcon.gameObject.SetActive(!isShowEffect);
            this.baike.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.chengjiu.backIcon.gameObject.SetActive(!isShowEffect);
            this.chengjiu.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.xuemai.backIcon.gameObject.SetActive(!isShowEffect);
            this.xuemai.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.renwu.backIcon.gameObject.SetActive(!isShowEffect);
            this.renwu.effectBackIcon.gameObject.SetActive(isShowEffect);
        }
        else if (index == 1)
        {//按下的是左边的
            if (this.leftCircleEffParObj == null)
            {
                return;
            }
            this.leftCircleEffParObj.SetActive(isShowEffect);
            this.leftLiuGuangEffParObj.SetActive(isShowEffect);
            //左边

            this.douhun.backIcon.gameObject.SetActive(!isShowEffect);
            this.douhun.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.zhuangbei.backIcon.gameObject.SetActive(!isShowEffect);
            this.zhuangbei.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.yihuo.backIcon.gameObject.SetActive(!isShowEffect);
            this.yihuo.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.douyi.backIcon.gameObject.SetActive(!isShowEffect);
            this.douyi.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.zuoqi.backIcon.gameObject.SetActive(!isShowEffect);
            this.zuoqi.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.liandan.backIcon.gameObject.SetActive(!isShowEffect);
            this.liandan.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.najie.backIcon.gameObject.SetActive(!isShowEffect);
            this.najie.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.shenwu.backIcon.gameObject.SetActive(!isShowEffect);
            this.shenwu.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.spagirism.backIcon.gameObject.SetActive(!isShowEffect);
            this.spagirism.effectBackIcon.gameObject.SetActive(isShowEffect);

            this.zuwen.backIcon.gameObject.SetActive(!isShowEffect);
            this.zuwen.effectBackIcon.gameObject.SetActive(isShowEffect);


            this.shenZhuang.backIcon.gameObject.SetActive(!isShowEffect);
            this.shenZhuang.effectBackIcon.gameObject.SetActive(isShowEffect);
        }
        // Makes LateUpdate call ResoulsRodBackIcon on its fifth pass from here.
        isShowPlayIcon = true;
    }

    /// <summary>
    /// Marks every button's backIcon as changed so NGUI redraws it. LateUpdate calls this after
    /// icon visibility was toggled.
    /// </summary>
    public void ResoulsRodBackIcon() 
    {
        //左边
        this.douhun.backIcon.MarkAsChanged();

        this.zhuangbei.backIcon.MarkAsChanged();

        this.yihuo.backIcon.MarkAsChanged();

        this.douyi.backIcon.MarkAsChanged();

        this.zuoqi.backIcon.MarkAsChanged();

        this.liandan.backIcon.MarkAsChanged();

        this.najie.backIcon.MarkAsChanged();

        this.baike.backIcon.MarkAsChanged();
        //右边
        this.zhenbao.backIcon.MarkAsChanged();

        this.jiazu.backIcon.MarkAsChanged();

        this.jineng.backIcon.MarkAsChanged();

        this.haoyou.backIcon.MarkAsChanged();

        this.beibao.backIcon.MarkAsChanged();

        this.jiehun.backIcon.MarkAsChanged();

        this.richang.backIcon.MarkAsChanged();
        //左右
        this.shenwu.backIcon.MarkAsChanged();
        this.spagirism.backIcon.MarkAsChanged();
        this.zuwen.backIcon.MarkAsChanged();
        this.xuemai.backIcon.MarkAsChanged();
        this.chengjiu.backIcon.MarkAsChanged();
        this.renwu.backIcon.MarkAsChanged();
        this.shenZhuang.backIcon.MarkAsChanged();
    }
    /// <summary>
    /// 玩动画播放完事件
    /// </summary>
    /// <param name="play"></param>
    public void PlayIconOver(PlayIconScale play) 
    {
        if (play == null || play.gameObject == null) 
        {
            return;
        }
        OnClickRoleBtnEvent data = play.gameObject.GetComponent<OnClickRoleBtnEvent>();
        if (data == null)
        {
            return;
        }
        int clickType = data.ButtonType;
        CurrPlayIcon = play;
        currType = clickType;
        // Mapping: zuoqi 1, zhuangbei 2, haoyou 3, douhun 4, yihuo 5, douyi 6, jineng 7, jiazu 8,
        // beibao 9, zhenbao 10, jiehun 11, richang 12, najie 13, liandan 14, baike 15, shenwu 16,
        // chengjiu 17, spagirism 18, zuwen 19, xuemai 20, renwu 21, shenZhuang 22. Any other type
        // only schedules playOver.
        switch (clickType)
        {
            case 1:
                if (this.zuoqi != null)
                {
                    this.zuoqi.effectBtnText.value = true;
                }
                break;
            case 2:
                if(this.zhuangbei!=null)
                this.zhuangbei.effectBtnText.value = true;
                break;
            case 3:
                if (this.haoyou != null)
                this.haoyou.effectBtnText.value = true;
                break;
            case 4:
                if (this.douhun != null)
                this.douhun.effectBtnText.value = true;
                break;
            case 5:
                if (this.yihuo != null)
                this.yihuo.effectBtnText.value = true;
                break;
            case 6:
                if (this.douyi != null)
                this.douyi.effectBtnText.value = true;
                break;
            case 7:
                if (this.jineng != null)
                this.jineng.effectBtnText.value = true;
                break;
            case 8:
                if (this.jiazu != null)
                this.jiazu.effectBtnText.value = true;
                break;
            case 9:
                if (this.beibao != null)
                this.beibao.effectBtnText.value = true;
                break;
            case 10:
                if (this.zhenbao != null)
                this.zhenbao.effectBtnText.value = true;
                break;
            case 11:
                if (this.jiehun != null)
                this.jiehun.effectBtnText.value = true;
                break;
            case 12:
                if (this.richang != null)
                this.richang.effectBtnText.value = true;
                break;
            case 13:
                if (this.najie != null)
                this.najie.effectBtnText.value = true;
                break;
            case 14:
                if (this.liandan != null)
                this.liandan.effectBtnText.value = true;
                break;
            case 15:
                if (this.baike != null)
                this.baike.effectBtnText.value = true;
                break;
            case 16:
                if (this.shenwu != null)
                this.shenwu.effectBtnText.value = true;
                break;
            case 17:
                if (this.chengjiu != null)
                this.chengjiu.effectBtnText.value = true;
                break;
            case 18:
                if (this.spagirism != null)
                this.spagirism.effectBtnText.value = true;
                break;
            case 19:
                if (this.zuwen != null)
                this.zuwen.effectBtnText.value = true;
                break;
            case 20:
                if (this.xuemai != null)
                this.xuemai.effectBtnText.value = true;
                break;
            case 21:
                if (this.renwu != null)
                this.renwu.effectBtnText.value = true;
                break;
            case 22:
                if (this.shenZhuang != null)
                this.shenZhuang.effectBtnText.value = true;
                break;
        }
        // Invoke looks the method up by name, so renaming playOver would stop the delayed
        // callback. overTime defaults to one second.
        Invoke("playOver", this.overTime);
    }
    /// <summary>
    /// Reads currType when it fires. A second PlayIconOver within overTime therefore changes the
    /// type reported by the earlier scheduled call too.
    /// </summary>
    private void playOver() 
    {
        if (this.playEffectOver!=null)
        { 
            this.playEffectOver(this.currType);
        }
    }
}
