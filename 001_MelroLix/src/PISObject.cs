/*
 * Loads a scene prefab into this object three seconds after start, through GlobeBriage's
 * LoadAsset_Scene, if its renderLevel does not exceed the current quality level. OnLoadOver
 * instantiates the result as a child at the local origin, copies the layer, and applies a lightmap
 * index and offset. The top object takes this component's values, and each descendant renderer
 * takes the entry stored under its name in the serialized lightmpaDict. unload releases the asset
 * and destroys that child.
 */
using System.Collections;  

using System.Collections.Generic;  
  
using UnityEngine;
[System.Serializable]
public class lightmapInfo
{
    public string name;
    public int intdex;
    public Vector4 offset;
}
[System.Serializable]
public class lightmpaDict
{
    [SerializeField]
    private List<lightmapInfo> dict; 
   
    public  List<lightmapInfo> Dict()
    {
        if(null == dict)
            dict = new List<lightmapInfo>();
        return dict ;
    }
    /// <summary>
    /// Contains uses reference equality, since lightmapInfo does not override Equals, so two
    /// separate entries with the same name can both be added.
    /// </summary>
    public void setInfo(lightmapInfo value)
    {
        if (!Dict().Contains(value))
        {
            Dict().Add(value);
        }
    }
    /// <summary>
    /// A linear scan that returns the first entry with that name, or null when none matches.
    /// </summary>
    public lightmapInfo getInfo(string name)
    {
        for (int i = 0; i < Dict().Count; i++)
        {
            if (Dict()[i].name == name)
                return Dict()[i];
        }

        return null;
    }
}

public class PISObject : MonoBehaviour
{
    [SerializeField] private string prefabpath;

    [SerializeField] public int lightmapindex;

    [SerializeField] public Vector4 lightmapoffset;
    [SerializeField] public int renderLevel;

    [SerializeField] private lightmpaDict dict;
    public string InPrefabPath
    {
        get{return prefabpath;}
        // Strips the resource prefix and extension, e.g. "Assets/Resources/Res/a/b.prefab" becomes
        // "a/b".
        set { prefabpath = value.Replace("Assets/Resources/Res/", string.Empty).Replace(".prefab", string.Empty); }
    }
    public lightmpaDict Dict
    {
        get
        {
            if (null == dict)
                dict = new lightmpaDict();
            return dict;
        }
    }

	[SerializeField] public Vector3 boundsCenter;

	[SerializeField] public Vector3 bondsSize;
	private Bounds bounds;

    [SerializeField] public Vector3[] childBoundsCenter;

    [SerializeField] public Vector3[] childBondsSize;

    private Bounds[] childBounds;
    

	private int loadStatu = 0; // 1 发送请求  2 load完成

	GameObject child;
	string thisName;
    IEnumerator Start () 
    { 
        yield return new WaitForSeconds(3);
        thisName = name;
        if (renderLevel > GlobeBriage.GetInst().CurrQualityLevel())
            yield break ; 
		GlobeBriage.GetInst().LoadAsset_Scene(prefabpath, OnLoadOver,renderLevel,null);   
        yield break ; 
	} 

	static float lastTime = 0;

	/// <summary>
	/// Shared by every instance and recalculated from Camera.main at most every 0.5 seconds; null
	/// when there is no main camera.
	/// </summary>
	static Plane[] planes = null;
	static Plane[] getPlanes()
    { 
		if (Camera.main == null)	return null;		

		if (Time.time - lastTime > 0.5f)
		{
			planes = GeometryUtility.CalculateFrustumPlanes (Camera.main);
			lastTime = Time.time;
		}		

		return planes;
     } 
    bool checkBounds()
    {
		if(getPlanes() == null)
		{
			return false;
		}
		return GeometryUtility.TestPlanesAABB (planes, bounds);
	}

	void unload()
	{
		loadStatu = 0;
		if (child != null)
		{
			GlobeBriage.GetInst().UnLoadAsset_Now(prefabpath, OnLoadOver);
			Destroy(child);
			child = null;

		}
	} 

    public void OnLoadOver(string path,Object obj, object parameter, bool isPoolRes)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // callback that arrives after destruction is ignored.
        if (this == null || this.gameObject == null)
            return;
        
        if (obj == null)
        {
            Debug.Log("load file is null!" + path);
            return;
        }

        loadStatu = 2;

        GameObject go = Instantiate(obj) as GameObject;

        GameObject root = this.gameObject;

        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = new Quaternion(0, 0, 0, 0);
        go.transform.localScale = Vector3.one;

        go.layer = root.layer;
        if (go.renderer != null)
        {
            go.renderer.lightmapIndex = lightmapindex;

            go.renderer.lightmapTilingOffset = lightmapoffset;

         
        }

        child = go;
        
        foreach (GameObject ch in EngineExpand.GetChildren(go, true))
        {
            // go itself was handled above with this component's lightmap values.
            if (ch == go)
                continue;

            if (ch.renderer != null)
            {
                lightmapInfo info = dict.getInfo(ch.name);
                // Renderers without an entry keep their prefab lightmap settings but still take
                // the root's layer.
                if (info == null)
                {
                    ch.layer = root.layer;
                    continue;
                }

                ch.renderer.lightmapIndex = info.intdex;
                ch.renderer.lightmapTilingOffset = info.offset;
            }
            ch.layer = root.layer;
        }
    } 
}
