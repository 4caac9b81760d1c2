/*
 * Holds references to the widgets of an achievement notice window, including its star objects,
 * icons and reward label.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementNoticeData : MonoBehaviour {
    public GameObject windowOffsetObj;
    public UILabel achievementNameLbl;
    public List<GameObject> starList;
    public GameObject completedSpr;
    public UILabel achievementModelLbl;
    public GameObject achievementWindowBtnObj;
    public GameObject chengJiuIco;
    public GameObject naJieIco;
    public UILabel jiangLi;
}
