using UnityEngine;
using System.Collections;
using System.Reflection;
using System;

public class StartAndroid : MonoBehaviour 
{
    #region 屬性

    WWW www;
    public static WWW uiWWW;
    Assembly assembly = null;
    #endregion

    #region 方法

    void Start () {
        StartCoroutine(loadScript());
    }

    IEnumerator loadScript()
    {
        // The file URL is built by hand from the streaming assets path, unless that already is a
        // URL (jar:file:// on Android), and the coroutine waits here until the load finishes before
        // the bundle is read.
        www = new WWW((Application.streamingAssetsPath.Contains("://") ? "" : "file:///") + Application.streamingAssetsPath + @"/Main.assetbundle");
        yield return www;

        AssetBundle bundle = www.assetBundle;
        UnityEngine.Object asset = bundle.mainAsset;
        Debug.Log(asset);
        TextAsset textAsset= asset as TextAsset;

        // The bundle's main asset must be a TextAsset whose bytes form an assembly; otherwise the
        // cast yields null and loading fails.
        assembly = Assembly.Load(textAsset.bytes);
        bundle.Unload(false);
        www.Dispose();
        Type[] types = assembly.GetExportedTypes();
        for (int i = 0; i < types.Length; i++)
        {
            Debug.Log(types[i].FullName);
        }
        // Type lookup must go through the loaded assembly, since Type.GetType only searches
        // already loaded assemblies.
        Type script = assembly.GetType("Main");
        Debug.Log(Type.GetType("Main"));
        gameObject.AddComponent(script);
    }

    #endregion
}
