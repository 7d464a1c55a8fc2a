/*
 * Downloads and caches this platform's asset bundles and hands out bundles and prefabs from them.
 * StartDownload pauses ad cache downloads and runs DownloadManifest, which fetches a version
 * string from the game server, then that version's manifest bundle, then every bundle the manifest
 * lists, retrying each failed request. Bundles are keyed in knownAssetBundles by their name
 * without its last underscore suffix, and lookups lower-case the requested name first. Cached
 * bundles are loaded in a first pass, which sets IsCacheLoadedComplete, and uncached ones are
 * downloaded in a second pass, both in priority order. In the editor with useAssetBundlesInEditor
 * off, no download runs, and GetPrefab, HasToDownloadBundle and GetAssetBundle return null or
 * false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pairs the full manifest name, which the download URL is built from, with its manifest hash.
/// assetBundle stays null until the bundle has been loaded from cache or downloaded.
/// </summary>
public class AssetBundleInfo
{
    public string name;
    public Hash128 hash;
    public AssetBundle assetBundle;

    public AssetBundleInfo(string name, Hash128 hash)
    {
        this.name = name;
        this.hash = hash;
    }
}
public class AssetBundlesManager : MonoBehaviorSingleton<AssetBundlesManager>
{
    /// <summary>
    /// These are URL prefixes; bundle and manifest names are appended to them directly, with no
    /// separator added.
    /// </summary>
    public string iosUrlRoot;
    public string androidUrlRoot;
    public string webplayerUrlRoot;
    public string webglUrlRoot;
    /// <summary>
    /// These are the per-platform base names of the manifest bundle; the download appends '-' and
    /// the server version to them.
    /// </summary>
    public string iosManifestFileName = "ios";
    public string androidManifestFileName = "android";
    public string webplayerManifestFileName = "webplayer";
    public string webglManifestFileName = "webgl";
    public bool useAssetBundlesInEditor;
    public bool editorPauseDownload;
    public bool showDownloadingInfo;
    public bool showLogs;

    /// <summary>
    /// Holds the server version string and is null until fetched. Once set, later StartDownload
    /// calls reuse it and skip the version request.
    /// </summary>
    string version;

    /// <summary>
    /// The same reuse rule applies here: a manifest loaded once is kept, so later runs go straight
    /// to the bundle passes.
    /// </summary>
    AssetBundleManifest manifest;

    /// <summary>
    /// Keyed by the manifest name with its last underscore suffix removed; the dictionary is
    /// cleared and rebuilt on each run.
    /// </summary>
    Dictionary<string, AssetBundleInfo> knownAssetBundles = new Dictionary<string, AssetBundleInfo>();

    /// <summary>
    /// Measured in percent: it is 10 once the manifest is loaded, and each loaded bundle then adds
    /// an equal share of the remaining 90.
    /// </summary>
    float downloadProgress;
    public float DownloadProgress { get { return downloadProgress; } }

    bool downloadComplete;
    bool downloadStarted;

    public bool IsDownloadStarted { get { return downloadStarted; } }

    public bool IsDownloadComplete { get { return downloadComplete; } }

    string currentBundle = string.Empty;
    public string CurrentBundle { get { return currentBundle; } }

    bool cacheLoadedComplete;
    public bool IsCacheLoadedComplete { get { return cacheLoadedComplete; } }

    /// <summary>
    /// Sets the load order: names from the AssetBundlesPriority resource come first, then the other
    /// manifest bundles in manifest order. Names the manifest does not know are removed.
    /// </summary>
    List<string> assetBundlesNamesPriorized;

    /// <summary>
    /// Each call resets the completion flags; ad-network caching stays paused until the whole
    /// download has finished.
    /// </summary>
    public void StartDownload()
    {
        downloadComplete = false;
        cacheLoadedComplete = false;
        downloadStarted = true;
        MonoBehaviorSingleton<AdNetworkManager>.Instance.PauseCacheDownloads();
        if(Application.isEditor && !useAssetBundlesInEditor)
        {
            cacheLoadedComplete = true;
            downloadComplete = true;
            downloadProgress = 100f;
            MonoBehaviorSingleton<AdNetworkManager>.Instance.ResumeCacheDownloads();
        }
        else
        {
            StartCoroutine(DownloadManifest());
        }
    }

    public GameObject GetPrefab(string assetBundleName, string prefabName)
    {
        if (Application.isEditor && !useAssetBundlesInEditor)
            return null;

        // Returns null both for an unknown bundle and for one not loaded yet, so a caller cannot
        // tell these cases apart from a missing prefab.
        assetBundleName = assetBundleName.ToLowerInvariant();
        if (knownAssetBundles.ContainsKey(assetBundleName) == false)
            return null;

        AssetBundleInfo bundleInfo = knownAssetBundles[assetBundleName];
        if(bundleInfo.assetBundle == null)
        {
            return null;
        }

        GameObject prefab = bundleInfo.assetBundle.LoadAsset<GameObject>(prefabName);
        return prefab;
    }

    public bool IsHeroDownloaded(string modelId)
    {
        // modelId is split as bundle/asset; a modelId with no '/' makes splitted[1] throw an
        // IndexOutOfRangeException.
        string[] splitted = modelId.Split('/');
        string assetBundleName = splitted[0];
        string assetName = splitted[1];

        assetBundleName = assetBundleName.ToLowerInvariant();
        // A name that is not a known bundle is logged and reported as downloaded (true); a known
        // bundle that is not loaded yet returns false.
        if (knownAssetBundles.ContainsKey(assetBundleName) == false)
        {
            Debug.LogError(modelId + " isn't an asset bundle");
            return true;
        }

        AssetBundleInfo bundleInfo = knownAssetBundles[assetBundleName];
        if (bundleInfo.assetBundle == null)
        {
            return false;
        }

        return bundleInfo.assetBundle.Contains(assetName);
    }

    public bool HasToDownloadBundle(string assetBundleName)
    {
        if (Application.isEditor && !useAssetBundlesInEditor)
            return false;

        assetBundleName = assetBundleName.ToLowerInvariant();

        if (knownAssetBundles.ContainsKey(assetBundleName) == false)
            return false;

        AssetBundleInfo bundleInfo = knownAssetBundles[assetBundleName];
        // Returns true only for a manifest bundle that is not loaded yet; unknown names and the
        // editor bypass both return false.
        if (bundleInfo.assetBundle == null)
            return true;
        return false;
    }

    public AssetBundle GetAssetBundle(string assetBundleName)
    {
        if(Application.isEditor && !useAssetBundlesInEditor)
        {
            Debug.LogError("Don't use AssetBundleManager.GetAssetBundle() in the editor if useAssetBundlesInEditor is false");
            return null;
        }

        assetBundleName = assetBundleName.ToLowerInvariant();

        if (knownAssetBundles.ContainsKey(assetBundleName) == false)
        {
            Debug.LogError("Unknown asset bundle: " + assetBundleName);
            return null;
        }

        AssetBundleInfo bundleInfo = knownAssetBundles[assetBundleName];
        return bundleInfo.assetBundle;
    }

    string GetAssetURL(string assetName)
    {
        // The editor uses the web player root whatever the build target; unlisted platforms get an
        // empty string.
        if (Application.isEditor)
            return webplayerUrlRoot + assetName;


        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return androidUrlRoot + assetName;
            case RuntimePlatform.IPhonePlayer:
                return iosUrlRoot + assetName;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
                return webplayerUrlRoot + assetName;
            case RuntimePlatform.WebGLPlayer:
                return webglUrlRoot + assetName;
            default:
                return string.Empty;
        }
    }

    string GetMainManifestURL()
    {
        // Chooses the root by platform in the same way as GetAssetURL, but appends that platform's
        // manifest base name.
        if (Application.isEditor)
            return webplayerUrlRoot + webplayerManifestFileName;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return androidUrlRoot + androidManifestFileName;
            case RuntimePlatform.IPhonePlayer:
                return iosUrlRoot + iosManifestFileName;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
                return webplayerUrlRoot + webplayerManifestFileName;
            case RuntimePlatform.WebGLPlayer:
                return webglUrlRoot + webglManifestFileName;
            default:
                return string.Empty;
        }
    }

    string GetVersionURL()
    {
        string gameServerURL = GameData.Instance.GetGameServerURL();
        // Drops the last path segment of the game server URL and appends the version query. For
        // example, a server URL of x/y/z gives x/y/getAssetBundleVersion?platformId=...
        int i = gameServerURL.LastIndexOf('/');
        string serverRoot = gameServerURL.Substring(0, i);
        string url = serverRoot + "/getAssetBundleVersion?platformId=" + AccountServer.GetPlatformId() + "&clientVersion=" + VersionManager.GetClientVersion();
        return url;
    }

    IEnumerator DownloadManifest()
    {
        downloadProgress = 0f;
        downloadComplete = false;
        if (showLogs)
            Debug.Log("Starting asset bundles download");
        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;
        if (showLogs)
            Debug.Log("Caching enabled: " + enabled);

        // Retries every 10 unscaled seconds until a non-empty version arrives. The random
        // ignoreCache value varies each request URL, so a cached response is unlikely to be
        // reused.
        while (version == null)
        {
            // get the version
            string versionUrl = GetVersionURL() + "&ignoreCache=" + Random.Range(0, 9999999);

            if (showLogs)
                Debug.Log("Downloading version from: " + versionUrl);
            using (WWW www = new WWW(versionUrl))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.LogWarning("WWW version download had an error:" + www.error + ", will retry");
                }
                else
                {
                    if (string.IsNullOrEmpty(www.text))
                    {
                        Debug.LogError("Empty version received from server");
                    }
                    else
                    {
                        version = www.text;
                        // Line breaks are stripped because the version is spliced into the
                        // manifest URL.
                        version = version.Replace("\n", string.Empty).Replace("\r", string.Empty);
                        if (showLogs)
                            Debug.Log("Version received: " + www.text);
                    }
                }
            }

            if (version == null)
            {
                Debug.Log("Waiting 10 seconds before retrying version download..");
                // Unscaled time keeps the wait at ten real seconds even when Time.timeScale is
                // zero or changed.
                float waitingTime = 10f;
                while (waitingTime >= 0f)
                {
                    yield return null;
                    waitingTime -= Time.unscaledDeltaTime;
                }
            }
        }

        // The manifest bundle is requested as base name, '-' and version; for example, version 12
        // on Android requests androidUrlRoot + "android-12". Unload(false) frees the bundle but
        // keeps the loaded manifest object.
        while (manifest == null)
        {
            // build the manifest file URL
            string manifestUrl = GetMainManifestURL() + "-" + version + "?ignoreCache=" + Random.Range(0, 9999999);

            if (showLogs)
                Debug.Log("Downloading asset bundles manifest file from: " + manifestUrl);

            // Start a download of the given URL
            using (WWW www = new WWW(manifestUrl))
            {
                // Wait for download to complete
                yield return www;

                if (string.IsNullOrEmpty(www.error) == false)
                {
                    Debug.LogWarning("WWW manifest download had an error:" + www.error);
                }
                else if (www.assetBundle == null)
                {
                    Debug.LogError("Missing asset bundle file in " + manifestUrl);
                }
                else if (!www.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest"))
                {
                    Debug.LogError("Asset bundle file " + manifestUrl + " doesn't contain an 'assetbundlemanifest'");
                    www.assetBundle.Unload(false);
                }
                else
                {
                    if (showLogs)
                        Debug.Log("Manifest file downloaded");
                    AssetBundle bundle = www.assetBundle;
                    manifest = bundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
                    bundle.Unload(false);
                }
            }

            if(manifest == null)
            {
                if (showLogs)
                    Debug.Log("Waiting 10 seconds before retrying manifest file download..");
                float waitingTime = 10f;
                while(waitingTime >=0f)
                {
                    yield return null;
                    waitingTime -= Time.unscaledDeltaTime;
                }
            }
        }

        downloadProgress = 10f;

        // Cache all the known assets
        knownAssetBundles.Clear();
        // The count covers every manifest bundle, and both passes increase the loaded counter. For
        // example, with 4 bundles of which 3 are cached, progress is 10 + 3 * 90 / 4 = 77.5 after
        // the first pass.
        int assetBundlesCount =0;
        int assetBundlesDownloaded =0;

        // The resource holds one bundle name per line, split on '\n' only. Any line that does not
        // exactly match a manifest name is dropped with a warning below.
        TextAsset priorityTextAsset = Resources.Load<TextAsset>("AssetBundlesPriority");
        if(priorityTextAsset != null)
        {
            assetBundlesNamesPriorized = new List<string>(priorityTextAsset.text.Split('\n'));
        }
        else
        {
            assetBundlesNamesPriorized = new List<string>();
        }

        foreach (string assetBundleName in manifest.GetAllAssetBundles())
        {
            string hashlessName = RemoveHashFromAssetBundleName(assetBundleName);
            // Add throws if two manifest names reduce to the same name once the suffix is removed.
            knownAssetBundles.Add(hashlessName, new AssetBundleInfo(assetBundleName, manifest.GetAssetBundleHash(assetBundleName)));
            assetBundlesCount++;


            if (!assetBundlesNamesPriorized.Contains(hashlessName))
            {
                assetBundlesNamesPriorized.Add(hashlessName);
            }
        }

        // The loop walks backward, so RemoveAt does not shift entries that are still to be
        // checked.
        for (int i = assetBundlesNamesPriorized.Count-1 ; i >= 0 ; i--)
        {
            if (!knownAssetBundles.ContainsKey(assetBundlesNamesPriorized[i]))
            {
                Debug.LogWarning("Missing asset bundle " + assetBundlesNamesPriorized[i] + " in known asset bundles");
                assetBundlesNamesPriorized.RemoveAt(i);
            }
        }

        for (int i = 0; i < assetBundlesNamesPriorized.Count; i++)
        {
            AssetBundleInfo bundleInfo = knownAssetBundles[assetBundlesNamesPriorized[i]];
            string bundleUrl = GetAssetURL(bundleInfo.name);
            currentBundle = bundleInfo.name;
            // In the first pass, only bundles whose exact hash is already cached are loaded, and a
            // failed attempt is retried with no delay. Uncached bundles are left for the second
            // pass.
            if (Caching.IsVersionCached(bundleUrl, bundleInfo.hash))
            {
                Caching.MarkAsUsed(bundleUrl, bundleInfo.hash);
                AssetBundle bundle = null;
                while (bundle == null)
                {
                    if (showLogs)
                        Debug.Log("Loading asset from cache " + bundleUrl);
                    using (WWW www = UnityEngine.WWW.LoadFromCacheOrDownload(GetAssetURL(bundleInfo.name), bundleInfo.hash))
                    {
                        yield return www;

                        if (!string.IsNullOrEmpty(www.error))
                        {
                            Debug.LogWarning("WWW download had an error:" + www.error + ", will retry");
                        }
                        else if (www.assetBundle == null)
                        {
                            Debug.LogError("Missing asset bundle file in " + bundleUrl);
                        }
                        else
                        {
                            Caching.MarkAsUsed(bundleUrl, bundleInfo.hash);
                            bundle = www.assetBundle;
                            
                            assetBundlesDownloaded++;
                            downloadProgress = 10 + assetBundlesDownloaded * 90f / assetBundlesCount;
                        }
                    }
                }

                bundleInfo.assetBundle = bundle;
            }
        }
        // IsCacheLoadedComplete becomes true here, before any uncached bundle is fetched over the
        // network.
        cacheLoadedComplete = true;

        for (int i = 0; i < assetBundlesNamesPriorized.Count; i++)
        {
            AssetBundleInfo bundleInfo = knownAssetBundles[assetBundlesNamesPriorized[i]];
            string bundleUrl = GetAssetURL(bundleInfo.name);
            currentBundle = bundleInfo.name;

            if (Caching.IsVersionCached(bundleUrl, bundleInfo.hash))
            {
                // we already have this version
                continue;
            }

            // this version is not yet cached, we have to manually download it
            AssetBundle bundle = null;
            while (bundle == null)
            {
                // In the editor, editorPauseDownload holds the loop here before each download
                // attempt.
                while (Application.isEditor && editorPauseDownload)
                    yield return null;

                if (showLogs)
                    Debug.Log("Downloading asset " + bundleUrl);
                using (WWW www = UnityEngine.WWW.LoadFromCacheOrDownload(GetAssetURL(bundleInfo.name), bundleInfo.hash))
                {
                    yield return www;

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogWarning("WWW download had an error:" + www.error + ", will retry");
                    }
                    else if (www.assetBundle == null)
                    {
                        Debug.LogError("Missing asset bundle file in " + bundleUrl);
                    }
                    else
                    {
                        if (showLogs)
                            Debug.Log("Asset file " + bundleUrl + " downloaded");
                        Caching.MarkAsUsed(bundleUrl, bundleInfo.hash);
                        bundle = www.assetBundle;

                        assetBundlesDownloaded++;

                        downloadProgress = 10.0f + assetBundlesDownloaded * 90f / assetBundlesCount;
                    }
                }

                // After a failed attempt, the loop waits 2 unscaled seconds before retrying the
                // same bundle.
                if(bundle == null)
                {
                    if (showLogs)
                        Debug.Log("Waiting 2 seconds before retrying asset file download..");
                    float waitingTime = 2f;
                    while (waitingTime >= 0f)
                    {
                        yield return null;
                        waitingTime -= Time.unscaledDeltaTime;
                    }
                }
            }

            bundleInfo.assetBundle = bundle;
        }

        if (showLogs)
            Debug.Log("All asset bundle files downloaded / updated");

        downloadProgress = 100f;
        downloadComplete = true;
        MonoBehaviorSingleton<AdNetworkManager>.Instance.ResumeCacheDownloads();
    }

    public void UnloadAssetBundles()
    {
        // Unload(true) also destroys every object already loaded from each bundle.
        foreach (AssetBundleInfo bundle in knownAssetBundles.Values)
        {
            if(bundle.assetBundle != null)
                bundle.assetBundle.Unload(true);
        }
    }

    static string RemoveHashFromAssetBundleName(string assetBundleName)
    {
        // Cuts the name at its last underscore; for example, "heroes_ab12" becomes "heroes". A
        // name with no underscore, or whose only underscore is its first character, is returned
        // unchanged.
        int i = assetBundleName.LastIndexOf('_');
        if (i > 0)
            assetBundleName = assetBundleName.Substring(0, i);
        return assetBundleName;
    }

    public GUIStyle guiStyle;

    void OnGUI()
    {
        // Draws a debug label in the top-right corner; the complete state is checked before the
        // in-progress state.
        if(showDownloadingInfo)
        {
            Rect r = new Rect(Screen.width-350, 50 , 350, 100);
            if(IsDownloadComplete)
            {
                GUI.Label(r, "Download complete", guiStyle);
            }
            else if(downloadStarted)
            {
                GUI.Label(r, "Download progress: " + DownloadProgress + "%" + '\n' + "Current bundle: " + currentBundle, guiStyle);
            }
            else
            {
                GUI.Label(r, "Download not started", guiStyle);
            }
        }


    }


}
