using System;
using System.IO;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Client of the asset bundle service: loads bundled assets and downloads missing bundles. This
/// build ships no bundles and lists none to download, so no asset is a bundle asset, nothing is
/// missing, and assets load from Resources.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    public int maxAssetDownloaders { get; set; }
    public string policyName { get; private set; }
    public string localAssetsPath { get; private set; }
    public bool isDownloadingMissingAssets { get; private set; }
    public string serverUrl { get; private set; }

    /// <summary>
    /// onInited gets 0 when the manager is ready.
    /// </summary>
    public void Init(string name, string policy, string serverUrl, string localPath, Action<int> onInited)
    {
        policyName = policy;
        this.serverUrl = serverUrl;
        localAssetsPath = string.IsNullOrEmpty(localPath) ? Path.Combine(Application.persistentDataPath, name) : localPath;
        if (onInited != null)
            onInited(0);
    }

    public bool IsBundleAsset(string assetPath)
    {
        return false;
    }

    /// <summary>
    /// An asset no bundle holds comes from Resources.
    /// </summary>
    public T LoadAsset<T>(string assetPath, string tag = null) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(assetPath))
            return null;
        return Resources.Load<T>(assetPath);
    }

    public void UnloadAssetsByTag(string tag, bool unloadAllLoadedObjects)
    {
    }

    public bool HasMissingAssets(bool isBundleName, params string[] names)
    {
        return false;
    }

    public void SetMissingAssetsHighestPriority(bool isBundleName, params string[] names)
    {
    }

    public void DownloadMissingAssets(bool isBundleName, params string[] names)
    {
    }

    /// <summary>
    /// With nothing missing there is nothing to download, so no download starts.
    /// </summary>
    public void StartDownloadMissingAssets()
    {
    }

    public void StopDownloadMissingAssets(bool clearQueue)
    {
        isDownloadingMissingAssets = false;
    }

    public bool IsMissingAssetsDownloadComplete()
    {
        return true;
    }

    public int GetMissingAssetsBytesTotal()
    {
        return 0;
    }

    public int GetMissingAssetsBytesDownloaded()
    {
        return 0;
    }
}
