// Stand-in for the Android device behind AndroidJavaClass and AndroidJavaObject: the only Java object
// is the current activity, which answers Call<T>(name) from Assets/Plugins/Android/activity.txt
// ("name=value" lines). An unknown class, field or method throws, as a missing Java member does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly Dictionary<string, string> answers = new Dictionary<string, string>();

        internal AndroidJavaObject(string file)
        {
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        answers[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }

        protected AndroidJavaObject()
        {
        }

        /// <summary>
        /// Arguments are ignored and the answer comes from the text file, whereas Unity invokes the
        /// Java method; a missing method throws InvalidOperationException here rather than Unity's
        /// AndroidJavaException.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            string value;
            if (!answers.TryGetValue(methodName, out value))
            {
                throw new InvalidOperationException("java.lang.NoSuchMethodError: " + methodName);
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer")
            {
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
            }
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName != "currentActivity" || typeof(T) != typeof(AndroidJavaObject))
            {
                throw new InvalidOperationException("java.lang.NoSuchFieldError: " + className + "." + fieldName);
            }
            return (T)(object)new AndroidJavaObject(Application.dataPath + "/Plugins/Android/activity.txt");
        }
    }
}
