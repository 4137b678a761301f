using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's script: launches the GameManager (configs, user), loads MapScene beside the
/// launcher and hands over to GameManager.GotoMapScene.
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
		// The launcher's own resources ship with the build; missing map bundles are fetched by the
		// AssetBundleManager after launch.
		Step = LauncherLoadingStep.DownloadResouce;
		yield return null;

		Step = LauncherLoadingStep.GameManagerLaunch;
		GameManager gameManager = GameManager.Instance;
		// Saved user data is read back through the mail manager, so it must exist before InitUser.
		if (MailManager.current == null)
			gameManager.gameObject.AddComponent<MailManager>();
		gameManager.Launch();
		while (!gameManager.isLaunched)
			yield return null;

		Step = LauncherLoadingStep.LoadMapScene;
		AsyncOperation load = SceneManager.LoadSceneAsync(SceneType.MapScene.ToString(), LoadSceneMode.Additive);
		while (!load.isDone)
			yield return null;

		Step = LauncherLoadingStep.PlayAnimation;
		yield return null;
		gameManager.GotoMapScene();
	}
}
