using UnityEngine;

/// <summary>
/// 窗口上方奖励道具基础属性组件
/// </summary>
public class YunBiaoItemData : MonoBehaviour
{
    /// <summary>
    /// 道具名称
    /// </summary>
    public UILabel nameLbl;

    /// <summary>
    /// 道具图标
    /// </summary>
    public UISprite iconSpt;
    /// <summary>
    /// 道具图标新
    /// </summary>
    public UITexture newiconSpt;
    
    /// <summary>
    /// 道具品质
    /// </summary>
    public UISprite qualitySpt;

    /// <summary>
    /// 道具数量
    /// </summary>
    public UILabel countLbl;

    /// <summary>
    /// 绑定标记
    /// </summary>
    public UISprite bindingSpt;

    /// <summary>
    /// 拖动Bar绑定标记
    /// </summary>
    public UISprite desSpt;

    /// <summary>
    /// 窗口右下角已解封标志对象
    /// </summary>
    public GameObject yiJieFengObj;

    /// <summary>
    /// 窗口右下角未解封标志对象
    /// </summary>
    public GameObject weiJieFengObj;

    /// <summary>
    /// 窗口右下角未解封标志文本对象
    /// </summary>
    public GameObject weiJieFengLblObj;

    /// <summary>
    /// 窗口右下角未解封VIP标志对象
    /// </summary>
    public GameObject weiJieFengVipObj;

    /// <summary>
    /// 窗口右下角未解封VIP等级标志对象
    /// </summary>
    public UISprite JieFengVipLevel;

    /// <summary>
    /// 锁标记
    /// </summary>
    public GameObject lockObj;

    /// <summary>
    /// 锁标记
    /// </summary>
    public GameObject clickLock;

    /// <summary>
    /// Lock state kept on the item so click handlers can read it without querying the data again.
    /// </summary>
    public bool cachedIsLock;

    /// <summary>
    /// 物品Id
    /// </summary>
    public int cachedItemId; 

    /// <summary>
    /// 物品索引
    /// </summary>
    public int cachedIndex;

    /// <summary>
    /// 解封费用
    /// </summary>
    public int cachedUnlockConsume;

    /// <summary>
    /// VIP等级
    /// </summary>
    public int cachedVipLevel;


    /// <summary>
    /// 道具价格
    /// </summary>
    public int cachedPrice;
}
