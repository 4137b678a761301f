using System;
using System.Collections;
using QuabeRex;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's script: launches the GameManager (configs, user), downloads the first areas'
/// bundles, loads MapScene beside the launcher and hands over to GameManager.GotoMapScene.
/// </summary>
public class Launcher : MonoBehaviour
{
	public static bool active;

	public LauncherLoadingStep Step { get; private set; }

	void OnEnable()
	{
		active = true;
	}

	void OnDisable()
	{
		active = false;
	}

	IEnumerator Start()
	{
		Step = LauncherLoadingStep.GameManagerLaunch;
		GameManager gameManager = GameManager.Instance;
		// Saved user data is read back through the mail manager, so it must exist before InitUser.
		if (MailManager.current == null)
			gameManager.gameObject.AddComponent<MailManager>();
		gameManager.Launch();
		while (!gameManager.isLaunched)
			yield return null;

		// The user's first areas' bundles (the AssetBundleManager's manifest names them) download
		// before the map in any network state; once they are done or fail, downloading goes on only
		// as the network allows (HasDownloadSmallNecessaryAssetBundle), so a failure offline is not
		// retried at once.
		Step = LauncherLoadingStep.DownloadResouce;
		AssetBundleManager bundles = AssetBundleManager.Instance;
		gameManager.UpdateMapResouceAssetsDownloader(gameManager.User, 1);
		bool failed = false;
		Action<AssetDownloader.ErrorType> onFailed = (error) =>
		{
			failed = true;
			gameManager.HasDownloadSmallNecessaryAssetBundle = true;
		};
		EventManager.RegisterEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", onFailed);
		while (!failed && !bundles.IsMissingAssetsDownloadComplete())
			yield return null;
		EventManager.UnregisterEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", onFailed);
		gameManager.HasDownloadSmallNecessaryAssetBundle = true;

		// The map opens on its first area (MapManager.Init looks up its character): while that area's
		// bundles are missing, the download box shows and the launcher waits, the area kept queued.
		// Closed (Close, the back key), the box gives way to the quit box, whose Continue brings it back.
		AreaItem firstArea = AreaConfig.Current.items[0];
		if (firstArea.HasUnlockMissingAsset())
		{
			PopupPanelManager.Current.ShowResourcesDownloadBox();
			bool boxShown = true;
			while (firstArea.HasUnlockMissingAsset())
			{
				firstArea.DownLoadMissingAsset();
				if (FindObjectOfType<PopupPanel>() == null)
				{
					boxShown = !boxShown;
					if (boxShown)
						PopupPanelManager.Current.ShowResourcesDownloadBox();
					else
						PopupPanelManager.Current.ShowQuitGameConfirmBox();
				}
				yield return null;
			}
		}

		Step = LauncherLoadingStep.LoadMapScene;
		GameServerHelper.Instance.GetWishingTreeTapsCount(); // as LoadingScene asks on each scene change
		AsyncOperation load = SceneManager.LoadSceneAsync(SceneType.MapScene.ToString(), LoadSceneMode.Additive);
		while (!load.isDone)
			yield return null;

		Step = LauncherLoadingStep.PlayAnimation;
		yield return null;
		gameManager.GotoMapScene();
	}
}
