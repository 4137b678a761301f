using System;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Client of the asset bundle service: loads bundled assets and downloads missing bundles.
/// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    public int maxAssetDownloaders { get; set; }
    public string policyName { get; private set; }
    public string localAssetsPath { get; private set; }
    public bool isDownloadingMissingAssets { get; private set; }

    public void Init(string name, string policy, string serverUrl, string localPath, Action<int> onInited)
    {
        throw new NotImplementedException();
    }

    public bool IsBundleAsset(string assetPath)
    {
        throw new NotImplementedException();
    }

    public T LoadAsset<T>(string assetPath, string tag = null) where T : UnityEngine.Object
    {
        throw new NotImplementedException();
    }

    public void UnloadAssetsByTag(string tag, bool unloadAllLoadedObjects)
    {
        throw new NotImplementedException();
    }

    public bool HasMissingAssets(bool isBundleName, params string[] names)
    {
        throw new NotImplementedException();
    }

    public void SetMissingAssetsHighestPriority(bool isBundleName, params string[] names)
    {
        throw new NotImplementedException();
    }

    public void DownloadMissingAssets(bool isBundleName, params string[] names)
    {
        throw new NotImplementedException();
    }

    public void StartDownloadMissingAssets()
    {
        throw new NotImplementedException();
    }

    public void StopDownloadMissingAssets(bool clearQueue)
    {
        throw new NotImplementedException();
    }

    public bool IsMissingAssetsDownloadComplete()
    {
        throw new NotImplementedException();
    }

    public int GetMissingAssetsBytesTotal()
    {
        throw new NotImplementedException();
    }

    public int GetMissingAssetsBytesDownloaded()
    {
        throw new NotImplementedException();
    }
}
