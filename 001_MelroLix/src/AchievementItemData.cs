/*
 * Holds widget references and cached navigation, map, panel and name values for one achievement
 * row; it has no behavior of its own.
 */
using UnityEngine;

public class AchievementItemData : MonoBehaviour {
    public UILabel targetLbl;
    public UILabel desLbl;
    public UISprite backgroundSpt;
    public int cacheNavType = -1;
    public UILabel awardLbl;
    public UILabel startCountLbl;
    public GameObject finishTipSpr;
    public int cacheNavPosX;
    public int cacheNavPosY;
    public int cacheMapId = -1;
    public int cachePanelId = -1;
    public string cacheAchievementName;
}
