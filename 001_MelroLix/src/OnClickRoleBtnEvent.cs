/*
 * Stores only a ButtonType integer on its GameObject; it has no behaviour.
 */
using UnityEngine;

public class OnClickRoleBtnEvent : MonoBehaviour
{
    public int ButtonType;
}
