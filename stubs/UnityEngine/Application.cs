// Stand-in for Unity's Application and PlayerPrefs: paths from UNITY_DATA_PATH and
// UNITY_PERSISTENT_PATH, and preferences kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Notify(string text, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(text, string.Empty, type);
            }
        }

        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? "Assets" : path).Replace('\\', '/');
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".assembly-csharp");
                }
                Directory.CreateDirectory(path);
                return Path.GetFullPath(path).Replace('\\', '/');
            }
        }
    }

    /// <summary>Preferences as "key=value" lines in persistentDataPath/PlayerPrefs.txt.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        prefs[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
                    }
                }
            }
            return prefs;
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// Reads and rewrites the whole file on every call, whereas Unity keeps preferences in
        /// memory and writes them on PlayerPrefs.Save or on quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }
    }
}
