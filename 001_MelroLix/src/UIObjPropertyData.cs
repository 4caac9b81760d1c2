/*
 * Holds a type number, -1 by default, and a display flag, true by default.
 */
using UnityEngine;

public class UIObjPropertyData: MonoBehaviour
{
    public int type = -1;
    public bool initDisplayFlag = true;
}
