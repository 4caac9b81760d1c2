/*
 * Tags an object with a mount point type and a bStandard flag that defaults to false. The type is
 * stored as a plain int that matches a T_MOUNTPOIN value.
 */
using UnityEngine;

namespace MelroLix.ARpg.Engine
{
public class TSSpriteMountPointType : MonoBehaviour 
{
	public enum T_MOUNTPOIN 
	{
		E_NONE		   = 0,
        E_HEAD         = 1,
		E_LEFTHAND     = 2,
		E_RIGHTHAND    = 3,
		E_WEAPON       = 4,
		E_FLOOT        = 5,
		E_CHEST        = 6,
		E_LEFTARM      = 7,
		E_RIGHTARM     = 8,
		E_HUM          = 9,
		E_EFFECT1      = 10,
		E_EFFECT2      = 11,
        E_EFFECT3      = 12,
        E_EFFECT4      = 13,
        E_EFFECT5      = 14,
	}
	public int  eMountPointType;
    public bool bStandard = false;// 是否在标准Animation场景播放的
}
}
