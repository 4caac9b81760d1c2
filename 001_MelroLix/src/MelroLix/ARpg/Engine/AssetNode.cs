/*
 * Defines the load-finished and progress callbacks, and OnLoadOverInfo, which stores a finished
 * load's path, object, parameter and pool flag so the callback can be invoked later.
 */
using UnityEngine;
using System;

namespace MelroLix.ARpg.Engine
{
    public class AssetNode
    {
        public OnLoadOver onLoadOver;

        public OnLoadProgress onLoadProgress;

        public delegate void OnLoadOver(string path, UnityEngine.Object obj, object parameter, 
            bool isPoolRes);

        public delegate void OnLoadProgress(float progress);
    }

    public class OnLoadOverInfo
    {
        public string path;
        public UnityEngine.Object obj;
        public object parameter;
        public bool isPoolRes;
        public AssetNode.OnLoadOver loadOver;

        public OnLoadOverInfo(string path, UnityEngine.Object obj, object parameter, 
			bool isPoolRes, AssetNode.OnLoadOver loadOver)
        {
            this.path = path;
            this.obj = obj;
            this.parameter = parameter;
            this.isPoolRes = isPoolRes;
            this.loadOver = loadOver;
        }

        /// <summary>
        /// Delivers at most once: the callback is cleared after it runs and obj is released, so a
        /// repeat call invokes nothing.
        /// </summary>
        public void OnLoadOver()
        {
            if (loadOver != null) 
            {
                loadOver (path, obj, parameter, isPoolRes);
				loadOver = null;
            }
			obj = null;
        }

    }
}
