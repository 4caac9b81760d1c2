/*
 * Holds a toggle, labels, sprites, buttons and an id for one list entry; it has no behaviour.
 */
using UnityEngine;

public class QiYuTanBaoListMod : MonoBehaviour
{
    public GameObject backBtn;
    public UIToggle toggle;
    public int id;
    public GameObject jinKey;
    public UILabel nameLabel;
    public UISprite keyIco;
    public UILabel timeString;
    public UISprite zhiYeIco;
}
