/*
 * Holds inspector references, itemID and isBuy for one QiYuShopMod row; it has no behaviour.
 */
using UnityEngine;

public class QiYuShopMod : MonoBehaviour
{
    public GameObject buyBtn;
    public UILabel itemName;
    public GameObject item;
    public UILabel morey;
    public int itemID;
    public int isBuy;
    public UISprite moreyIco;
}
