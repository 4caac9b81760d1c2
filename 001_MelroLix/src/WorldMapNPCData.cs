using UnityEngine;

/// <summary>
/// 窗口右下角寻路NPC组件
/// </summary>
public class WorldMapNPCData : MonoBehaviour
{
    /// <summary>
    /// NPC名称
    /// </summary>
    public UILabel npcNameLbl;

    /// <summary>
    /// NPC坐标X
    /// </summary>
    public int x;

    /// <summary>
    /// NPC坐标Y
    /// </summary>
    public int y;

    /// <summary>
    /// MAPID
    /// </summary>
    public int mapId;

    /// <summary>
    /// NPC名称
    /// </summary>
    public string npcName;
}
