using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local text table: InitLocalText loads Resources/LocalText ("key=text" lines), GetText gives
/// the text of a key, or the key itself when the table has none.
/// </summary>
public class StringUtil
{
    static Dictionary<string, string> localText = new Dictionary<string, string>();

    public static void InitLocalText()
    {
        localText = new Dictionary<string, string>();
        TextAsset table = Resources.Load("LocalText") as TextAsset;
        if (table == null)
        {
            Debug.LogWarning("LocalText table not found");
            return;
        }
        foreach (string line in table.text.Replace("\r", string.Empty).Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                localText[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        }
    }

    public static string GetText(string key)
    {
        string text;
        return localText.TryGetValue(key, out text) ? text : key;
    }
}
