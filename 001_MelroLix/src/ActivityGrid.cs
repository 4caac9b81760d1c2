/*
 * Widget references for one activity cell: open and closed states, label, icons.
 */
using UnityEngine;

public class ActivityGrid : MonoBehaviour {
    public GameObject openState;
    public GameObject closeState;
    public UILabel tiemNum;
    public UISprite tipsStar;

    public GameObject DoubleRewardIcon;
}
