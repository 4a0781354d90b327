/*
 * Downloads a JSON manifest of asset bundles, keeps a per-bundle version number that rises when a
 * bundle's hash changes, and fetches bundles through Unity's versioned cache. Initialize must run
 * first. It restores the saved version and asset-to-bundle tables from prefs, merges the fresh
 * manifest into them, saves them back, then starts the bulk pass. The bulk pass loads each
 * bundle's ScriptableObject into dataFromBundles, holding back new starts while five downloads are
 * active, and feeds the progress value. OnBundlesLoaded fires when no download is left active.
 * AddToPrefabsManager and LoadActionsJson fetch single bundles on demand and share loadedBundles,
 * so parallel requests for one bundle download it once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using SaveManagerNamespace;

public class AssetBundleLoader : MonoBehaviour {
	private static AssetBundleLoader _instance;
    public static AssetBundleLoader instance
    {
        get
        {
            // Searches the scene the first time, and again after the cached object is destroyed,
            // because Unity's overloaded == treats a destroyed object as null.
            if (_instance == null)
            {
                _instance = FindObjectOfType<AssetBundleLoader>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Checked before each start in the bulk pass; on-demand loads are not counted toward it.
    /// </summary>
    private const int MAX_SIMULTANEOUS_DOWNLOAD_COUNT = 5;
    /// <summary>
    /// Seconds of level time between connectivity checks while a bulk download is still running.
    /// </summary>
    private const int CHECK_INTERNET_PERIOD = 10;
    private const string DEPENDENCIES_FILE_NAME = "Dependencies.json";

    /// <summary>
    /// Maps a bundle name to a dictionary with "version", "hashAssetFile" and "hashTypeTree". It is
    /// saved to prefs, and its version is passed as the cache version for every download.
    /// </summary>
    private Dictionary<string, System.Object> bundleNamesAndVersion;
    /// <summary>
    /// Load state for on-demand loads: false while a download runs, true once it is done, and
    /// absent if it never started or failed.
    /// </summary>
    private Dictionary<string, bool> loadedBundles;
    /// <summary>
    /// Maps an asset name (a sid as a string) to the bundle that holds it; later manifest entries
    /// overwrite earlier ones.
    /// </summary>
    private Dictionary<string, System.Object> sidToBundleNameDependency;
    /// <summary>
    /// Active bulk downloads. The count gates new starts, and the bulk pass ends when the list is
    /// empty.
    /// </summary>
    private List<WWW> downloadingProgress;

    /// <summary>
    /// Base address; the manifest file name and every bundle name are appended to it.
    /// </summary>
    private string URL = "http://d-mob1.example/resources/AssetBundles/Android/Switch3/";

    public static event System.Action OnBundlesLoaded;
    /// <summary>
    /// Raised when the current language's bundle data is stored, or at once by DownloadLocale if it
    /// is already present.
    /// </summary>
    public event System.Action OnLocalesLoaded;

    private bool isBundlesLoaded;
    /// <summary>
    /// Share of the bundle count finished so far, recomputed each frame by RefreshDownloadProgress.
    /// </summary>
    private float downloadProgress;
    private int wwwCountToDownload;
    private int bundlesDownloaded;

    private List<string> needLoadBundles; // Бандлы которые нужно загрузить
    private List<string> noNeedLoadBundles; // Бандлы которые нужно докачивать после запуска игры

    /// <summary>
    /// Maps a bundle name to the ScriptableObject of the same name loaded from it. Entries survive
    /// re-initialization, and DownloadBundle skips any bundle already present here.
    /// </summary>
    public Dictionary<string, ScriptableObject> dataFromBundles;

    private void Start() {
        // Keeps the loader and its running coroutines alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator Initialize() {
        loadedBundles = new Dictionary<string, bool>();
        bundleNamesAndVersion = new Dictionary<string, object>();
        sidToBundleNameDependency = new Dictionary<string, object>();
        downloadingProgress = new List<WWW>();
        // dataFromBundles and the two lists are kept if they already exist, so a re-run after
        // resume keeps loaded data. The tables above are rebuilt.
        if (dataFromBundles == null)
        {
            dataFromBundles = new Dictionary<string, ScriptableObject>();
        }

        if (noNeedLoadBundles == null){
            noNeedLoadBundles = new List<string>();
        }
        if (needLoadBundles == null){
            needLoadBundles = new List<string>();
        }

        bundlesDownloaded = 0;

        while (!UnixTime.instance.IsTimeGet) yield return null;
        // Restores the previous session's tables so ParseManifest can compare hashes against them.
        // With nothing stored, the empty dictionaries created above stay.
        ReadFromPlayerPrefs();



        WWW www = new WWW (URL + DEPENDENCIES_FILE_NAME);
        
        yield return www;
        // If the manifest download fails, the restored tables are used as they are and nothing is
        // saved.
        if(!string.IsNullOrEmpty(www.error))
        {
            CustomLogger.DebugLogger.Error(this, www.error);
        }
        else
        {
            ParseManifest(www.text);
            SaveToPlayerPrefs();
        }
        // Runs in either case. With no stored table and no manifest, the loop has nothing to start
        // and the pass completes at once.
        StartCoroutine(CheckAssetBundlesAvailability());
    }

    /// <summary>
    /// True when the manifest or the saved table maps this sid to some bundle.
    /// </summary>
    public bool ContainsInbundles(int unitSid) {
        return sidToBundleNameDependency.ContainsKey(unitSid.ToString());
    }

    /// <summary>
    /// Expects each top-level key to be a bundle name holding "assetNames", a two-element "hash"
    /// array and an optional "type".
    /// </summary>
    private void ParseManifest(string jsonstring) {
        var _assetsDb = LitJson.JsonMapper.ToObject(jsonstring);
        // Processes the shortest names first; OrderBy keeps manifest order for equal lengths. This
        // decides which bundle wins when two list the same asset: for example, asset "101" in
        // bundles "ab" and "units" ends up mapped to "units".
        var _bundleNames = _assetsDb.Keys.OrderBy(key => key.Length).ToList<string>();
        foreach (var bundleName in _bundleNames) {


            var _assetNames = _assetsDb[bundleName]["assetNames"];
            var _hash = _assetsDb[bundleName]["hash"];
            // Only the "LocalesData" and "GameData" types are sorted here. A locale bundle other
            // than the current language goes into noNeedLoadBundles and is left out of the bulk
            // pass.
            if (_assetsDb[bundleName].Keys.Contains("type") && _assetsDb[bundleName]["type"] != null) {
                // Дополнительный блок
                string bundleType = _assetsDb[bundleName]["type"].ToString();
                if (bundleType == "LocalesData") {
                    if (bundleName == PrefsManager.GetObj(PrefsTypes.CurrentLanguage).ToString()) {
                        // Бандл с локалью перешедшей с прошлой сесси, нужно загружать локаль для текущей сессии
                        needLoadBundles.Add(bundleName);
                     } else {
                        // Бандлы локалей для прошлой сессии, не нужны сейчас
                        noNeedLoadBundles.Add(bundleName);
                    }
                } 
                if (bundleType == "GameData"){
                    needLoadBundles.Add(bundleName);
                }                     
            } 

            for (int i = 0; i < _assetNames.Count; ++i) {

                string key = _assetNames[i].ToString();
                // A duplicate asset name does not throw; the bundle processed later replaces the
                // earlier mapping.
                if (!sidToBundleNameDependency.ContainsKey(key)) {
                    sidToBundleNameDependency.Add(key, bundleName);                    
                } else {
                    sidToBundleNameDependency[key] = bundleName;
                }


            }


            // A bundle absent from the saved table starts at version 1, after its cached copies
            // are cleared, so a stale cache entry with the same version cannot be served.
            if (!bundleNamesAndVersion.ContainsKey(bundleName)) {
				
				Caching.ClearAllCachedVersions (bundleName);

                Dictionary<string, System.Object> obj = new Dictionary<string, System.Object>();
                obj.Add("version", 1);
                obj.Add("hashAssetFile", ((System.Object)_hash[0]).ToString());
                obj.Add("hashTypeTree", ((System.Object)_hash[1]).ToString());
                bundleNamesAndVersion.Add(bundleName, obj);


            } else if (!((System.Object)_hash[0]).ToString().Equals((bundleNamesAndVersion[bundleName] as Dictionary<string, System.Object>)["hashAssetFile"].ToString())) {

                // Reached when the asset-file hash differs from the saved one. The version is
                // bumped so LoadFromCacheOrDownload misses the cache: saved version 3 with a new
                // hash becomes 4. The bumped value is stored as a string while a new entry stores
                // an int; readers go through ToString and int.Parse, so both forms work. An
                // unchanged hash leaves the entry as it is.
                Dictionary<string, System.Object> obj = new Dictionary<string, System.Object>();
                obj.Add("version", (int.Parse((bundleNamesAndVersion[bundleName] as Dictionary<string, System.Object>)["version"].ToString()) + 1).ToString());
                obj.Add("hashAssetFile", ((System.Object)_hash[0]).ToString());
                obj.Add("hashTypeTree", ((System.Object)_hash[1]).ToString());

                bundleNamesAndVersion[bundleName] = obj;
            }
        }

    }

    /// <summary>
    /// Bulk pass over every bundle in the version table. Entries in noNeedLoadBundles are skipped
    /// but still counted in wwwCountToDownload.
    /// </summary>
    IEnumerator CheckAssetBundlesAvailability() {
        wwwCountToDownload = bundleNamesAndVersion.Keys.Count;
        StartCoroutine(RefreshDownloadProgress());
        // Holds back the next start while five downloads are active.
        foreach (string bundlename in bundleNamesAndVersion.Keys) {
            while (downloadingProgress.Count >= MAX_SIMULTANEOUS_DOWNLOAD_COUNT) yield return null;
            if ( !noNeedLoadBundles.Contains(bundlename) ) 
                StartCoroutine(DownloadBundle(bundlename));

        }

       
       // Waits for every active download, then marks the pass done, which also ends
       // RefreshDownloadProgress.
       while (downloadingProgress.Count > 0) { 
            yield return null;
        }
        isBundlesLoaded = true;

        if (OnBundlesLoaded != null){
            OnBundlesLoaded();
        }
            
    }

    /// <summary>
    /// Each frame, progress is the partial progress of active downloads plus the finished count,
    /// divided by the total. With 10 bundles, 3 finished and two active at 0.5 and 0.25, it is
    /// (0.75 + 3) / 10 = 0.375.
    /// </summary>
    IEnumerator RefreshDownloadProgress() {
        while (!isBundlesLoaded) {
            downloadProgress = 0;
            for (int i = 0; i < downloadingProgress.Count; i++) {
                if (downloadingProgress.Count > i) {
                    downloadProgress += downloadingProgress[i].progress;
                }
            }
            downloadProgress += bundlesDownloaded;
            downloadProgress /= wwwCountToDownload;

            yield return null;
        }
    }

    /// <summary>
    /// Downloads one bundle into dataFromBundles. It returns at once, without touching the
    /// counters, if that bundle's data is already there.
    /// </summary>
    IEnumerator DownloadBundle(string bundleName) {

        while (!Caching.ready) yield return null;
        if ( dataFromBundles.ContainsKey(bundleName) ) // Если ресурс из бандла уже был загружен, ничего не нужно делать
            yield break;

        needLoadBundles.Add(bundleName); // Запоминаем что бандл был загружен
        noNeedLoadBundles.Remove(bundleName); // Если вдруг бандл не загрузился до этого, то нужно его удалить из listDontNeedLoad


        // The version from the table selects the cache entry, so a bumped version forces a fresh
        // download.
        WWW www = WWW.LoadFromCacheOrDownload(URL + bundleName, int.Parse((bundleNamesAndVersion[bundleName] as Dictionary<string, System.Object>)["version"].ToString()));

        downloadingProgress.Add(www);
        float time = Time.timeSinceLevelLoad;
        while (!www.isDone) {
            // While the request runs, a quick connectivity test runs every 10 seconds of level
            // time. A no-internet window is queued unless the current scene is PreGameScene.
            if (Time.timeSinceLevelLoad > time + CHECK_INTERNET_PERIOD) {
                if (!NetworkManager.checkInternetQuick() && 
                    Application.loadedLevelName != "PreGameScene") {
                    WindowManager.instance.AddWindowToQueue(WindowUtility.noInternetWindow, WindowPriority.Normal);
                }
                time = Time.timeSinceLevelLoad;
            }
            yield return null;
        }
            
        if (String.IsNullOrEmpty(www.error)) {
            AssetBundle bundle = www.assetBundle;
            // Expects an asset named like the bundle itself. Unload(false) below frees the bundle
            // but keeps this loaded ScriptableObject.
            ScriptableObject data = bundle.LoadAsset<ScriptableObject>(bundleName);
            if (!dataFromBundles.ContainsKey(bundleName)) {
                dataFromBundles.Add(bundleName, data);
                if (bundleName == PrefsManager.GetObj(PrefsTypes.CurrentLanguage).ToString()){
                    OnLocalesLoaded();
                }
            }
            
            bundle.Unload(false);
        }

        // The cleanup and the finished count run on failure as well as success, so a failed bundle
        // still counts as finished for progress and lets the bulk pass end.
        downloadingProgress.Remove(www);
        www.Dispose();
        bundlesDownloaded++;
    }


	//------ Загрузка юнитов и их добавление в PrefabsManager
    public IEnumerator AddToPrefabsManager(int sid, PrefabsManager.PrefabsType type = PrefabsManager.PrefabsType.Unit)
    {
        // Territory prefabs live in a bundle named by the sid itself. Every other type looks the
        // sid up in the asset-to-bundle table, which gives null when the sid is missing.
        string assetBundleName = string.Empty;
        switch (type)
        {
            case PrefabsManager.PrefabsType.Territory:
                {
                    assetBundleName = sid.ToString();
                    break;
                }
            case PrefabsManager.PrefabsType.Unit:
                {
                    assetBundleName = FindContainingAssetBundle(sid.ToString());
                    break;
                }
            default:
                {
                    assetBundleName = FindContainingAssetBundle(sid.ToString());
                    break;
                }
        
        }

        while (!Caching.ready)
		    yield return null;
	    
        string assetBundleNameURL = URL + assetBundleName;
        // The first caller marks the bundle false and downloads it. Any other caller for the same
        // bundle skips this block and waits in the loop below until the flag turns true or the
        // entry is removed.
        if (!loadedBundles.ContainsKey(assetBundleName))
        {
            loadedBundles.Add(assetBundleName, false);
            
            var bundleInfo = bundleNamesAndVersion[assetBundleName];
            var versionValue = (bundleInfo as Dictionary<string, System.Object>)["version"];
            var version = int.Parse(versionValue.ToString());
            WWW www = WWW.LoadFromCacheOrDownload(assetBundleNameURL, version);

            yield return www;

            if (String.IsNullOrEmpty(www.error))
            {
                AssetBundle bundle = www.assetBundle;

                GameObject[] sPrefabs = bundle.LoadAllAssets<GameObject>();
                foreach (GameObject sObject in sPrefabs)
                {
                    // Only objects with a Unit somewhere in their hierarchy are registered, keyed
                    // by their name parsed as an int, so such prefabs must be named by their
                    // numeric sid.
                    if (sObject.GetComponentInChildren<Unit>())
                    {
                        int newSid = int.Parse(sObject.name);
                        PrefabsManager.instance.AddUnit (newSid, sObject);
                    }
                    
                }
                bundle.Unload(false);
                www.Dispose();

                loadedBundles[assetBundleName] = true;

            }
            else
            {
                Debug.LogError(www.error);
                // Removing the entry releases waiting callers and lets a later call retry.
                loadedBundles.Remove(assetBundleName);
            }
        }


        while (loadedBundles.ContainsKey(assetBundleName) && !loadedBundles[assetBundleName])
        {
            yield return null;
        }

        
    }

    
    /// <summary>
    /// Fires OnLocalesLoaded right away when the current language's data is already loaded;
    /// otherwise DownloadBundle fires it after a successful download.
    /// </summary>
    public void DownloadLocale() {
        string keyLocale = PrefsManager.GetObj(PrefsTypes.CurrentLanguage).ToString();
        if ( dataFromBundles.ContainsKey(keyLocale) ) {
            OnLocalesLoaded();
        } else {
            StartCoroutine(DownloadBundle(keyLocale));
        }
    }

    /// <summary>
    /// Null until LoadActionsJson has succeeded.
    /// </summary>
    public string GetActionsString()
    {
        return actionsString;
    }

    string actionsString;
    /// <summary>
    /// Loads a TextAsset named like its bundle into actionsString, using the same loadedBundles
    /// handshake as AddToPrefabsManager. Names absent from the version table are ignored.
    /// </summary>
    public IEnumerator LoadActionsJson(string assetName) {
        while (!Caching.ready)
		    yield return null;
	    
        if (bundleNamesAndVersion.ContainsKey(assetName))
        {
            string assetBundleNameURL = URL + assetName;
            if (!loadedBundles.ContainsKey(assetName))
            {
                loadedBundles.Add(assetName, false);
                
                var bundleInfo = bundleNamesAndVersion[assetName];
                var versionValue = (bundleInfo as Dictionary<string, System.Object>)["version"];
                var version = int.Parse(versionValue.ToString());
                WWW www = WWW.LoadFromCacheOrDownload(assetBundleNameURL, version);

                yield return www;

                if (String.IsNullOrEmpty(www.error))
                {
                    AssetBundle bundle = www.assetBundle;

                    TextAsset sPrefab = bundle.LoadAsset<TextAsset>(assetName);
					MemoryStream sFile = new MemoryStream(sPrefab.bytes);
                    
                    
                    
                    StreamReader sReader = new StreamReader(sFile);

            
                    // Lines are joined without separators: the lines {, "a":1 and } become
                    // {"a":1}.
                    string sLine = "";
                    while (!sReader.EndOfStream)
                    {
                        sLine += sReader.ReadLine();
                    }
                    sReader.Close();

                    actionsString = sLine;
                    
                    bundle.Unload(false);
                    www.Dispose();

                    loadedBundles[assetName] = true;

                }
                else
                {
                    Debug.LogError("Error in action bundles load: " + www.error);
                    loadedBundles.Remove(assetName);
                }
            }


            while (loadedBundles.ContainsKey(assetName) && !loadedBundles[assetName])
            {
                yield return null;
            }
        }
	    
    }


	//-----Вспомогательные функции
    private string FindContainingAssetBundle(string sid)
    {
        // A missing sid throws inside the try; the catch logs it and returns null.
        try
        {
            return sidToBundleNameDependency[sid].ToString();
        }
        catch
        {
            Debug.LogError("Not found int AssetBundle sid: " + sid);
            return null;
        }
    }

    void ReadFromPlayerPrefs() {
        string manifestBundle = PrefsManager.GetObj(PrefsTypes.BundleVersionData).ToString();
        // An empty stored string leaves the current table in place; otherwise the table is
        // replaced by the MiniJSON result.
        if (manifestBundle != string.Empty) {
            bundleNamesAndVersion = new Dictionary<string, object>();
            bundleNamesAndVersion = MiniJSON.Json.Deserialize(manifestBundle) as Dictionary<string, System.Object>;
        }

        string sidBundle = PrefsManager.GetObj(PrefsTypes.SidToBundleNameDependency).ToString();
        if (sidBundle != string.Empty) {
            sidToBundleNameDependency = new Dictionary<string, object>();
            sidToBundleNameDependency = MiniJSON.Json.Deserialize(sidBundle) as Dictionary<string, System.Object>;
        }
    }

    void SaveToPlayerPrefs() {        
        // Written with MiniJSON in the format that ReadFromPlayerPrefs reads back.
        string manifestBundle = MiniJSON.Json.Serialize(bundleNamesAndVersion);
        PrefsManager.SetObj(PrefsTypes.BundleVersionData, manifestBundle);

        string sidString = MiniJSON.Json.Serialize(sidToBundleNameDependency);
        PrefsManager.SetObj(PrefsTypes.SidToBundleNameDependency, sidString);
    }

    void OnApplicationPause(bool pauseStatus) {
        // On resume in PreGameScene, every coroutine on this object is stopped, including running
        // downloads, and initialization starts over with fresh tables.
        if (!pauseStatus && Application.loadedLevelName == "PreGameScene") {
            StopAllCoroutines();
            StartCoroutine(Initialize());
        }
    }

    public void ClearLoadedBundlesList() {
        // Forgets the on-demand load state, so the next AddToPrefabsManager or LoadActionsJson
        // call downloads again. Callers still waiting on an entry stop waiting.
        loadedBundles.Clear();
    }

    public bool IsBundlesLoaded {
        get { return isBundlesLoaded; }
    }

    public string DownloadProgressString() {
        // Truncates to a whole percent: 0.375 with 3 of 10 bundles gives "37% (3/10)".
        return (int)(downloadProgress * 100) + "% (" + bundlesDownloaded + "/" + wwwCountToDownload + ")";
    }

    public float DownloadProgress {
        get { return downloadProgress; }
    }		
}
