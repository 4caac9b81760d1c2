using UnityEngine;

/// <summary>
/// 窗口左侧地图选择条组件
/// </summary>
public class WorldMapPointItemData : MonoBehaviour
{
    /// <summary>
    /// 地图名称
    /// </summary>
    public UILabel mapName;

    /// <summary>
    /// 地图等级
    /// </summary>
    public UILabel mapLevel;

    /// <summary>
    /// 自己位置标记
    /// </summary>
    public GameObject mySelfPoint;

    /// <summary>
    /// 地图Id
    /// </summary>
    public int mapId;

    /// <summary>
    /// 地图选择框
    /// </summary>
    public GameObject tipSelect;
}
