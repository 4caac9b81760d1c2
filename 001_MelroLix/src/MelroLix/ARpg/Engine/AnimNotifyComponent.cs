/*
 * Receives animation events and passes them on to subscribers. Unity's animation event system
 * finds each private method by name, and each one raises the matching Action if one is set and
 * does nothing otherwise. The six parameterless combat methods map to ECOMBAT_TYPE values, and the
 * string methods pass the event's string argument on unchanged.
 */
using UnityEngine;
using System;
namespace MelroLix.ARpg.Engine
{
    public class AnimNotifyComponent : MonoBehaviour
    {
        /// <summary>
        /// Assigning with = keeps a single subscriber; += adds more.
        /// </summary>
        public Action<ECOMBAT_TYPE> OnCombatEvent;   //战斗，动作，逻辑等事件
        public Action<string> OnPlayEffectEvent;   //播放特效
        public Action<string> OnEndPlayEffectEvent;  //停止特效
        public Action<string> OnPlaySoundEvent;    //播放声音
        public Action<string> OnEndPlaySoundEvent;   //停止声音
        public Action<string> OnPlayWeaponAnimationEvent; //播放武器动作

        /// <summary>
        /// Renaming any of these methods breaks every animation event that names it, since Unity
        /// matches events to methods by name; that is also why they can stay private.
        /// </summary>
        private void ActionEnter()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_ACTIONENTER);
            }
        }
        private void ActionExit()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_ACTIONEXIT);
            }
        }
        private void HurtStart()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_HURTSTART);
            }
        }
        private void HurtEnd()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_HURTEND);
            }
        }
        private void HitFrameStart()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_HITFRAMESTART);
            }
        }
        private void HitFrameEnd()
        {
            if (OnCombatEvent != null)
            {
                OnCombatEvent(ECOMBAT_TYPE.E_HITFRAMEEND);
            }
        }
        /// <summary>
        /// The string is passed on exactly as it arrives from the event, without parsing.
        /// </summary>
        private void PlayEffect(string strEffectAgs)
        {
            if (OnPlayEffectEvent != null)
            {
                OnPlayEffectEvent(strEffectAgs);
            }
        }
        private void EndPlayEffect(string strEffectAgs)
        {
            if (OnEndPlayEffectEvent != null)
            {
                OnEndPlayEffectEvent(strEffectAgs);
            }
        }
        private void PlaySound(string strSoundAgs)
        {
            if (OnPlaySoundEvent != null)
            {
                OnPlaySoundEvent(strSoundAgs);
            }
        }
        private void EndPlaySound(string strSoundAgs)
        {
            if (OnEndPlaySoundEvent != null)
            {
                OnEndPlaySoundEvent(strSoundAgs);
            }
        }
        private void PlayWeaponEffect(string strEffectAgs)
        {
            if (OnPlayWeaponAnimationEvent != null)
            {
                OnPlayWeaponAnimationEvent(strEffectAgs);
            }
        }
        /// <summary>
        /// Empty, so root motion events are accepted without any effect.
        /// </summary>
        private void RootMotionStart()
        {
        }
        private void RootMotionEnd()
        {
        }


        
    }
}
