/*
 * Holds the labels, rank sprite and button objects of one ranking row for other code to fill and
 * toggle.
 */
using UnityEngine;

public class RankingItemData : MonoBehaviour
{
    public UISprite rankingIdSpt;
    public UILabel rankingIdLbl;
    public UILabel playerNameLbl;
    public UILabel valueLbl;
    public UILabel designationLbl;
    public GameObject copyNameBtnObj;
    public GameObject privateChatBtnObj;
    public GameObject propertiesBtnObj;
    public GameObject childObj;
    public GameObject childOpenObj;
}
