/*
 * Boots the game by fetching its code bundle and starting it. Local config.txt and Resconfig.txt
 * are read from streaming assets, the server is asked for the channel's platform index and the
 * remote code version, and CheckFileLocalRemoteDllVer picks the packaged, cached or downloaded
 * bundle. Every request goes through Load, whose callback receives the WWW and an error flag.
 * LoadCode needs three independent results: the channel index fetched, the code bundle loaded and
 * all.tse loaded. Each of those callbacks tries LoadCode, so whichever finishes last starts the
 * game by adding the bundle's Main type as a component.
 */
using System;
using System.IO;
using UnityEngine;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour {
	public GameObject rootUICamera;

	private string cachepath;
	private string cacheUrl;

	private GameObject logo;
	private UITexture ui_logo;

	private LoadingWindowData tipsMono;

	private Font userFont;

	private bool HasGetChannelId;

	/// <summary>
	/// Version parts that LoadCode publishes as clientVersion_update; set to the packaged version,
	/// or to the remote one when a newer patch is used.
	/// </summary>
	private string[] clientVersion_pre;
	private bool resconfigOver ;
	private bool remoteOver;
	private bool allTseLoadOver ;

	private AssetBundle bundle;
    /// <summary>
    /// Set when a request fails before the tips window exists, so CreateGameTips can attach the
    /// retry tap handler later.
    /// </summary>
    private bool getPfError;
    private bool getVerError;

    private string tagInEditor = string.Empty;
	private string configUrl = string.Empty;
	private string platformStr = string.Empty;

	private string localUrl = string.Empty;
	private string verInFile = string.Empty;
	private string saveVer = string.Empty;

	private string remoteVer = string.Empty;
	private string downDllBaseUrl = string.Empty;

	private string dllCachePath = string.Empty;
	private string dllCacheUrl = string.Empty;
	private string currShowTips = string.Empty;

    private string channelId = "-1";

	private string dllName = ".dp";

	/// <summary>
	/// Setting the text updates the label at once if the tips window exists; text set earlier is
	/// kept and shown by CreateGameTips.
	/// </summary>
	public string CurrShowTips{
		get { return currShowTips; }
		set
		{
			currShowTips = value;
			ChangeTips(currShowTips);
		}
	}

	private void Awake(){
		StringUtil.InitLocalText();
		GlobeBriage.GetInst ().useDll = true;

		StartDll ();
	}

	/// <summary>
	/// Builds the bundle paths, then starts independent loads of config.txt, Resconfig.txt, the
	/// splash logo and all.tse; their callbacks drive the rest.
	/// </summary>
	void StartDll(){
		dllName = "a_pp.dp";

		localUrl = Application.streamingAssetsPath;
		cacheUrl = string.Format("file:///{0}{1}",Application.persistentDataPath,"/vercache");
		cachepath = Path.Combine(Application.persistentDataPath,"vercache");

		dllCachePath = string.Format("{0}/{1}", cachepath, dllName);
		dllCacheUrl = string.Format("{0}/{1}", cacheUrl, dllName);

		GetLocalConfig ();
		GetResCongit ();

		StartCoroutine (showTip ());

		LoadAllTse ();
	}

	void Start(){
		// The channel id comes from the Android activity; a sleepTimeout of -1 keeps the screen
		// from dimming during the load.
		channelId = TSAndroidPlugin.GetCurrentActivity().Call<string>("getChannelId");

		GlobeBriage.GetInst().mainGo = this;

		Screen.sleepTimeout = -1;
	}

	void GetPlatformIndex(){
		string url = string.Format("{0}gameres/channelnum.jsp?ids={1}",configUrl ,channelId);
		Load (url , GetPlatformIndexCallBack);
	}

	void GetPlatformIndexCallBack(WWW www , bool isError){
		
		if (isError) {
			CurrShowTips = "読み込みエラー\n再試行するにはタップしてください。";
			Debug.LogError ("获取渠道号[" + channelId + "]对应ID，失败！！！   ");

            // If the tips window is up, a tap on its background retries; otherwise the flag defers
            // that hookup to CreateGameTips.
            if (tipsMono == null && tips != null)
            {
                tipsMono = tips.GetComponent<LoadingWindowData>();
            }

            if (tipsMono != null && tipsMono.GameBg != null)
            {
                UIEventListener.Get(tipsMono.GameBg).onClick += OnReGetPfId;
            }
            else
            {
                getPfError = true;
            }
			
		} else {

			if (string.IsNullOrEmpty ( www.text)) {
                CurrShowTips = "読み込みエラー\nカスタマーサポートにご連絡ください。";
				Debug.LogError ("服务器没有对应的渠道号[" + channelId + "]！！！");
			}else{

				// TryParse leaves 0 on failure, so non-numeric text and a literal 0 both count as
				// invalid; the raw text, not the number, is stored.
				int result = 0;
				int.TryParse (www.text , out result);

				if(result == 0){
					Debug.LogError ("服务器渠道号[" + channelId + "]对应ID:["+www.text+"] 类型有问题！！！");
                    CurrShowTips = "読み込みエラー\nカスタマーサポートにご連絡ください。";
				}else{

					Debug.LogError ("服务器渠道号[" + channelId + "]对应ID:["+www.text+"]");
					GlobeBriage.GetInst ().PlatformIndex = www.text;
					HasGetChannelId = true;

					// If the code bundle arrived first, try to start it here; otherwise FixUpDll
					// does.
					if (bundle != null) {
						LoadCode ();
					}
				}
			}
		}
	}

    /// <summary>
    /// Unsubscribes before retrying so that repeated failures don't stack handlers.
    /// </summary>
    void OnReGetPfId(GameObject go)
    {
        if (tipsMono != null)
        {
            UIEventListener.Get(tipsMono.GameBg).onClick -= OnReGetPfId;
        }

        GetPlatformIndex();
    }

	void GetLocalConfig(){
		CurrShowTips = "Config.txtを読み込み中。";

		string url = string.Format("{0}/config.txt" , localUrl);

		Load (url , InitConfigCallBack);
	}

	void GetResCongit(){
		string url = string.Format("{0}/Resconfig.txt" , localUrl);
		Load (url , GetResCongitCallBack);
	}

	void GetRemoteDllInfo(){
		CurrShowTips = "最新バージョンをチェックしています。";

		string parm;
		// The requested keys must match the ones GetRemoteDllInfoCallBack reads for the same
		// platform; the '|' list is URL-escaped for the query.
		if (GlobeBriage.GetInst ().platformStr.Equals ("android")) {
			parm = "version_dll|dll_url";
		} else {
			parm = "version_dll_A|dll_url_A";
		}
		parm = WWW.EscapeURL (parm);
		string url = string.Format("{0}gameres/updateinfo.jsp?ids={1}" , configUrl , parm);
		Load (url , GetRemoteDllInfoCallBack);
	}

	void InitConfigCallBack(WWW www , bool isError){

		if (isError) {
			CurrShowTips = "ファイルの解析に失敗しました！";
		} else {
			var txt = www.text;
			www.Dispose();

			string[] datas = txt.Replace("\r",string.Empty).Replace("\n",string.Empty).Split(';');
			configUrl = datas[0];
			if((configUrl == "203.0.113.62:8097") || (configUrl == "test2.game.example:8087") || (configUrl == "203.0.113.62:8088") )
				configUrl = string.Format("http://{0}/" , configUrl);
			else
				configUrl = string.Format("https://{0}/" , configUrl);

			if(datas.Length >= 2)
			{
				platformStr = datas[1];
			}

			if(datas.Length >= 3){

				if(datas[2].Equals("gongban"))
				{
					GlobeBriage.GetInst().thisPackageIsA_LD = true;
				}
				if(datas.Length >= 4 )
				{
					if(datas[3].Equals("huanpi"))
					{
						GlobeBriage.GetInst().thisPackageIsA_LD_Change = true ;
					}
				}
			}
			// Published before the server requests, because GetRemoteDllInfo and its callback read
			// platformStr from GlobeBriage.
			GlobeBriage.GetInst().configUrl = configUrl;
			GlobeBriage.GetInst().platformStr = platformStr;

			GetRemoteDllInfo();
			GetPlatformIndex ();
		}
	}

	void GetResCongitCallBack(WWW www , bool isError){
		if (isError) {
			CurrShowTips ="ファイルの解析に失敗しました！";
		} else {
			var txt = www.text;
			string[] lines = txt.Split ('\n');

			// The first line is the packaged version, such as 1.2.3; with fewer than three parts
			// the method returns before resconfigOver is set, so the version check never proceeds.
			verInFile = lines[0];

			var verParts = verInFile.Split ('.');
			if(verParts.Length < 3)
				return;

			clientVersion_pre = verParts;

			// The whole cache is wiped on first run or when the packaged version differs from the
			// last launch, for example 1.2.3 followed by 1.2.4.
			if (PlayerPrefs.HasKey ("lastVerInFile")) {
				var lastVerInFile = PlayerPrefs.GetString ("lastVerInFile");

				bool isDeleteCache = !lastVerInFile.Equals(verInFile);

				Debug.LogError (lastVerInFile+"--------"+verInFile);

				if (isDeleteCache) {
					DeleteCache ();
				}
			} else {
				DeleteCache ();
			}
			PlayerPrefs.SetString ("lastVerInFile" , verInFile);

			// saveVer is the version of the bundle last written to the cache; on first run it
			// defaults to the packaged version.
			if (PlayerPrefs.HasKey ("saveVer")) {
				saveVer = PlayerPrefs.GetString ("saveVer");
			} else {
				saveVer = verInFile;
				PlayerPrefs.SetString ("saveVer" , saveVer);
			}

			GlobeBriage.GetInst().resTxtContent = www.text;
			resconfigOver = true;
			CheckFileLocalRemoteDllVer ();
		}
	}

	void GetRemoteDllInfoCallBack(WWW www , bool isError){
		if (isError) {
			CurrShowTips = "読み込みエラー。\n再試行するにはタップしてください。";

            if (tipsMono != null)
            {
                UIEventListener.Get(tipsMono.GameBg).onClick += OnReGetVersionDLL;
            }
            else
            {
                getVerError = true;
            }
		} else {
			// A null result or missing keys shows a support message without a retry hook, unlike a
			// network error.
			Hashtable ht = (Hashtable)JsonTest.jsonDecode (www.text);
			if (GlobeBriage.GetInst ().platformStr.Equals ("android")) {
				if(ht != null && ht.ContainsKey("version_dll") && ht.ContainsKey("dll_url")){
					remoteVer = ht ["version_dll"].ToString ();
					downDllBaseUrl = ht ["dll_url"].ToString ();
					remoteOver = true;
					CheckFileLocalRemoteDllVer ();
				}else{
					CurrShowTips = "読み込みエラー。\nカスタマーサポートにご連絡ください。";
				}
			} else if(ht != null && ht.ContainsKey("version_dll_A") && ht.ContainsKey("dll_url_A")){
				remoteVer = ht ["version_dll_A"].ToString ();
				downDllBaseUrl = ht ["dll_url_A"].ToString ();
				remoteOver = true;
				CheckFileLocalRemoteDllVer ();
			}else{
                CurrShowTips = "読み込みエラー。\nカスタマーサポートにご連絡ください。";
			}
		}
	}

    void OnReGetVersionDLL(GameObject go)
    {
        if (tipsMono != null)
        {
            UIEventListener.Get(tipsMono.GameBg).onClick -= OnReGetVersionDLL;
        }

        GetRemoteDllInfo();  
    }


	/// <summary>
	/// 删除缓存
	/// </summary>
	void DeleteCache(){
		if (Directory.Exists (Application.persistentDataPath + "/vercache")) {
			Directory.Delete (Application.persistentDataPath + "/vercache" , true);
		}
	}

	void DeleteDll(){
		if (Directory.Exists (cachepath) && File.Exists(dllCachePath)) {
			File.Delete (dllCachePath);
		}
	}

	/// <summary>
	/// 读本地最新，和远程最新，存储，的三者版本比对  确定哪个文件加载
	/// </summary>
	void CheckFileLocalRemoteDllVer(){
		// Both the resconfig and the remote info must have arrived; whichever callback comes
		// second gets past this check.
		if (!remoteOver || !resconfigOver) {
			return;
		}
		var downArr = remoteVer.Split ('.');
		var localArr = verInFile.Split ('.');
		var saveArr = saveVer.Split ('.');

		int down0 , down1 , down2 , local0 , local1 , local2 , save0 , save1 , save2;
		down0 = down1 = down2 = local0 = local1 = local2 = save0 = save1 = save2 = -1;

		// Without two three-part versions there is nothing to compare, so the packaged bundle is
		// used.
		if (downArr.Length < 3 || localArr.Length < 3) {
			clientVersion_pre = localArr;
			GlobeBriage.GetInst().needChangeRemoteVer = false;
			LoadDllFromStream();
			return;
		}
		down0 = int.Parse (downArr [0]);
		down1 = int.Parse (downArr [1]);
		down2 = int.Parse (downArr [2]);

		local0 = int.Parse (localArr [0]);
		local1 = int.Parse (localArr [1]);
		local2 = int.Parse (localArr [2]);

		if (saveArr.Length >= 3) {
			save0 = int.Parse (saveArr [0]);
			save1 = int.Parse (saveArr [1]);
			save2 = int.Parse (saveArr [2]);
		}

        // A major or minor mismatch, such as remote 1.3.0 against local 1.2.5, wipes the cache and
        // loads the packaged bundle whatever the patch numbers are.
        if (down0 != local0 || down1 != local1)
        {
            DeleteCache();
            clientVersion_pre = localArr; 
            GlobeBriage.GetInst().needChangeRemoteVer = false;
            LoadDllFromStream();
            return;
        }

        // If the remote patch is not newer, as with remote 1.2.3 and local 1.2.4, the packaged
        // version wins; the cache is reused only if saveVer's patch equals the local one and the
        // file exists.
        if (down2 <= local2) {
            GlobeBriage.GetInst().needChangeRemoteVer = false;
            clientVersion_pre = localArr;

            //下载过的
            if(local2 == save2)
            {
                lock ("createPath")
                {
                    if (!Directory.Exists(cachepath))
                    {
                        LoadDllFromStream();
                        return;
                    }
                }

                lock (dllCachePath)
                {
                    if (!File.Exists(dllCachePath))
                    {
                        LoadDllFromStream();
                        return;
                    }
                }
                LoadDllFromCache();
            }else{
                DeleteDll();
                LoadDllFromStream();
            }
        } else {
            // If the remote patch is newer, as with remote 1.2.5 and local 1.2.3, the cached
            // bundle is used when saveVer's patch is 5 and the file exists; otherwise it is
            // downloaded.
            GlobeBriage.GetInst().needChangeRemoteVer = true;
            clientVersion_pre = downArr;

            //下载过的
            if(down2 == save2)
            {
                lock ("createPath")
                {
                    if (!Directory.Exists(cachepath))
                    {
                        LoadDllFromRemote();
                        return;
                    }
                }

                lock (dllCachePath)
                {
                    if (!File.Exists(dllCachePath))
                    {
                        LoadDllFromRemote();
                        return;
                    }
                }
                LoadDllFromCache();
            }else{
                DeleteDll();
                LoadDllFromRemote();                
            }
        }
    }
	void LoadDllFromStream(){
        string url = string.Format("{0}/{1}" ,localUrl , dllName);
        
        Load (url , LoadDllFromStreamCallBack);
	}

	/// <summary>
	/// A missing packaged bundle falls back to a download; on success the bytes are cached and
	/// saveVer is recorded as the packaged version.
	/// </summary>
	void LoadDllFromStreamCallBack(WWW ww , bool isError){
		if (isError) {
			LoadDllFromRemote ();
		} else {
			SaveToCache (dllCachePath , ww.bytes);
			saveVer = verInFile;
			PlayerPrefs.SetString ("saveVer" , saveVer);
			FixUpDll (ww);
		}
	}

	void LoadDllFromRemote(){
		CurrShowTips = "最新版へバージョンアップしています。";

		string url = string.Format("{0}/{1}" , downDllBaseUrl , dllName);
        Load (url , LoadDllFromRemoteCallBack);

	}

	void LoadDllFromRemoteCallBack(WWW ww , bool isError){ 
		if (isError) {
			CurrShowTips = "アップデートに失敗しました！";
		} else {
			CurrShowTips = "データをバックアップしています。";
			SaveToCache (dllCachePath , ww.bytes);
			saveVer = remoteVer;
			PlayerPrefs.SetString ("saveVer" , saveVer);
			FixUpDll(ww);
		}
	}

	void LoadDllFromCache(){
		Load (dllCacheUrl  , LoadDllFromCacheCallBack);
	}

	void LoadDllFromCacheCallBack(WWW ww , bool isError){
		if (isError) {
			// An unreadable cache falls back to the source chosen by CheckFileLocalRemoteDllVer.
			if (!GlobeBriage.GetInst().needChangeRemoteVer) {
				LoadDllFromStream ();
			} else {
				LoadDllFromRemote();
			}

		} else {
			FixUpDll (ww); 
		}

	}
	/// <summary>
	/// 写资源缓存（调用方保证async调用）
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="data">Data.</param>
	public void SaveToCache(string path, byte[] data){ 
		
		lock ("save") {
			try {

				// path is already absolute, and Path.Combine returns its second argument when that
				// is rooted, so filePath equals path.
				string filePath  = Path.Combine(cachepath, path);

				string dirPath = Path.GetDirectoryName(filePath);

				CreateDirectory(dirPath);
				if(File.Exists(filePath))
					File.Delete(filePath);

				using(FileStream file = File.Create(filePath)){
					file.Write(data, 0, data.Length);
					file.Dispose();
				}

				}catch (Exception e) {   
					if (e.Message.Contains ("Disk full")) {
					}
			}
		}
		
	}
	
	public void CreateDirectory(String outpath) {
		lock ("createPath") {
			if (!Directory.Exists (outpath)) {
				Directory.CreateDirectory (outpath);
			}
		}
	}

	void Load(string url , Action <WWW , bool> callBack){
		StartCoroutine(GlobeBriage.GetInst().WWWLoad(url , callBack));
	}

	/// <summary>
	/// Keeps the bundle; starting the code also needs the channel index, and if that is not in yet,
	/// GetPlatformIndexCallBack starts it later.
	/// </summary>
	void FixUpDll(WWW www){
		bundle = www.assetBundle;

		if (HasGetChannelId) {
			LoadCode ();
		}
	}

	void LoadCode(){
		if (allTseLoadOver) {
			GlobeBriage.GetInst ().clientVersion_update = clientVersion_pre;
			CurrShowTips = StringUtil.GetText("马上进入游戏");

			// The bundle's main asset must be a TextAsset holding assembly bytes; on failure the
			// cached bundle is deleted so that the next launch fetches it again.
			if(bundle == null || (bundle.mainAsset as UnityEngine.TextAsset) == null)
			{
				DeleteDll();
				CurrShowTips = StringUtil.GetText("资源初始化失败，请重启再试！");
				Debug.LogError("TextAsset Load Fail");
				return ;
			}

			Assembly assembly = Assembly.Load((bundle.mainAsset as UnityEngine.TextAsset).bytes);
			Type type = assembly.GetType("Main") ;
			if (type == null) {
				DeleteDll();
				CurrShowTips = StringUtil.GetText ("资源初始化失败，请重启再试！");
				Debug.LogError("获取游戏入口Main 失败");
				return;
			}

			// Adding the loaded Main type as a component hands control to the downloaded code.
			gameObject.AddComponent (type);
		}
	}

	

	void LoadAllTse(){
		string url = string.Format("{0}/setup/all.tse" , localUrl);
		Load (url , LoadAllTseCallBack);
	}

	void LoadAllTseCallBack(WWW ww , bool isError){
		// all.tse supplies the UI font and is shared through GlobeBriage; the tips window is built
		// only after it, since its label uses that font.
		if (!isError && ww.assetBundle != null) {
			allTseLoadOver = true;
			userFont = ww.assetBundle.Load("C4_UniversalView_DSP_EL") as UnityEngine.Font;
			GlobeBriage.GetInst().ab = ww.assetBundle;
			GlobeBriage.GetInst().userFont = userFont;

			if (HasGetChannelId && bundle != null) {
				LoadCode ();
			}

			CreateGameTips();

			StartCoroutine(hideTip());

		} else {
			CurrShowTips = "画像の読み込みに失敗しました。";
		}
	}

	GameObject tips ;

	/// <summary>
	/// Hooks up any retry handler deferred by an earlier failure, then shows the latest tip text.
	/// </summary>
	void CreateGameTips(){

		var tipsPrefab = Resources.Load("Res/ArtRes/UIRes/Public/Prefab/UI/GameTips") as UnityEngine.GameObject;
		
		tips = GameObject.Instantiate(tipsPrefab) as GameObject;
		tips.transform.parent = rootUICamera.transform;
		tips.transform.position = Vector3.zero;
		tips.transform.localScale = Vector3.one;

		tipsMono = tips.GetComponent<LoadingWindowData>();
		tipsMono.tips.trueTypeFont = userFont;

		if (getPfError) {
			getPfError = false;
			UIEventListener.Get(tipsMono.GameBg).onClick += OnReGetPfId;
		}
		if (getVerError) {
			getVerError = false;
			UIEventListener.Get(tipsMono.GameBg).onClick += OnReGetVersionDLL;
		}

        GlobeBriage.GetInst().loadingData = tipsMono;
		ChangeTips (CurrShowTips);
	}

	void ChangeTips(string str){
		if (tipsMono != null) {
			tipsMono.tips.text = str;
		}
	}
	/// <summary>
	/// Shows the logo prefab at once; its InitBg texture is swapped for other/splash.png from
	/// streaming assets if that loads.
	/// </summary>
	public IEnumerator showTip(){

		logo = GameObject.Instantiate (Resources.Load<GameObject>("logoEff/TSHD_logo")) as GameObject;
        ui_logo = logo.transform.FindChild("Anchor/InitBg").GetComponent<UITexture>();
		logo.transform.parent = rootUICamera.transform;
		logo.transform.localScale = Vector3.one;

		string path = Path.Combine(localUrl , "other/splash.png");
		WWW w = new WWW(path);
		yield return w;
		if (string.IsNullOrEmpty(w.error)) { 
			ui_logo.mainTexture = w.texture;
		}
	}

	public IEnumerator hideTip(){
		// Keeps the logo for one second after all.tse loads, then removes it.
		yield return new WaitForSeconds(1.0f);
		GameObject.Destroy (logo);
		logo = null;
	}
}
