/*
 * Holds an icon, a name label, npcID and shopType on a GameObject; it has no behaviour.
 */
using UnityEngine;

public class NpcFunctionData : MonoBehaviour
{
    public UISprite ico;
    public UILabel name;
    public int npcID;
    public int shopType;
}
