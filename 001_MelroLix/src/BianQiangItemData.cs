/*
 * Index, type and widget references for one entry with a name, description, number and start
 * button.
 */
using UnityEngine;

public class BianQiangItemData : MonoBehaviour {
    public int index;
    public int type;

    public UILabel sysName;
    public UILabel sysDes;
    public UILabel sysNum;
    public GameObject startBtn;
    public UISprite btnBackGround;
}
