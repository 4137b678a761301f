using System;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job 3, the asset bundles: the launcher downloads the first areas' bundles from the assets server (a folder attached
// as the Player's --assets attaches it) before the map; they are saved only when their MD5 matches the server's
// manifest, and loaded from.
public class AssetTests : IDisposable
{
    const string DoorwayPrefab = "Assets/Art/AbResources/HopEnv/Areas/DoorwayPrefab/DoorwayPrefab.prefab";

    public void Dispose()
    {
        UrlLoader.Handler = null;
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

    // The assets server: a folder holding the first area's bundles (the prefab's bundle lists the asset it holds,
    // one path a line) and the manifest (bundle name -> size, MD5 and, for the prefab's bundle, its assets), whose
    // prefab hash is the given one or the bundle's own.
    static string Folder(string prefabHash, out byte[] prefab, out byte[] icons)
    {
        string policy = GameConfig.CurrABPolicy();
        string server = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(server);
        prefab = System.Text.Encoding.UTF8.GetBytes(DoorwayPrefab + "\n");
        icons = new byte[3000];
        new System.Random(1).NextBytes(icons);
        File.WriteAllBytes(Path.Combine(server, policy + "-doorwayprefab.ab"), prefab);
        File.WriteAllBytes(Path.Combine(server, policy + "-doorway_skinicons.ab"), icons);
        File.WriteAllText(Path.Combine(server, policy + "-manifest.json"), "{\"doorway_skinicons.ab\": {\"size\": 3000, \"hash\": \""
            + Md5(icons) + "\"}, \"doorwayprefab.ab\": {\"size\": " + prefab.Length + ", \"hash\": \"" + (prefabHash ?? Md5(prefab))
            + "\", \"assets\": [\"" + DoorwayPrefab + "\"]}}");
        return server;
    }

    // The assets server answers from the folder: the manager's start against it (the manifest is kept for later starts).
    static void Serve(string folder)
    {
        int code = -1;
        AssetBundleManager.Instance.Init("d", GameConfig.CurrABPolicy(), "file://" + folder + "/", null, v => code = v);
        Assert.True(EngineLoop.RunUntil(() => code == 0, 10));
    }

    // Job: with the assets server's folder attached, the launch downloads the first area's bundles before the map
    // (offline as the game counts it); they pass their MD5 check and are kept, and the map's first area comes from its
    // bundle. The next start, with no server, finds them kept and loads the area from them again.
    [Fact]
    public void TheLauncherDownloadsTheFirstAreasBundlesWhichAreKeptAndLoaded()
    {
        byte[] prefab, icons;
        GameServer.Attach(null, Folder(null, out prefab, out icons));
        GameHost.Launch();

        Assert.Equal(prefab, File.ReadAllBytes(Saved("doorwayprefab.ab")));
        Assert.Equal(icons, File.ReadAllBytes(Saved("doorway_skinicons.ab")));
        Assert.True(AssetBundleManager.Instance.IsBundleAsset(DoorwayPrefab));
        Assert.True(MapManager.Current.mapArea["Doorway"].IsUnlock);
        Assert.NotNull(HostInput.Find("HopEnv/DoorwayPrefab"));
        Assert.Empty(EngineLoop.Exceptions);

        EngineLoop.Quit();
        UrlLoader.Handler = null;
        GameHost.Relaunch();
        Assert.True(AssetBundleManager.Instance.IsBundleAsset(DoorwayPrefab));
        Assert.False(AreaConfig.Current.GetItem("Doorway").HasUnlockMissingAsset());
        Assert.NotNull(HostInput.Find("HopEnv/DoorwayPrefab"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A bundle whose bytes don't match the manifest's MD5 fails the launcher's download as a disk error: nothing is
    // saved, the first area stays missing and the launcher holds the map with the download box, which (online, the game
    // server's time service answering) shows the download unfinished with its Start button; with room on the disk no
    // storage notice shows. Closed, the box gives way to the quit box, whose Continue brings it back.
    [Fact]
    public void ABundleFailingItsMd5CheckIsNotSavedAndTheDownloadBoxSaysSo()
    {
        byte[] prefab, icons;
        GameServer.Attach(new GameServer(GameServer.DefaultWorldFile(GameHost.AssetsPath)),
            Folder("0123456789abcdef0123456789abcdef", out prefab, out icons));
        GameHost.Start();
        AssetDownloader.ErrorType? error = null;
        QuabeRex.EventManager.RegisterEvent<AssetDownloader.ErrorType, AssetInfo, string>("AssetBundleManager.DownloadMissingAssetFailed",
            (e, info, message) => error = error ?? e);
        SceneTable.Register();
        SceneManager.LoadSceneNow("LauncherScene", LoadSceneMode.Single);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>() != null, 300));
        EngineLoop.RunSeconds(2);

        Assert.Equal(AssetDownloader.ErrorType.Disk, error);
        Assert.True(AreaConfig.Current.GetItem("Doorway").HasUnlockMissingAsset());
        Assert.False(File.Exists(Saved("doorwayprefab.ab")));
        Assert.False(File.Exists(Saved("doorwayprefab.ab") + ".download"));
        ResourcesDownloadBox box = UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>();
        Assert.True(box.downloadInfoView.activeInHierarchy);
        Assert.True(box.downloadProgress.CurrValue < 1);
        Assert.True(box.downloadStartButton.activeInHierarchy);
        Assert.Null(UnityEngine.Object.FindObjectOfType<NotEnoughStorageBox>());
        Assert.Equal("LauncherScene", SceneManager.GetActiveScene().name);

        GameHost.Click("ResourcesDownloadBox/Close");
        Assert.Null(UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>());
        GameHost.Click("GameQuitComfirmBox/Continue");
        Assert.True(UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>().downloadStartButton.activeInHierarchy);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // An area that opens while its bundles are missing shows its lock's spinner, which opens the download box.
    [Fact]
    public void AnOpenAreaWithMissingBundlesShowsItsSpinnerWhichOpensTheDownloadBox()
    {
        GameHost.Launch();
        string entrance = "Assets/Art/AbResources/HopEnv/Areas/EntrancePrefab/EntrancePrefab.prefab";
        string server = Path.Combine(Path.GetTempPath(), "assets-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, GameConfig.CurrABPolicy() + "-manifest.json"),
            "{\"entranceprefab.ab\": {\"size\": 100, \"hash\": \"0123456789abcdef0123456789abcdef\", \"assets\": [\"" + entrance + "\"]}}");
        Serve(server);
        Assert.Null(HostInput.Find("EntranceLock/UIRotateLoading"));

        GameManager.Instance.User.GetTaskInfo("T_EntranceCleanFloor").SetStatus(TaskStatus.Active);
        EngineLoop.Run(2);
        MapManager.Current.LoadArea();
        GameHost.Click("EntranceLock/UIRotateLoading");

        Assert.False(MapManager.Current.mapArea["Entrance"].IsUnlock);
        Assert.True(HostInput.Find("EntranceLock/UIRotateLoading/loadingView") != null);
        GameHost.Shown<ResourcesDownloadBox>();
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Offline, with the first area's bundles listed by the kept manifest and missing: the launcher's download fails
    // once and is not retried, and the launcher holds the map back (which opens on that area) with the download box.
    [Fact]
    public void OfflineTheLauncherDoesNotLoopAndHoldsTheMapWhileTheFirstAreaIsMissing()
    {
        GameHost.Launch();
        byte[] prefab, icons;
        Serve(Folder(null, out prefab, out icons));
        EngineLoop.Quit();
        GameHost.Restart();
        int failures = 0;
        QuabeRex.EventManager.RegisterEvent<AssetDownloader.ErrorType, AssetInfo, string>("AssetBundleManager.DownloadMissingAssetFailed",
            (e, info, message) => failures++);
        SceneTable.Register();
        SceneManager.LoadSceneNow("LauncherScene", LoadSceneMode.Single);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>() != null, 300));
        EngineLoop.RunSeconds(5);

        Assert.Equal(1, failures);
        Assert.False(AssetBundleManager.Instance.isDownloadingMissingAssets);
        Assert.True(GameManager.Instance.HasDownloadSmallNecessaryAssetBundle);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ResourcesDownloadBox>());
        Assert.Equal("LauncherScene", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
