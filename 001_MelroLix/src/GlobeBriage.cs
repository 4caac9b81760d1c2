/*
 * A lazily created single shared instance that holds the main loader, package settings and loading
 * window, compares version arrays, and runs WWW downloads as coroutines on mainGo. Most of it is
 * delegate slots that other code assigns so calls can cross into it. Each slot is null until
 * assigned, and only OnTouch and OnScrollWhell have null-checking wrappers. Others, such as
 * LoadAsset_Scene, UnLoadAsset_Now and CurrQualityLevel, which PISObject calls directly, must be
 * set before use.
 */
using UnityEngine;
using System;
using System.Collections;
using ZEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using MelroLix.ARpg.Engine;

public class GlobeBriage 
{
    private static GlobeBriage ins;
    public GameLoader mainGo;		//唯一主线
    public bool useDll; 		//是否使用dll模式

	public bool needChangeRemoteVer;	//是否设置远程版本文件的版本号 - test 用
	public bool thisPackageIsA_LD;
	public bool thisPackageIsA_LD_Change;
	public string[] clientVersion_update;

	public AssetBundle ab;
	public Font userFont;
	public string configUrl = string.Empty;
	public string platformStr = string.Empty;
	public LoadingWindowData loadingData;
	public string resTxtContent = string.Empty;
    public System.Type ItemSprite_Type;    //treasure 和equip都是使用 '真身的ItemSprite' 如果不特别处理

    public string PlatformIndex = string.Empty;
    public float UIpanelUpdateTime = 0.06f;

	/// <summary>
	/// Needs at least three entries; e.g. {"1","2","7"} gives "1.2.7".
	/// </summary>
	public string GetClientVersion_Update()
	{
        return string.Format("{0}.{1}.{2}", clientVersion_update[0], clientVersion_update[1], clientVersion_update[2]);
	}


	
	/// <summary>
	/// Returns true only when the remote version is newer: parts are parsed as integers and
	/// compared in order, and the first differing part decides. E.g. stream 1.2.3 against remote
	/// 1.2.4 gives true, 1.3.0 against 1.2.9 gives false, and equal versions give false. Fewer than
	/// three parts on either side gives false, and a non-numeric part makes int.Parse throw.
	/// </summary>
	public bool CheckVerUPdate(string[] streamArr, string[] remoteArr)
	{
		if(remoteArr.Length < 3 || streamArr.Length < 3)
		{
			return false;
		}
		// Loops over the remote length; a part the stream array lacks counts as 0.
		for (int i = 0; i < remoteArr.Length; i++)
		{
			int streamPart = i < streamArr.Length ? int.Parse(streamArr[i]) : 0;
			int remotePart = int.Parse(remoteArr[i]);
			if(streamPart > remotePart)
				return false;
			else if(streamPart < remotePart)
				return true;
		}
		return false;
	}


	/// <summary>
	/// Returns true when the stream version is newer than the saved one, comparing the first two
	/// parts and skipping the third. E.g. stream 1.3.0 against saved 1.2.9 gives true, while 1.2.5
	/// against 1.2.0 gives false. Fewer than three parts on either side counts as an update.
	/// </summary>
	public bool CheckClientHasUpdate(string[] streamArr, string[] saveArr)
	{
		if(saveArr.Length < 3 || streamArr.Length < 3)
		{
			return true;
		}
		for (int i = 0; i < saveArr.Length; i++)
		{
			if(i == 2)
				continue;
			int streamPart = i < streamArr.Length ? int.Parse(streamArr[i]) : 0;
			int savePart = int.Parse(saveArr[i]);
			// The first part that differs decides.
			if(streamPart > savePart)
				return true;
			else if(streamPart < savePart)
				return false;
		}
		return false;
	}

    /// <summary>
    /// Acts only in dll mode; it destroys the loading window's object and component and clears the
    /// reference, so a second call does nothing.
    /// </summary>
    public void DestoryGameTips()
    {
        if (GetInst().useDll)
        {
            if(GetInst().loadingData != null)
            {
                GameObject.Destroy(GetInst().loadingData.gameObject);
                GameObject.Destroy(GetInst().loadingData);
                GetInst().loadingData = null;
            }    
        }
    }

    /// <summary>
    /// The callback's second argument is true when the download failed; the callback runs before
    /// the WWW is disposed, so it must read the data there.
    /// </summary>
    public IEnumerator WWWLoad(string url, Action<WWW, bool> callBack)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                callBack(www, false);
            }
            else
            {
                callBack(www, true);
            }
			www.Dispose();
        }
    }
	
	/// <summary>
	/// Runs on mainGo, so mainGo must be set before this is called.
	/// </summary>
	public void StartCoroutine(string url, Action<WWW, bool> callBack)
	{
		mainGo.StartCoroutine(WWWLoad(url, callBack));
	}

// dll静态方法
    public byte LoginIsA;  //只有太子版本有这个东西 用来区分M6608 和 psd6608

    public delegate void SendRecordDataManager_OnSendRecordData(int id);
    public SendRecordDataManager_OnSendRecordData OnSendRecordData;

    public delegate int TableManager_GetMovieGoToConfig(string name);
    public TableManager_GetMovieGoToConfig GetMovieGoToConfig;

    public delegate string RegStaticMethod_GetSoundInfoName(int id);
    public RegStaticMethod_GetSoundInfoName GetSoundInfoName;

    public delegate Transform RegStaticMethod_GetCachAudioListen();
    public RegStaticMethod_GetCachAudioListen GetCachAudioListen;

    public delegate bool RegStaticMethod_SetWindowManager_musicEffect();
    public RegStaticMethod_SetWindowManager_musicEffect SetWindowManager_musicEffect;
    
    public delegate void RegStaticMethod_LoadAsset(string path, AssetNode.OnLoadOver handler );
    public RegStaticMethod_LoadAsset LoadAsset;
    
    public delegate void RegStaticMethod_LoadAsset_UI(string path, AssetNode.OnLoadOver OnLoadOver, AssetNode.OnLoadProgress progress, object i);
    public RegStaticMethod_LoadAsset_UI LoadAsset_UI;
    
    public delegate void RegStaticMethod_LoadAsset_Scene(string path, AssetNode.OnLoadOver OnLoadOver, int level, object parm);
    public RegStaticMethod_LoadAsset_Scene LoadAsset_Scene;
    
    public delegate void RegStaticMethod_UnLoadAsset(string path, AssetNode.OnLoadOver handler);
    public RegStaticMethod_LoadAsset UnLoadAsset;
    
    public delegate void RegStaticMethod_UnLoadAsset_Now(string path, AssetNode.OnLoadOver handler);
    public RegStaticMethod_UnLoadAsset_Now UnLoadAsset_Now;
    
    public delegate void RegStaticMethod_OnDragClosePress(GameObject go);
    public RegStaticMethod_OnDragClosePress OnDragClosePress;
    
    public delegate void RegStaticMethod_PlaySound();
    public RegStaticMethod_PlaySound PlaySound;
    
    public delegate void RegStaticMethod_ControlMovieEnd();
    public RegStaticMethod_ControlMovieEnd ControlMovieEnd;
    
    public delegate bool RegStaticMethod_EquipIntensifyBtnInfo_Flag(GameObject go,bool b);
    public RegStaticMethod_EquipIntensifyBtnInfo_Flag EquipIntensifyBtnInfo_Flag;
    
    public delegate int RegStaticMethod_GetTQualitySetting_RenderLv();
    public RegStaticMethod_GetTQualitySetting_RenderLv CurrQualityLevel;

    public delegate void RegStaticMethod_OnTouch(List<TSTouch> ltTouch);
    public RegStaticMethod_OnTouch OnTouch;

    public delegate void RegStaticMethod_OnScrollWhell(Vector2 vDelta);
    public RegStaticMethod_OnScrollWhell OnScrollWhell;

    public delegate void RegStaticMethod_SetIcon(UITexture icon, int id);
    public RegStaticMethod_SetIcon SetIcon;

    public void OnTouch_Func(List<TSTouch> ltTouch)
    {
        if(OnTouch != null)
        {
            OnTouch(ltTouch);
        }
    }

    public void OnScrollWhell_Func(Vector2 vDelta)
    {
        if (OnScrollWhell != null)
        {
            OnScrollWhell(vDelta);
        }
    }

    public delegate void RegStaticMethod_OnShowTips(int itemId);
    public RegStaticMethod_OnShowTips OnShowTips;

    /// <summary>
    /// The first call also sets Tick.ZEngineLib to NGUITools.UpdatePanel and Tick.EditorRun to
    /// true; later calls only return the same instance.
    /// </summary>
    public static GlobeBriage GetInst()
    {
        if (ins == null)
        {
            ins = new GlobeBriage();

            Tick.ZEngineLib = NGUITools.UpdatePanel;
            Tick.EditorRun = true;
        }
		return ins;
    }
}
