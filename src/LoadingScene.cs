/*
 * Runs the loading screen between scenes. Start begins loading the target scene asynchronously
 * with activation held back, and a coroutine moves the loading tip's progress bar through scene
 * loading, object pool preloading and, for level scenes, level seed setup. The scene is allowed to
 * activate only after progress reaches 1. The tip's finish callback hides it, and once hiding ends
 * the game manager is told and the map or level scene is notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using QuabeRex;
using QuabeRex.Utils;

public class LoadingScene : MonoBehaviour 
{
    public const string LEVEL_SCENE_WALLPAPER_HIDED = "LoadingScene_LEVEL_SCENE_WALLPAPER_HIDED";

	private LoadingTips _loadingTip = null;

	private void Awake()
	{
		_loadingTip = LoadingTips.Instance;
	}

	void Start()
	{
		AsyncOperation op = SceneManager.LoadSceneAsync(Singleton<GameManager>.Instance.CurrSceneType.ToString());
		// With activation held back, Unity's progress stops at 0.9 until allowSceneActivation is
		// set at the end of OnProgress.
		op.allowSceneActivation = false;
		StartCoroutine(OnProgress(op));
		GameServerHelper.Instance.GetWishingTreeTapsCount();
		GameServerHelper.Instance.GetFrequentlyUpdateData();
	}

	private IEnumerator OnProgress(AsyncOperation async)
	{
		_loadingTip.SetProgressFinished(ProgressFinished);

		// Scene loading fills the first 30% of the bar: raw progress 0.9 shows as 0.27, and the
		// bar then jumps to 0.3.
		float sceneInitProgress = 0.3f;
		bool stopBGM = true;
		GameManager gm = Singleton<GameManager>.Instance;
		// Level scenes play a start melody and keep it going, so background music is not stopped
		// before activation.
		if (gm.isLevelScene())
		{
			SoundManager.Instance.PlayLevelStartMelody();
			stopBGM = false;
		}

		// Loops until Unity reports 0.9, the point where a held-back load waits.
		while (!async.isDone && async.progress < 0.9f)
		{
			_loadingTip.SetProgress(async.progress * sceneInitProgress);
			yield return null;
		}

        if (GameConfig.IsLowMemoryDevice())
        {
            // On low-memory devices, unused assets are freed once scene loading has paused, before
            // pools preload.
            Resources.UnloadUnusedAssets();
        }

		_loadingTip.SetProgress(sceneInitProgress);

		if (gm.isMapScene())
		{
			GameObjectPoolManager.instance.OnSceneLoad(PoolPlace.Map, null);
			while (GameObjectPoolManager.instance.preloadProgress != 1)
			{
				// Here async.progress is about 0.9, so the bar runs from 0.27 to 0.9 as preloading
				// goes from 0 to 1. The loop waits for preloadProgress to equal exactly 1.
				_loadingTip.SetProgress(async.progress * (sceneInitProgress + (1 - sceneInitProgress) * GameObjectPoolManager.instance.preloadProgress));
				yield return null;
			}

			SoundManager.Instance.OnSceneSwitched(SceneType.MapScene);
		}
		else if (gm.isLevelScene())
		{
			GameObjectPoolManager.instance.OnSceneLoad(PoolPlace.Level, null);
			while (GameObjectPoolManager.instance.preloadProgress != 1)
			{
				// Level scenes scale preloading into the 0.3 to 0.9 range, so with progress at 0.9
				// the bar reads 0.27 to 0.81 before being set to 0.9 below.
				_loadingTip.SetProgress(async.progress * (sceneInitProgress + (0.9f - sceneInitProgress) * GameObjectPoolManager.instance.preloadProgress));
				yield return null;
			}

			SoundManager.Instance.OnSceneSwitched(SceneType.LevelScene);

			_loadingTip.SetProgress(0.9f);
			yield return null;

			LevelConfig levelConf = null;
			int seed = 0;

			// A test level from the level editor takes priority over the current level number.
			if (LevelEditor.LevelEditorController.testLevelConf != null)
			{
				levelConf = LevelEditor.LevelEditorController.testLevelConf;
				seed = LevelEditor.LevelEditorController.testLevelSeed;
			}
			else
			{
				int lvNum = Singleton<GameManager>.Instance.currLevel;
				levelConf = Singleton<GameConfig>.Instance.GetLevel(lvNum);
				// Seeds are read once from the "seeds_" config for this level and stored on the
				// level config. A missing config is only logged, and loading continues.
				if (levelConf.seeds == null)
				{
					string levelSeedCfName = "seeds_" + lvNum;
					Dictionary< string, MTJSONObject > dict = Singleton<GameConfig>.Instance.GetConfig(levelSeedCfName).dict;
					if (dict != null && dict.ContainsKey("seeds"))
					{
						List< MTJSONObject > jsonSeedList = dict["seeds"].list;
						levelConf.SetSeeds(jsonSeedList);
					}
					else
					{
						MTDebug.LogError("LoadingScene::LoadLevelSeeds: <" + levelSeedCfName + "> is missing.");
					}
				}

				seed = 0;
			}
		}
		else if (gm.isLevelEditorScene())
		{
			GameObjectPoolManager.instance.ClearExceptGlobal();
		}

		// One more frame passes at full progress before music stops and the scene is activated.
		_loadingTip.SetProgress(1f);
		yield return null;
		if (stopBGM)
		{
			SoundManager.Instance.StopBGMusic();
		}
		async.allowSceneActivation = true;
	}

	/// <summary>
	/// Registered as the tip's progress-finished callback at the start of OnProgress.
	/// </summary>
	void ProgressFinished()
	{
		_loadingTip.Hide( LoadingTipsHideFinished );
	}

	/// <summary>
	/// Runs after the tip is hidden. Map scenes are told through HopEnvController, and level scenes
	/// through the LEVEL_SCENE_WALLPAPER_HIDED event.
	/// </summary>
	void LoadingTipsHideFinished()
	{
		Singleton<GameManager>.Instance.OnLoadingSceneFinish();
		if (Singleton<GameManager>.Instance.CurrSceneType == SceneType.MapScene)
		{
			HopEnvController.Current.OnLoadingFinished();
		}
		else if (Singleton<GameManager>.Instance.CurrSceneType == SceneType.LevelScene)
		{
			EventManager.ExecuteEvent(LEVEL_SCENE_WALLPAPER_HIDED);
		}
	}
}
