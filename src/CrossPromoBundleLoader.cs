/*
 * Loads a promo asset bundle from the source chosen by loadType and makes it current through
 * SetLocalBundle, which can also build the promo canvas and popup from it. Start calls LoadBundle,
 * which either loads a file synchronously or starts the LoadCloudStorage coroutine. In cloud and
 * local-network modes a RemoteSettings.Updated handler can later request a newer version. The
 * coroutine waits on the isBusyUpdatingAssetBundle flag and any shown popup, tries the requested
 * version, then falls back to the last successful version stored in PlayerPrefs and finally to the
 * StreamingAssets copy. The surviving singleton owns currentBundle and unloads a bundle when it is
 * replaced.
 */
using UnityEngine.Networking;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CrossPromoBundleLoader : MonoBehaviour {

    /// <summary>
    /// Singleton set by the first instance to wake; any later instance destroys its own GameObject
    /// in Awake.
    /// </summary>
    public static CrossPromoBundleLoader inst;

    public static string pluginVersion = "2017.3";
    /// <summary>
    /// PlayerPrefs key for the last version accepted after a manifest check; a missing key reads as
    /// 0, and ClearBundleCache writes -1.
    /// </summary>
    public static string lastSuccessfulBundleVersionKey = "CrossPromoVersion";

    public enum LoadType { directLocalAssets, cloudStorage, directLocalStreamingAssets, localNetwork }
    [Tooltip("Where are we getting the Promo bundle from. Local Editor | Veltenor Website | Default bundle in streaming assets")]
    public LoadType loadType;
    public enum Buckets { prod, dev }
    public Buckets cloudBucket;

    public string directLocalAssetsURL = "promobundle"; // Path will be 'Assets/AssetBundles/Editor/' + directLocalAssetsURL;

    //URL for our cloudstorage service
    public string cloudStorageURL = "{VELTENOR WEBSITE}";
    public string localNetworkURL = "http://10.1.4.49:8080";

    [Header("Should we generate canvas/popup instances?")]
    public bool generateCrossPromoGameObjects;

    [Header("Asset Bundle Name")]
    public string bundleName = "crosspromo"; // Asset bundle name
    AssetBundle defaultAssetBundle;

    /// <summary>
    /// Version requested by remote settings; it stays 1 until SetVersionRemoteSetting runs, and
    /// LoadCloudStorage compares it with the stored version to decide whether to fetch the
    /// manifest.
    /// </summary>
    int remoteVersion = 1;
    bool crossPromoEnabled = true;

    bool crossPromoPanel = false;

    /// <summary>
    /// True while LoadCloudStorage holds a request open; other runs of the coroutine wait on it and
    /// CanShowPopups returns false.
    /// </summary>
    bool isBusyUpdatingAssetBundle = false;

    [System.NonSerialized]
    public AssetBundle currentBundle;//the asset bundle containing all the promo assets

    internal DebugLogging logging = new DebugLogging(DebugLogging.DebugTypes.None);

    string platformName;

    public delegate void CrossPromoEvent();
    /// <summary>
    /// Raised by SetLocalBundle each time a different bundle becomes current, after any popup
    /// objects have been built.
    /// </summary>
    public event CrossPromoEvent localBundleSetEvent;

    GameObject canvasObj;

    /// <summary>
    /// Builds base/[bucket/]version/platform/bundleName, adding the bucket segment only for
    /// cloudStorage; every other load type uses localNetworkURL. Example for cloud with the prod
    /// bucket: base/prod/2017.3/Android/crosspromo. platformName is only set in Awake, so this must
    /// run after it.
    /// </summary>
    public string FullURL()
    {
        string _URL;
        if (loadType == LoadType.cloudStorage)
        {
            _URL = cloudStorageURL + "/" + cloudBucket + "/" + UnityWebRequest.EscapeURL(pluginVersion) + "/" + UnityWebRequest.EscapeURL(platformName) + "/" + bundleName;
        }
        else
        {
            _URL = localNetworkURL + "/" + UnityWebRequest.EscapeURL(pluginVersion) + "/" + UnityWebRequest.EscapeURL(platformName) + "/" + bundleName;
        }
        return _URL;
    }

    /// <summary>
    /// Same path as FullURL but ending in the platform name instead of the bundle name;
    /// LoadCloudStorage loads an AssetBundleManifest from it to read the bundle's hash.
    /// </summary>
    public string ManifestURL()
    {
        string _URL;
        if (loadType == LoadType.cloudStorage)
        {
            _URL = cloudStorageURL + "/" + cloudBucket + "/" + UnityWebRequest.EscapeURL(pluginVersion) + "/" + UnityWebRequest.EscapeURL(platformName) + "/" + UnityWebRequest.EscapeURL(platformName);
        }
        else
        {
            _URL = localNetworkURL + "/" + UnityWebRequest.EscapeURL(pluginVersion) + "/" + UnityWebRequest.EscapeURL(platformName) + "/" + UnityWebRequest.EscapeURL(platformName);
        }
        return _URL;
    }


    void Awake()
    {
        // Keeps the first instance across scene loads and destroys duplicates before they can load
        // a second bundle.
        if(!inst)
        {
            inst = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        platformName = "Android";
        // Asks Unity to keep bundles in its download cache compressed.
        Caching.compressionEnabled = true;
    }

    void Start()
    {
        LoadBundle();
    }

    /// <summary>
    /// Dispatches on loadType. Cloud storage goes online only when a positive version is stored, so
    /// a first run, or a run after ClearBundleCache has stored -1, shows the StreamingAssets bundle
    /// until remote settings supply a version. Local network always starts from the default bundle.
    /// </summary>
    void LoadBundle()
    {
        switch (loadType)
        {
            case LoadType.directLocalAssets:
                LoadLocally();
                break;
            case LoadType.cloudStorage:
                //remoteVersion will be set in the SetVersionRemoteSetting
                int bundleVersion = PlayerPrefs.GetInt(lastSuccessfulBundleVersionKey, 0);

                if (bundleVersion > 0)
                {
                    logging.Log("[CROSSPROMO] Loading from Cloud storage.");
                    StartCoroutine(LoadCloudStorage(FullURL(), bundleVersion));
                }
                else
                {
                    logging.Log("[CROSSPROMO] Loading default bundle.");
                    LoadDefaultBundle();
                }

                //If our remote settings are updated, make sure we check for new bundle.
                RemoteSettings.Updated -= SetVersionRemoteSetting;
                // Removing the handler first keeps a second LoadBundle call from registering it
                // twice.
                RemoteSettings.Updated += SetVersionRemoteSetting;

                break;

            case LoadType.directLocalStreamingAssets:
                LoadDefaultBundle();
                break;

            case LoadType.localNetwork:
                LoadDefaultBundle();
                RemoteSettings.Updated -= SetVersionRemoteSetting;
                RemoteSettings.Updated += SetVersionRemoteSetting;
                break;

            default:
                break;
        }
    }

    void LoadLocally()
    {
        // Editor path relative to the project; LoadFromFile returns null when the file is absent,
        // which is logged and leaves currentBundle unchanged.
        string bundleAtPath = "Assets/AssetBundles/Editor/" + directLocalAssetsURL;

        AssetBundle bundle = AssetBundle.LoadFromFile(bundleAtPath);

        if (bundle == null)
        {
            Debug.LogError("[CROSSPROMO] Missing bundleAtPath: " + bundleAtPath);
            return;
        }

        SetLocalBundle(bundle);
    }

    /// <summary>
    /// Requests bundle version _version at _URL through Unity's versioned cache, so a version
    /// already cached is read without a new download. Order: wait for other downloads and visible
    /// popups, wait for Caching.ready, send the request, fall back on error, check against the
    /// manifest when remote is newer, then SetLocalBundle.
    /// </summary>
    IEnumerator LoadCloudStorage(string _URL, int _version)
    {
        WaitForSeconds delay = new WaitForSeconds(0.3f);
        logging.Log("[CROSSPROMO] Checking/waiting for any existing popups or assetbundle downloads...");
        // The loop waits only while a popup's type is something other than None, so an idle popup
        // instance does not hold up the download.
        if (isBusyUpdatingAssetBundle || CrossPromoPopUp.instance != null)
        {
            while (isBusyUpdatingAssetBundle || (CrossPromoPopUp.instance != null && CrossPromoPopUp.instance.currentPopupType != CrossPromoPopUp.PopupTypes.None))
            {
                logging.Log("[CROSSPROMO] ...waiting for popup / other download to complete... isBusyUpdatingAssetBundle = '" + isBusyUpdatingAssetBundle + "', CrossPromoPopup.instance = '" + (CrossPromoPopUp.instance != null) + "'");
                yield return delay;
            }
        }

        logging.Log("[CROSSPROMO] ...no other active popup / download, waiting for Caching.ready...");
        while (!Caching.ready)
        {
            yield return delay;
        }

        logging.Log("[CROSSPROMO] ...Caching is ready, sending web request.");
        // From here until the coroutine ends, other runs wait and CanShowPopups returns false.
        isBusyUpdatingAssetBundle = true;

		using (UnityWebRequest www = UnityWebRequest.GetAssetBundle(_URL, (uint)_version, 0))
        {
            logging.Log("[CROSSPROMO] Sending web request: '" + _URL + "', version " + _version);
            yield return www.SendWebRequest();

            // The current bundle and its loaded assets are unloaded before the result is read,
            // because Unity cannot have two bundles with the same name loaded at once.
            if (currentBundle != null)
            {
                currentBundle.Unload(true);
            }

            AssetBundle loadedAssetBundle = null;
            Dictionary<string, object> customEventDict = new Dictionary<string, object>();

            // On failure it asks the cache for the stored last-good version at the same URL; if
            // that also fails, the default bundle is loaded and the coroutine ends early, so the
            // busy flag has to be cleared before yield break.
            if (!string.IsNullOrEmpty(www.error))
            {
                // We failed.
                int latestVersion = PlayerPrefs.GetInt(lastSuccessfulBundleVersionKey, 0);
                logging.Log("[CROSSPROMO] WWW error, trying to grab the last cached version ('" + latestVersion + "')...");
				using UnityWebRequest oldBundle = UnityWebRequest.GetAssetBundle(_URL, (uint)latestVersion, 0);
                yield return oldBundle.SendWebRequest();

                if (string.IsNullOrEmpty(oldBundle.error))
                {
                    logging.Log("[CROSSPROMO] ...opened old version ok, using that one.");
                    loadedAssetBundle = DownloadHandlerAssetBundle.GetContent(oldBundle);
                    customEventDict.Add("Error", "Not downloaded (bundle possibly not uploaded / mirrored?), using previously downloaded bundle");
                    customEventDict.Add("ErrorMessage", www.error);
                    UnityEngine.Analytics.Analytics.CustomEvent("CrossPromoWarning", customEventDict);
                }
                else
                {
                    logging.Log("[CROSSPROMO] ...error opening old version, using default bundle.\nwww.Error: '" + www.error + "'\noldBundle.Error: '" + oldBundle.error + "'");
                    LoadDefaultBundle();
                    customEventDict.Add("Error", "Not downloaded and no cached bundle found");
                    customEventDict.Add("ErrorMessage", www.error);
                    customEventDict.Add("OldBundleErrorMessage", oldBundle.error);
                    UnityEngine.Analytics.Analytics.CustomEvent("CrossPromoFailure", customEventDict);
                    isBusyUpdatingAssetBundle = false;
                    yield break;
                }
            }
            else
            {
                // Now we get the bundle from the result of the web request
                loadedAssetBundle = DownloadHandlerAssetBundle.GetContent(www);
                int lastSuccessfulVersion = PlayerPrefs.GetInt(lastSuccessfulBundleVersionKey, 0);
                customEventDict.Add("LastSuccessfulVersion", lastSuccessfulVersion);
                customEventDict.Add("RemoteVersion", remoteVersion);

                logging.Log("[CROSSPROMO] Opened bundle ok, checking lastSuccessfulVersion '" + lastSuccessfulVersion + "' against remote version '" + remoteVersion + "'");
                // The manifest is fetched only when remote settings name a newer version than the
                // stored one: stored 3 and remote 4 go on, while stored 4 and remote 4 use the
                // download as is.
                if (lastSuccessfulVersion < remoteVersion)
                {
                    logging.Log("[CROSSPROMO] Remote version is higher, downloading...");
                    UnityWebRequest manifestReq;
                    manifestReq = UnityWebRequest.GetAssetBundle(ManifestURL());

                    yield return manifestReq.SendWebRequest();

                    if (string.IsNullOrEmpty(manifestReq.error))
                    {
                        logging.Log("[CROSSPROMO] ...downloaded successfully. Using!, ");
                        var bundle = DownloadHandlerAssetBundle.GetContent(manifestReq);

                        // Takes the first manifest asset, then unloads the manifest bundle with
                        // false, which keeps the manifest object usable while freeing the bundle.
                        AssetBundleManifest manifest = bundle.LoadAllAssets<AssetBundleManifest>()[0];
                        bundle.Unload(false);
                        
                        Hash128 assetHash = manifest.GetAssetBundleHash(loadedAssetBundle.name);
                        // Drops every cached copy of this bundle name whose hash differs from the
                        // manifest's, so only the matching version stays in the cache.
                        Caching.ClearOtherCachedVersions(loadedAssetBundle.name, assetHash);

                        // The stored version advances only after the manifest succeeds; if the
                        // manifest fails, stored stays below remote and the check repeats on the
                        // next run.
                        PlayerPrefs.SetInt(lastSuccessfulBundleVersionKey, remoteVersion);
                        customEventDict.Add("ManifestHash", assetHash);
                        customEventDict.Add("Success", "Using downloaded version");
                        UnityEngine.Analytics.Analytics.CustomEvent("CrossPromoSuccess", customEventDict);
                    }
                    else
                    {
                        logging.Log("[CROSSPROMO] ...error downloading\nError: '" + manifestReq.error + "'");
                        customEventDict.Add("Error", "Could not get Manifest, failed to clear old bundle cache");
                        customEventDict.Add("ErrorMessage", manifestReq.error);
                        UnityEngine.Analytics.Analytics.CustomEvent("CrossPromoWarning", customEventDict);
                    }
                    manifestReq.Dispose();
                }
                else
                {
                    logging.Log("[CROSSPROMO] ...locally cached version is fine. Using that one!");
                    customEventDict.Add("Success", "Using Cached version");
                    UnityEngine.Analytics.Analytics.CustomEvent("CrossPromoSuccess", customEventDict);
                }
            }

            // Reached on both the fresh-download and the old-version paths; only the full failure
            // path skips it.
            SetLocalBundle(loadedAssetBundle);
        }

        isBusyUpdatingAssetBundle = false;
    }

    /// <summary>
    /// Reads StreamingAssets/&lt;platform&gt;/&lt;bundleName&gt; synchronously; a missing file is
    /// logged and no bundle is set.
    /// </summary>
    void LoadDefaultBundle()
    {
        //Load the defaults saved in the StreamingAssets folder
        string bundleAtPath = System.IO.Path.Combine(Application.streamingAssetsPath, platformName);
        bundleAtPath = System.IO.Path.Combine(bundleAtPath, bundleName);

        AssetBundle _bundle = AssetBundle.LoadFromFile(bundleAtPath);
        if (_bundle != null)
        {
            logging.Log("[CROSSPROMO] Loaded default bundle from '" + bundleAtPath + "', setting local bundle now.");
            SetLocalBundle(_bundle);
        }
        else
        {
            logging.LogError("[CROSSPROMO] Missing Default Bundle At Path: " + bundleAtPath);
        }
    }


    /// <summary>
    /// Handler for RemoteSettings.Updated. It stores the panel flag in PlayerPrefs as 1 or 0 for
    /// CrossPromoPanelPopupOnStartup, returns without loading when the promo is disabled, and
    /// otherwise treats version 0, which is what GetInt returns for a missing key, as a request for
    /// the default bundle.
    /// </summary>
    void SetVersionRemoteSetting()
    {
        remoteVersion = RemoteSettings.GetInt("CrossPromoBundleVersion");
        crossPromoEnabled = RemoteSettings.GetBool("CrossPromoEnabled", true);

        crossPromoPanel = RemoteSettings.GetBool("CrossPromoPanel", false);
        int popUpVal = (crossPromoPanel) ? 1 : 0;
        PlayerPrefs.SetInt("CrossPromoPanel", popUpVal);
        
        logging.Log("[CROSSPROMO] Remote Settings updated, crossPromoEnabled = '" + crossPromoEnabled + "', remoteVersion = '" + remoteVersion);

        if (!crossPromoEnabled) { return; }

        if (remoteVersion == 0)
        {
            LoadDefaultBundle();
        }
        else
        {
            // remoteVersion becomes the cache version, so a version already cached loads without a
            // download; in localNetwork mode FullURL points at localNetworkURL.
            StartCoroutine(LoadCloudStorage(FullURL(), remoteVersion));
        }
    }

    //This function tells us if we have a bundle loaded, used at start up to make sure we have something to display before creating assets
    public bool IsBundleLoaded()
    {
        if (currentBundle != null)
        {
            return true;
        }
        else
        {
            Debug.LogWarning("No Cross Promo Bundle Cached or Downloaded: Ignoring");
            return false;
        }
    }

    public bool IsCrossPromoEnabled()
    {
        return crossPromoEnabled;
    }

    /// <summary>
    /// True only with a bundle loaded, the promo enabled and no download in progress;
    /// CrossPromoPanelPopupOnStartup polls this every frame.
    /// </summary>
    public bool CanShowPopups()
    {
        logging.Log("[CROSSPROMO] CanShowPopups(): currentBundle = " + (currentBundle) + ", crossPromoEnabled = " + (crossPromoEnabled) + ", isBusyUpdatingAssetBundle = '" + (isBusyUpdatingAssetBundle) + "'");
        return currentBundle != null && crossPromoEnabled && !isBusyUpdatingAssetBundle;
    }

    /// <summary>
    /// Editor context-menu action; when the cache clears it stores -1, so the next cloud start
    /// loads the default bundle instead of asking for a cached version.
    /// </summary>
    [ContextMenu("Clear Bundle Cache")]
    void ClearBundleCache()
    {
        bool cacheCleared = Caching.ClearCache();
        if (cacheCleared)
        {
            PlayerPrefs.SetInt(lastSuccessfulBundleVersionKey, -1);
        }
    }

    /// <summary>
    /// Ignores a bundle equal to the current one. Otherwise it unloads the old bundle with its
    /// assets; when generateCrossPromoGameObjects is set, it replaces any popup, builds the canvas
    /// once and keeps it across scenes, then adds a fresh PNL_CrossPromo under it. Listeners are
    /// notified next, and an existing popup receives the PromoData asset from the new bundle.
    /// </summary>
    void SetLocalBundle(AssetBundle _bundle)
    {
        if (currentBundle != _bundle)
        {
            if (currentBundle != null)
            {
                currentBundle.Unload(true);
            }
            currentBundle = _bundle;

            if (generateCrossPromoGameObjects)
            {
                if (CrossPromoPopUp.instance != null)
                {
                    Destroy(CrossPromoPopUp.instance.gameObject);
                    // Destroy takes effect later in the frame, so the static is cleared at once to
                    // stop code later in this call from treating the old popup as live.
                    CrossPromoPopUp.instance = null;
                }

                if (canvasObj == null)
                {
                    GameObject canvasPrefab = currentBundle.LoadAsset<GameObject>("CrossPromoCanvas");
                    canvasObj = Instantiate(canvasPrefab);
                    canvasObj.AddComponent<CrossPromoiPhoneXAdjustment>();
                    DontDestroyOnLoad(canvasObj);
                }

                GameObject popupObj = currentBundle.LoadAsset<GameObject>("PNL_CrossPromo");
                Instantiate(popupObj, canvasObj.transform);
            }

            if (localBundleSetEvent != null)
                localBundleSetEvent();

            if(CrossPromoPopUp.instance != null)
            {
                 CrossPromoPopUp.instance.UpdateBundleInfo(currentBundle.LoadAsset<PromoDataObject>("PromoData"));
            }
        }
    }
}
