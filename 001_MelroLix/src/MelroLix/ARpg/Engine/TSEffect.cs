/*
 * Drives a spawned effect object. On start it can copy the source object's rotation and schedule
 * its own hiding. Each frame, unless it is marked as sitting on its target, it moves toward
 * TargObject at fFlySpeed until the next step would reach it. The destroy handler is static, so
 * every auto-destroying effect fires that same shared callback.
 */
using UnityEngine;
using MelroLix.ARpg.Engine;

namespace MelroLix.ARpg.Engine
{
    public class TSEffect : MonoBehaviour 
    {
        public delegate void DestroyDelegate();
        public bool bFollow;
        public int nMountPointIndex;
        public float fTime = 3.0f;   
        public bool bAutoDestory;

        public bool bFly;
        public bool bUseTime;
        public float fFlyTime;
        public float fFlySpeed;
        bool bIsFromPlayerDir = true;
        public bool bIsOnTarg = false;
        public bool IsFromPlayerDir
        {
            get { return bIsFromPlayerDir; }
            set { bIsFromPlayerDir = value; }
        }

        private GameObject fromPlayerObj = null;

        public GameObject FromPlayerObj
        {
            get { return fromPlayerObj; }
            set { fromPlayerObj = value; }
        }

        public GameObject TargObject;
        public static DestroyDelegate destroy = null;

        void Start() 
        {
            // Only effects placed on the target take the source object's rotation; flying effects
            // keep their spawn rotation.
            if (bIsOnTarg && bIsFromPlayerDir && fromPlayerObj != null && TargObject != null)
            {
                Vector3 target = fromPlayerObj.transform.position - TargObject.transform.position;
                this.transform.rotation = fromPlayerObj.transform.rotation;
            }
            if (bAutoDestory)
            {
                Invoke("HideGameObject", fTime);
                // The callback fires 0.1 seconds before the hide, so with fTime 3 it runs at 2.9 s
                // and the object hides at 3 s.
                Invoke("DestroyEnd", fTime-0.1f);
            }
        }
        void DestroyEnd()
        {
            if (TSEffect.destroy != null)
            {
                TSEffect.destroy();
            }
        }
        void HideGameObject()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            // Flying needs a target and is skipped for on-target effects; bUseTime picks UseTime
            // over speed-based movement.
            if (null != TargObject && !bIsOnTarg)
            {
                if (bUseTime)
                {
                    UseTime();
                }
                else
                {
                    UseSpeed();
                }
            }
        }

        void UseTime()
        {
           
        }

        //以速度已知的情况下移动
        void UseSpeed()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            Vector3 vDir = TargObject.transform.position - gameObject.transform.position;
            vDir.Normalize();

            vDir = vDir * fFlySpeed * Time.deltaTime;
            // The step length is fFlySpeed times frame time, so 10 × 0.02 gives 0.2. If the target
            // is then 0.15 away, the effect hides instead of overshooting.
            float fDeltaLen = vDir.magnitude;

            //距离小于条移动的距离， 就直接消除
            if (Vector3.Distance(gameObject.transform.position, TargObject.transform.position) < fDeltaLen)
            {
                HideGameObject();
            }
            else
            {
                gameObject.transform.position += vDir;
            }

        }
    }
}
