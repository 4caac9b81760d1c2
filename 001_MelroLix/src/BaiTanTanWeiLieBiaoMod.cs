/*
 * References a role name label, an item table and an icon array for one entry.
 */
using UnityEngine;

public class BaiTanTanWeiLieBiaoMod : MonoBehaviour {
    public UILabel roleName;
    public UITable itemTabel;
    public GameObject[] icos;
}
