using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Client of the asset bundle service. Init reads the policy's manifest from the server
/// (serverUrl + policy + "-manifest.json", kept in localAssetsPath for when the server can't be
/// reached): { "bundle.ab": { "size": bytes, "hash": md5, "assets": [asset paths] } }. A bundle
/// is saved as localAssetsPath/policy-bundle and fetched from serverUrl + policy-bundle; it is
/// missing until a download passes its MD5 check. Missing bundles are queued by name or by one of
/// their asset paths and downloaded while StartDownloadMissingAssets is in force, the latest
/// SetMissingAssetsHighestPriority first. An asset that a bundle holds loads from its downloaded
/// bundle (none until then); the bundle stays loaded under the tag it was asked with (the asset's
/// path by default) until UnloadAssetsByTag. Other assets load from Resources.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    private const string MANIFEST_SUFFIX = "-manifest.json";

    public int maxAssetDownloaders { get; set; } = 2;
    public string policyName { get; private set; }
    public string localAssetsPath { get; private set; }
    public bool isDownloadingMissingAssets { get; private set; }
    public string serverUrl { get; private set; }

    private readonly Dictionary<string, AssetInfo> _bundles = new Dictionary<string, AssetInfo>();
    private readonly Dictionary<string, AssetInfo> _assetBundles = new Dictionary<string, AssetInfo>();
    private readonly List<AssetInfo> _missingQueue = new List<AssetInfo>();
    private readonly Dictionary<AssetInfo, int> _priorities = new Dictionary<AssetInfo, int>();
    private readonly List<AssetDownloader> _downloaders = new List<AssetDownloader>();
    private readonly Dictionary<AssetInfo, AssetBundle> _loadedBundles = new Dictionary<AssetInfo, AssetBundle>();
    private readonly Dictionary<string, List<AssetInfo>> _tags = new Dictionary<string, List<AssetInfo>>();
    private int _priorityCount;
    private int _lastBytesDownloaded = -1;

    /// <summary>
    /// onInited gets 0 when the manager is ready (with the server's manifest, the saved one or
    /// none), 1 when the local folder can't be made. The queue starts empty; whether downloading
    /// is in force stays as it was.
    /// </summary>
    public void Init(string name, string policy, string serverUrl, string localPath, Action<int> onInited)
    {
        foreach (AssetDownloader downloader in _downloaders)
            downloader.Reset();
        _missingQueue.Clear();
        _priorities.Clear();
        policyName = policy;
        this.serverUrl = serverUrl;
        localAssetsPath = string.IsNullOrEmpty(localPath) ? Path.Combine(Application.persistentDataPath, name) : localPath;
        try
        {
            Directory.CreateDirectory(localAssetsPath);
        }
        catch (Exception ex)
        {
            MTDebug.LogError("[AssetBundleManager]Init: " + ex.Message);
            if (onInited != null)
                onInited(1);
            return;
        }
        StartCoroutine(LoadManifest(onInited));
    }

    private IEnumerator LoadManifest(Action<int> onInited)
    {
        string manifestName = policyName + MANIFEST_SUFFIX;
        string localManifest = Path.Combine(localAssetsPath, manifestName);
        MTJSONObject manifest = null;
        using (UnityWebRequest request = UnityWebRequest.Get(serverUrl + manifestName))
        {
            yield return request.Send();
            if (!request.isError && request.responseCode == 200)
            {
                manifest = MTJSON.Deserialize(request.downloadHandler.text, true);
                if (manifest != null && manifest.isDict)
                    FileUtil.SafeWriteAllText(localManifest, request.downloadHandler.text);
            }
        }
        if (manifest == null || !manifest.isDict)
            manifest = File.Exists(localManifest) ? MTJSON.Deserialize(FileUtil.ReadAllText(localManifest), true) : null;
        ReadManifest(manifest);
        if (onInited != null)
            onInited(0);
    }

    private void ReadManifest(MTJSONObject manifest)
    {
        _bundles.Clear();
        _assetBundles.Clear();
        _loadedBundles.Clear();
        _tags.Clear();
        if (manifest == null || !manifest.isDict)
            return;
        foreach (KeyValuePair<string, MTJSONObject> pair in manifest.dict)
        {
            AssetInfo info = new AssetInfo();
            info.name = policyName + "-" + pair.Key;
            info.size = pair.Value.GetInt("size");
            info.hash = pair.Value.GetString("hash");
            info.serverFile = serverUrl + info.name;
            info.localFile = Path.Combine(localAssetsPath, info.name);
            info.downloadFile = info.localFile + ".download";
            info.exists = File.Exists(info.localFile);
            info.EnsureBytesDownloaded();
            _bundles[pair.Key] = info;
            MTJSONObject assets = pair.Value["assets"];
            if (assets != null && assets.isList)
            {
                foreach (MTJSONObject asset in assets.list)
                    _assetBundles[asset.s] = info;
            }
        }
    }

    public bool IsBundleAsset(string assetPath)
    {
        return assetPath != null && _assetBundles.ContainsKey(assetPath);
    }

    /// <summary>
    /// An asset no bundle holds comes from Resources.
    /// </summary>
    public T LoadAsset<T>(string assetPath, string tag = null) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(assetPath))
            return null;
        AssetInfo info;
        if (!_assetBundles.TryGetValue(assetPath, out info))
            return Resources.Load<T>(assetPath);
        AssetBundle bundle;
        if (!_loadedBundles.TryGetValue(info, out bundle))
        {
            bundle = info.exists ? AssetBundle.LoadFromFile(info.localFile) : null;
            if (bundle == null)
                return null;
            _loadedBundles[info] = bundle;
        }
        tag = tag ?? assetPath;
        List<AssetInfo> tagged;
        if (!_tags.TryGetValue(tag, out tagged))
            _tags[tag] = tagged = new List<AssetInfo>();
        if (!tagged.Contains(info))
            tagged.Add(info);
        return bundle.LoadAsset<T>(assetPath);
    }

    /// <summary>
    /// Unloads the bundles loaded under the tag that no other tag still holds.
    /// </summary>
    public void UnloadAssetsByTag(string tag, bool unloadAllLoadedObjects)
    {
        List<AssetInfo> tagged;
        if (tag == null || !_tags.TryGetValue(tag, out tagged))
            return;
        _tags.Remove(tag);
        foreach (AssetInfo info in tagged)
        {
            bool held = false;
            foreach (List<AssetInfo> other in _tags.Values)
                held |= other.Contains(info);
            AssetBundle bundle;
            if (!held && _loadedBundles.TryGetValue(info, out bundle))
            {
                bundle.Unload(unloadAllLoadedObjects);
                _loadedBundles.Remove(info);
            }
        }
    }

    /// <summary>
    /// The not yet downloaded bundles named (isBundleName) or holding the asset paths named; names
    /// the manifest doesn't list are never missing.
    /// </summary>
    private List<AssetInfo> GetMissing(bool isBundleName, string[] names)
    {
        List<AssetInfo> missing = new List<AssetInfo>();
        if (names == null)
            return missing;
        Dictionary<string, AssetInfo> lookup = isBundleName ? _bundles : _assetBundles;
        foreach (string name in names)
        {
            AssetInfo info;
            if (name != null && lookup.TryGetValue(name, out info) && !info.exists && !missing.Contains(info))
                missing.Add(info);
        }
        return missing;
    }

    public bool HasMissingAssets(bool isBundleName, params string[] names)
    {
        return GetMissing(isBundleName, names).Count > 0;
    }

    /// <summary>
    /// The latest call goes first, whether its bundles are queued yet or later.
    /// </summary>
    public void SetMissingAssetsHighestPriority(bool isBundleName, params string[] names)
    {
        List<AssetInfo> missing = GetMissing(isBundleName, names);
        if (missing.Count == 0)
            return;
        _priorityCount++;
        foreach (AssetInfo info in missing)
            _priorities[info] = _priorityCount;
    }

    public void DownloadMissingAssets(bool isBundleName, params string[] names)
    {
        foreach (AssetInfo info in GetMissing(isBundleName, names))
        {
            if (!_missingQueue.Contains(info))
                _missingQueue.Add(info);
        }
    }

    public void StartDownloadMissingAssets()
    {
        isDownloadingMissingAssets = true;
        _lastBytesDownloaded = -1;
    }

    /// <summary>
    /// Running downloads stop (their partial files stay for a resume); clearQueue also forgets the
    /// queue and the priorities.
    /// </summary>
    public void StopDownloadMissingAssets(bool clearQueue)
    {
        isDownloadingMissingAssets = false;
        foreach (AssetDownloader downloader in _downloaders)
            downloader.Reset();
        if (clearQueue)
        {
            _missingQueue.Clear();
            _priorities.Clear();
        }
    }

    public bool IsMissingAssetsDownloadComplete()
    {
        foreach (AssetInfo info in _missingQueue)
        {
            if (!info.exists)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Bytes of the queued bundles, those done in this round included.
    /// </summary>
    public int GetMissingAssetsBytesTotal()
    {
        int total = 0;
        foreach (AssetInfo info in _missingQueue)
            total += info.size;
        return total;
    }

    public int GetMissingAssetsBytesDownloaded()
    {
        int bytes = 0;
        foreach (AssetInfo info in _missingQueue)
            bytes += info.exists ? info.size : Mathf.Min(info.bytesDownloaded, info.size);
        return bytes;
    }

    private bool IsLoading(AssetInfo info)
    {
        foreach (AssetDownloader downloader in _downloaders)
        {
            if (!downloader.IsIdle && downloader.Asset == info)
                return true;
        }
        return false;
    }

    private AssetInfo NextToDownload()
    {
        AssetInfo next = null;
        int nextPriority = int.MinValue;
        foreach (AssetInfo info in _missingQueue)
        {
            if (info.exists || IsLoading(info))
                continue;
            int priority;
            if (!_priorities.TryGetValue(info, out priority))
                priority = 0;
            if (priority > nextPriority)
            {
                next = info;
                nextPriority = priority;
            }
        }
        return next;
    }

    void Update()
    {
        if (!isDownloadingMissingAssets)
            return;

        foreach (AssetDownloader downloader in _downloaders.ToArray())
        {
            downloader.Update();
            AssetInfo info = downloader.Asset;
            if (downloader.IsComplete)
            {
                downloader.Reset();
                EventManager.ExecuteEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", info);
            }
            else if (downloader.IsError)
            {
                AssetDownloader.ErrorType error = downloader.Error;
                string message = downloader.ErrorMessage;
                StopDownloadMissingAssets(false);
                EventManager.ExecuteEvent<AssetDownloader.ErrorType, AssetInfo, string>("AssetBundleManager.DownloadMissingAssetFailed", error, info, message);
                EventManager.ExecuteEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", error);
                return;
            }
            if (!isDownloadingMissingAssets)
                return;
        }

        if (_missingQueue.Count > 0 && IsMissingAssetsDownloadComplete())
        {
            _missingQueue.Clear();
            _lastBytesDownloaded = -1;
            EventManager.ExecuteEvent<bool>("AssetBundleManager.DownloadMissingAssetsComplete", true);
            return;
        }

        int max = Mathf.Max(1, maxAssetDownloaders);
        while (_downloaders.Count < max)
            _downloaders.Add(new UWRAssetDownloader());
        for (int i = 0; i < _downloaders.Count; i++)
        {
            if (i >= max || !_downloaders[i].IsIdle)
                continue;
            AssetInfo next = NextToDownload();
            if (next == null)
                break;
            _downloaders[i].StartNew(next);
        }

        int bytesDownloaded = GetMissingAssetsBytesDownloaded();
        int bytesTotal = GetMissingAssetsBytesTotal();
        if (bytesTotal > 0 && bytesDownloaded != _lastBytesDownloaded)
        {
            _lastBytesDownloaded = bytesDownloaded;
            EventManager.ExecuteEvent<float, int>("AssetBundleManager.DownloadMissingAssetsProgress", (float)bytesDownloaded / bytesTotal, bytesTotal);
        }
    }
}
