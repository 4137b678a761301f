using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

// Job 3, the asset bundles: the areas' bundles download from the assets server (a file:// folder here) and are saved
// only when their MD5 matches the server's manifest.
public class AssetTests
{
    // The assets server answers: a folder holding each bundle and the manifest (bundle name -> size, MD5 and, for an
    // area's bundle, its assets), then the manager's start against it.
    static void Serve(string manifest, params (string name, byte[] data)[] bundles)
    {
        string policy = GameConfig.CurrABPolicy();
        string server = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(server);
        foreach (var b in bundles)
            File.WriteAllBytes(Path.Combine(server, policy + "-" + b.name), b.data);
        File.WriteAllText(Path.Combine(server, policy + "-manifest.json"), manifest);
        int code = -1;
        AssetBundleManager.Instance.Init("d", policy, "file://" + server + "/", null, v => code = v);
        Assert.True(EngineLoop.RunUntil(() => code == 0, 10));
    }

    static string Md5(byte[] bytes)
    {
        using (MD5 md5 = MD5.Create())
            return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
    }

    static string Saved(string bundle)
    {
        return Path.Combine(AssetBundleManager.Instance.localAssetsPath, GameConfig.CurrABPolicy() + "-" + bundle);
    }

    // The first area's bundles are missing once the server lists them; the map's download queue fetches them with the
    // download box up, saves them, and a second start offline finds nothing missing.
    [Fact]
    public void TheAreasBundlesDownloadPassTheirMd5CheckAndAreKept()
    {
        GameHost.Launch();
        AreaItem doorway = AreaConfig.Current.GetItem("Doorway");
        byte[] icons = new byte[3000], prefab = new byte[5000];
        new System.Random(1).NextBytes(icons);
        new System.Random(2).NextBytes(prefab);
        Serve("{\"doorway_skinicons.ab\": {\"size\": 3000, \"hash\": \"" + Md5(icons) + "\"}, \"doorwayprefab.ab\": {\"size\": 5000, \"hash\": \""
            + Md5(prefab) + "\", \"assets\": [\"" + doorway.UnlockResourcePath() + "\"]}}", ("doorway_skinicons.ab", icons), ("doorwayprefab.ab", prefab));
        Assert.True(doorway.HasUnlockMissingAsset());

        GameManager.Instance.MarkUpdateMapResouceAssetsDownloaderByCurrUser();
        EngineLoop.Step();
        Assert.Equal(8000, AssetBundleManager.Instance.GetMissingAssetsBytesTotal());
        PopupPanelManager.Current.ShowResourcesDownloadBox();
        GameHost.Shown<ResourcesDownloadBox>();
        Assert.True(EngineLoop.RunUntil(() => !doorway.HasUnlockMissingAsset(), 60));
        EngineLoop.Run(10);

        Assert.Equal(prefab, File.ReadAllBytes(Saved("doorwayprefab.ab")));
        Assert.Equal(icons, File.ReadAllBytes(Saved("doorway_skinicons.ab")));
        Assert.True(AssetBundleManager.Instance.IsMissingAssetsDownloadComplete());
        Assert.Null(UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>());
        Assert.Empty(EngineLoop.Exceptions);
        EngineLoop.Quit();
        GameHost.Relaunch();
        Assert.False(AreaConfig.Current.GetItem("Doorway").HasUnlockMissingAsset());
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A bundle whose bytes don't match the manifest's MD5 fails as a disk error: nothing is saved, it stays missing,
    // and with room on the disk no storage notice shows.
    [Fact]
    public void ABundleFailingItsMd5CheckIsNotSaved()
    {
        GameHost.Launch();
        byte[] data = new byte[2000];
        Serve("{\"dailybonus.ab\": {\"size\": 2000, \"hash\": \"0123456789abcdef0123456789abcdef\"}}", ("dailybonus.ab", data));
        AssetDownloader.ErrorType? error = null;
        QuabeRex.EventManager.RegisterEvent<AssetDownloader.ErrorType, AssetInfo, string>("AssetBundleManager.DownloadMissingAssetFailed",
            (e, info, message) => error = error ?? e);

        AssetBundleManager.Instance.SetMissingAssetsHighestPriority(true, "dailybonus.ab");
        AssetBundleManager.Instance.DownloadMissingAssets(true, "dailybonus.ab");
        PopupPanelManager.Current.ShowResourcesDownloadBox();
        EngineLoop.Run(10);

        Assert.Equal(AssetDownloader.ErrorType.Disk, error);
        Assert.True(AssetBundleManager.Instance.HasMissingAssets(true, "dailybonus.ab"));
        Assert.False(File.Exists(Saved("dailybonus.ab")));
        Assert.False(File.Exists(Saved("dailybonus.ab") + ".download"));
        GameHost.Shown<ResourcesDownloadBox>();
        Assert.Null(UnityEngine.Object.FindObjectOfType<NotEnoughStorageBox>());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
