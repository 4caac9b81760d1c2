/*
 * Combat events come as enter/exit pairs: each even value opens a window, and the next odd value
 * closes it.
 */
namespace MelroLix.ARpg.Engine
{
    public enum ECOMBAT_TYPE
    {
        E_ACTIONENTER = 0,//!< 动画进入
        E_ACTIONEXIT  = 1,           //!< 动画进出
        E_HURTSTART   = 2,           //!< 受击判定进入
        E_HURTEND     = 3,           //!< 受击判定进出
            
        E_HITFRAMESTART = 4,         //!< 击帧进入
        E_HITFRAMEEND   = 5,         //!< 击帧进出		
    }
}
