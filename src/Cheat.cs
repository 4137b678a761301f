/*
 * Debug HUD panel that shows a text readout when cheat mode is on in GameManager, plus buttons to
 * open the cheat box or the level editor. The readout is rebuilt every frame and covers level,
 * FPS, memory, cutscene, sync state, time scale, language, resolution and user data. Awake
 * registers the instance in the UIManager cache, hides it, and sets ShowView to true on every
 * scene load. The ShowView setter then re-checks visibility through UpdateActive, and other code
 * reaches the registered instance through Current.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class Cheat : MonoBehaviour, UICacheInfo {
	public GameObject content;
	public GameObject infoView;
	public Text info;

	/// <summary>
	/// Backing flag for ShowView; while it is false, Update returns before building any text.
	/// </summary>
	[SerializeField] private bool showView = true;

	public bool ShowView {
		get {
			return showView;
		}

		set {
			showView = value;
			UpdateActive();
		}
	}

	public void UpdateActive()
	{
		// The panel is active only when the local flag and GameManager's IsCheat are both true;
		// for example, ShowView true with IsCheat false keeps it hidden.
		gameObject.SetActive(showView && Singleton<GameManager>.Instance.IsCheat);
	}

	public void ChangeInfoActive()
	{
		infoView.SetActive(!infoView.activeSelf);
	}

	/// <summary>
	/// Explicit UICacheInfo members: the panel sits in the HUD holder, is cached globally, and
	/// caches its own GameObject.
	/// </summary>
	UIHolderType UICacheInfo.HolderType()
	{
		return UIHolderType.HUD;
	}

	bool UICacheInfo.GlobalCache()
	{
		return true;
	}

	GameObject UICacheInfo.CacheGameObject()
	{
		return this.gameObject;
	}

	public static Cheat Current
	{
		get
		{
			// Returns null instead of throwing when no UIManager exists yet.
			if (Singleton<UIManager>.Instance != null)
			{
				return Singleton<UIManager>.Instance.GetCacheGameObject<Cheat>();
			}else
				return null;
		}
	}

	void Awake ()
	{
		// If the cache rejects this instance, Awake stops here, so the instance is neither hidden
		// nor hooked to scene loads.
		if (!Singleton<UIManager>.Instance.AddCacheGameObject<Cheat>(this))
			return;
		gameObject.SetActive(false);

		// Each scene load sets ShowView again, which reruns UpdateActive against the current
		// IsCheat value.
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (a, b) => {
			ShowView = true;
		};
	}
	const string curVersion = "180608c_nodebug_android_split (下3:42)";
	void Update ()
	{
		if (!showView)
			return;

		string str = string.Empty;
		if (LevelController.Current != null)
		{
			str += "curLevel:" + LevelController.Current.level.id + "\n";
		}
		str += "[r14.1]" + curVersion;
		str += "\nFPS:mean=" + Mathf.RoundToInt(FPSHelper.Instance.CacheAverageFPS) + ";min=" + Mathf.RoundToInt(FPSHelper.Instance.CacheMinFPS) + ";max=" + Mathf.RoundToInt(FPSHelper.Instance.CacheMaxFPS);
		// Reserved memory is turned from bytes into whole MB by two integer divisions, e.g.
		// 209,715,200 / 1024 / 1024 = 200; S and G come from SystemInfo, which already reports MB.
		str += "\nMem: R=" + UnityEngine.Profiling.Profiler.GetTotalReservedMemoryLong() / 1024 / 1024 + " S=" + SystemInfo.systemMemorySize + " G=" + SystemInfo.graphicsMemorySize;

		CinemaDirector.Cutscene blockCutscene = null;
		if (CutsceneManager.Current != null)
			blockCutscene = CutsceneManager.Current.Get(CutsceneStartType.Block);

		if (blockCutscene != null)
			str += "\nBCS: " + blockCutscene.name;

		str +=  "\nIsSyncing: " + GameServerHelper.Instance.IsSyncing;
		str +=  "\nTimeScale: " + Time.timeScale;

		// Star spending for the user and for the visited map is shown only while the hop
		// environment is in Visit status.
		if (HopEnvController.Current != null && HopEnvController.Current.Status == HopEnvStatus.Visit)
		{
			str += string.Format ("\nVisitType:{0},CostStar:User={1},Friend={2}", HopEnvController.Current.VisitFriendType, Singleton<GameManager>.Instance.User.StarInfo.StarSpent, MapManager.Current.User.StarInfo.StarSpent);
		}

		str += "\nFake tree tap count:" + CheatPanel.wishingTapsCount;
		str += "\nLanguage:" + LangConfig.Current.CurLangCode;

		str += "\nDefault Resolution w:" + Singleton<GameManager>.Instance.DefultResultionW + "; h:" + Singleton<GameManager>.Instance.DefultResultionH;
		str += "\nCurr Resolution w:" + Screen.currentResolution.width + "; h:" + Screen.currentResolution.height;

		if (Singleton<GameManager>.Instance != null && Singleton<GameManager>.Instance.User != null)
		{
			str += "\nVideoAdsGroupIndex:" + Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex;
		}

		str += string.Format ("\nASTC:{0}, DailyPassLevelCount:{1}", GameConfig.SupportASTCFormat(), Singleton<GameManager>.Instance.User.GetDataModel<DailyPassLevelCountUserModel>().DailyPassLevelCount);
		info.text = str;
	}

	public void OnButtonCheatClick()
	{
		PopupPanelManager.Current.ShowCheatBox();
	}

	public void OnButtonLevelEditorClick()
	{
		// Inside a level scene the editor opens on the current level; anywhere else it opens level
		// 0.
		if (Singleton<GameManager>.Instance.isLevelScene())
			Singleton<GameManager>.Instance.GotoLevelEditorScene (Singleton<GameManager>.Instance.currLevel);
		else
			Singleton<GameManager>.Instance.GotoLevelEditorScene (0);
	}
}
