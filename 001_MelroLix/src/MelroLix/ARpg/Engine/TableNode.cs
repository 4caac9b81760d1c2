/*
 * Pairs a table path with a text callback and a caller object; OnTableLoadOver hands the loaded
 * text plus that object to the current callback.
 */
using UnityEngine;

namespace MelroLix.ARpg.Engine
{
    public class TableNode
    {
		public OnLoadOver onLoadOver;
		public WWW www;
        private string path;
        private object obj;

        public string Path
        {
            get { return path; }
        }

        public TableNode(string path, OnLoadOver onLoadOver, object obj)
        {
            this.path = path;
            this.onLoadOver = onLoadOver;
            this.obj = obj;
        }

        /// <summary>
        /// Replaces only the callback; the object from the constructor stays.
        /// </summary>
        public void SetInfo(OnLoadOver onLoadOver)
        {
            this.onLoadOver = onLoadOver;
        }


        public void OnTableLoadOver(string text)
        {
            if (onLoadOver != null)
            {
                onLoadOver(text, obj);
            }
        }

        public delegate void OnLoadOver(string text, object obj);
    }
}
