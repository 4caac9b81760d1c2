/*
 * Holds shake settings as inspector-editable fields with no behaviour of its own; by default only
 * the z axis flag is set.
 */
using UnityEngine;

namespace MelroLix.ARpg.Engine
{
    /// <summary>
    /// 震动使用类
    /// </summary>
    public class TShake : MonoBehaviour
    {

        public float fMaxShake = 1.2f;

        public float ShakeTimeKeep = 0.3f;

        public float fDelayTime = 0;
        public float fShakeNum = 60;
        public int ShuaiJianXiShu = 3;

        public bool x = false;
        public bool y = false;
        public bool z = true;
    }
}
