/*
 * Shows a popup of developer actions for a Unity game. When the popup opens, it fills a container
 * with one button per action label: the common labels first, then a set chosen by whether a level
 * scene, a map scene or neither is active. A single click handler reads the clicked button's label
 * and runs the matching action, which changes user data, level state, config or static debug
 * flags; many actions take their argument from one shared input field. The panel also shows server
 * time and a per-user time. Both are fetched as seconds from the game server, paired with the
 * local realtime at arrival, and advanced every frame by Update.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Net;

/// <summary>
/// Popup panel whose buttons are built at show time from the label arrays below; the label text
/// doubles as the action key in onButtonClick, so a label constant must match exactly one switch
/// case.
/// </summary>
public class CheatPanel : PopupPanel
{
	/////////////////////
	#region UI
	[SerializeField]
	private GameObject _cheatButton;

	/// <summary>
	/// Container that receives the generated buttons; clearBg empties it before every rebuild.
	/// </summary>
	[SerializeField]
	private Transform bg;

	/// <summary>
	/// Shared argument box: most actions that need a number, id or text read it from here at click
	/// time.
	/// </summary>
	public InputField _inputField;

	public Text _userId;
	public Text _groupId;
	public Text _seedId;
	public Text gameServerUrl;
	public Text levelInfoText;
    public Text commonText;
    public Text timeText;
    public InputField userTimeText;
    public Button userTimeSetButton;
    public Button userTimeResetButton;
    #endregion	

	/// <summary>
	/// Created on first use by the Simple HTTP Server action and reused afterwards; OnClose stops
	/// it if it exists.
	/// </summary>
	private SimpleHTTPServer _httpServer;
	/////////////////////
	#region FunctionDefine
	//通用用功能扩展 ====================================
	private string[] commonFun = new string[] { SET_GROUP, SET_SEED, HOP_MODE, UNLOCK_LV,FINISH_TASK, PLAY_LEVEL, PLAY_Next_LEVEL, SPEED_UP, SPEED_DOWN, ADD_CASH, RESET_CASH, ADD_STAR, RESET_STAR, ADD_LIFE, MINUS_LIFE,GET_SKIN,SYNC_USER_DATA, SYNC_USER_FULL_PULL, SIMPLE_HTTP_SERVER, CHANGE_CHEAT_VIEW_ACTIVE, CHANGE_CHEAT_INFO_ACTIVE 
	                                          ,FABRIC_C_SHARP_CRASH,FABRIC_PLATFORM_CRASH,CHANGE_TEST_BUBBLE_INDEX,SET_EDIROT_VERSION,Check_Texture_Memory,Run_Robot_Check_Texture_Memory,SET_DAILY_PASS_LEVEL_COUNT};
	//主页内容 =================================
	private string[] launchFun = new string[] { USE_DEFAULT_RESOLUTION, CLOSE_CHEAT, CHANGE_TUTOR_ENABLE, CHANGE_TUTOR_REPEAT, SET_TUTO, CHANGE_SERVER,CHECK_TUTOR_IMAGE,CUTSCENE_TUTOR_COMPLETE,CHECK_MultiLang,CHECK_MAPCONFIG,
                                                DELETE_DOWNLOADED_ASSETS, RESET_USER_DATA_LOCAL, TEST_NOTI, Show_ADS, SHOW_ACHIVEMENT, CHANGE_MAXOPENLEVEL,USE_DIY_GAME_SERVER,SWITCH_OF_SR,CONSOLE_ID,DAILYBONUS_OPEN
	                                            ,FAKE_CHANGE_USER,TASK_UNLOCK_CHAR_CHECK};

	//地图场景功能扩展 =============================
	private string[] mapFun = new string[] { ADD_STRIPE, RESET_STRIPE, ADD_SQUARE, RESET_SQUARE, ADD_COLOR, RESET_COLOR, CHANGE_CONTROL_CHARACTOR_MOVE, CHANGE_CONTROL_CHARACTOR, RESET_GIFT_INDEX, CHANGE_UNLIMITED_ENERGY_TIME, SIM_ROOM_COMPLETE, CHANGE_VIEW_ALL_SKINS, SET_WISHING_TREE_TAPS_COUTN,VID_VISIT,Show_ADS,SHOW_ACHIVEMENT,HIDE_GRASS,REMOVE_DEFAULT_BIRD,ASSIGN_BIRD_TYPE,CHANGE_SKIN_PLAY_ANIM,ADDLOCALMAIL,SET_GIFT_CD,AUTO_PLAY_CUTSCENE,TEST_SWEARWORD_BETA,CHECK_SKINSCONFIG,REFRESH_MAP_EGGS,FAKE_CHANGE_USER,SAVEMONEY_ADD_MONEY,BALLOON_ADD_BOMB };

	//关卡场景功能扩展 =============================
	private string[] sceneFun = new string[] { ADD_SPOON, RESET_SPOON, SET_MOVES, RESTART_CURRENT_LEVEL, SHUFFLE, COMBO, NOTIVE_SWAP, SHOW_JAM_WIN, WIN_GAME, SHOW_CELL_DIRECTION, SHOW_MULTIDROP_INFO ,SET_PLAY_TIMES,CHANGE_LEVEL_ROBOTSTATE,SWITCH_SPOON_STATE,SHOW_COORD,ADD_ONE_EGG};


	//通用用功能扩展 ====================================
	private const string SET_PLAY_TIMES = "Set Play Times";
	/// <summary>
	/// Label constants are also the switch keys, so changing a string here changes which case a
	/// button reaches; the rich-text color tags in some labels are part of the key.
	/// </summary>
	private const string SIMPLE_HTTP_SERVER = "Simple HTTP Server";
	private const string FABRIC_C_SHARP_CRASH = "Fabric C-Sharp Crash";
	private const string FABRIC_PLATFORM_CRASH = "Fabric Platfom Crash";
	private const string USE_DEFAULT_RESOLUTION = "Use Default Resolution";
	private const string DELETE_DOWNLOADED_ASSETS = "Delete Downloaded Assets";
	private const string CLOSE_CHEAT = "Close Cheat";
	private const string CHANGE_CHEAT_VIEW_ACTIVE = "Change Cheat View Active";
	private const string CHANGE_CHEAT_INFO_ACTIVE = "Change Cheat Info Active";
	private const string CHANGE_SERVER = "Change Server";
	private const string SYNC_USER_DATA = "Sync User Data";
	private const string SYNC_USER_FULL_PULL = "Sync User Data Full Pull";
	private const string RESET_USER_DATA_LOCAL = "Reset Local User Data";
	private const string CHECK_MultiLang = "Check Multi Lang";
	private const string CHECK_MAPCONFIG = "Check Map Config";
	private const string SPEED_UP = "SPEED_UP";
	private const string SPEED_DOWN = "SPEED_DOWN";
	/// <summary>
	/// The amount in a label is fixed by the handler (AddStar(50)), not parsed from the text.
	/// </summary>
	private const string ADD_STAR = "+50 Star";
	private const string RESET_STAR = "Reset Star";
	private const string ADD_CASH = "+10000 Cash";
	private const string RESET_CASH = "Reset Cash";
	private const string ADD_LIFE = "+1 Life";
	private const string MINUS_LIFE = "-1 Life";
	private const string ADD_STRIPE = "+ Start Stripe";
	private const string RESET_STRIPE = "Reset Start Stripe";
	private const string ADD_SQUARE = "+ Start Square";
	private const string RESET_SQUARE = "Reset Start Square";
	private const string ADD_COLOR = "+ Start Color Bomb";
	private const string RESET_COLOR = "Reset Start Color Bomb";
	private const string ADD_SPOON = "+ Spoon";
	private const string RESET_SPOON = "Reset Spoon";
    private const string UNLOCK_LV = "Unlock Level";
	private const string PLAY_LEVEL = "Play Level";
	private const string PLAY_Next_LEVEL = "Next Level";
	private const string CHANGE_TUTOR_ENABLE = "Change Tutor Enable";
	private const string CHANGE_TUTOR_REPEAT = "Change Tutor Repeat";
	private const string SET_TUTO = "Set Tutor Step";
	private const string CHECK_TUTOR_IMAGE = "Check Tutor Images";
	private const string CUTSCENE_TUTOR_COMPLETE = "Cutscene Tutor Complete";
	private const string SET_GROUP = "Set Group ID";
	private const string SET_SEED = "Set Seed";
	private const string FINISH_TASK = "Finish Task";
	private const string CHANGE_CONTROL_CHARACTOR_MOVE = "Change Control Charactor Move";

    private const string CHANGE_CONTROL_CHARACTOR = "Change Control Charactor";

	private const string RESET_GIFT_INDEX = "Reset Gift Index";

    //关卡场景测试功能扩展 =============================
    private const string SET_MOVES = "Set Moves";
    private const string NOTIVE_SWAP = "Notive Swap";
    private const string SHUFFLE = "Shuflle";
	private const string COMBO = "Set Combo";
    private const string RESTART_CURRENT_LEVEL = "Restart Level";
    private const string WIN_GAME = "win game";
    private const string SHOW_JAM_WIN = "Show jamming win";
    private const string SHOW_CELL_DIRECTION = "Show Directions";
    private const string SHOW_MULTIDROP_INFO = "Show MultiDropInfo";

	private const string CHANGE_UNLIMITED_ENERGY_TIME = "Unlimited Energy Time";
	private const string HOP_MODE = "HOP Mode";
	private const string CHANGE_VIEW_ALL_SKINS = "Change View All Skins";
	private const string VID_VISIT = "Visit UID";
	
	private const string REMOVE_DEFAULT_BIRD = "Remove Default Bird";

	private const string CONSOLE_ID = "Console Id";

	private const string CHANGE_TEST_BUBBLE_INDEX = "Change Test Bubble Index";

	private const string SIM_ROOM_COMPLETE = "SIM ROOM COMPLETE";

	private const string SET_WISHING_TREE_TAPS_COUTN = "Tree Taps Count";

	private const string TEST_NOTI = "Test Notification";
	private const string SHOW_ACHIVEMENT = "Show Achivement";

	private const string HIDE_GRASS = "Hide Grass";
	private const string Show_ADS = "Show Ads";
	private const string USE_DIY_GAME_SERVER = "Use Diy Game Server";

	private const string CHANGE_SKIN_PLAY_ANIM = "Change Skin Play Anim";

	/// <summary>
	/// The color markup is part of the string compared in the switch, so the button text must carry
	/// it unchanged.
	/// </summary>
	private const string ASSIGN_BIRD_TYPE = "<color=#5B6674FF>Assign Bird Type</color>";

	private const string CHANGE_MAXOPENLEVEL = "<color=#8B3232FF>Change Max Open Level</color>";

	private const string ADDLOCALMAIL = "<color=#8B4232FF>add local mail</color>";

	private const string SET_GIFT_CD = "<color=#8B4242FF>Set Gift CD</color>";

	private const string AUTO_PLAY_CUTSCENE = "<color=#8B7949FF>Auto Play</color>";

	private const string TEST_SWEARWORD_BETA = "Test SwearWord Beta";

	private const string SWITCH_OF_SR = "Sr Switch";
	private const string CHECK_SKINSCONFIG = "Check SkinConfig";

	private const string DAILYBONUS_OPEN = "Open DailyBonus";

	/// <summary>
	/// Static, so a flag set from the panel stays set after the panel is destroyed and reopened.
	/// </summary>
	public static bool useDefaultResolution = false;
	/// <summary>
	/// Toggled by the Change Control Charactor Move action.
	/// </summary>
	public static bool cheatMove = false;
	private const string SET_DAILY_PASS_LEVEL_COUNT = "Set Daily Pass Level Count";
	private const string SET_EDIROT_VERSION = "Set Editor Version";
	private const string CHANGE_LEVEL_ROBOTSTATE = "<color=#44A73CFF>LEVEL ROBOT</color>";
	private const string SWITCH_SPOON_STATE = "<color=#44A73CFF>切换勺子功能</color>";
	private const string SHOW_COORD = "CellsCoord";
	private const string REFRESH_MAP_EGGS = "Refresh Map Eggs";
    private const string ADD_ONE_EGG = "Add One Egg";
    private const string FAKE_CHANGE_USER = "Fake Change User";
	private const string Check_Texture_Memory = "Check Texture Memory";
	private const string Run_Robot_Check_Texture_Memory = "Robot Texture Memory";
	private const string BALLOON_ADD_BOMB = "Balloon Add Bomb";
	private const string GET_SKIN = "Get Skin";
	private const string TASK_UNLOCK_CHAR_CHECK = "任务人物检测";
	#endregion

	#region Lifecycle	
	/// <summary>
	/// Adds nothing to the base constructor; setup happens in Start and OnShowEffectStart.
	/// </summary>
	public CheatPanel() : base()
	{

	}


	/// <summary>
	/// Closing by escape is allowed only when the base class allows it; in that case OnClose also
	/// runs, so the HTTP server stops the same way as with the close button.
	/// </summary>
	public override bool CanEscape()
	{
		if (!base.CanEscape())
		{
			return false;
		}
		
		
		OnClose();

		return true;
	}

	
	#endregion
	/////////////////////
	#region Start
	// Use this for initialization
	void Start () 
	{
        // The group line is built with color tags in OnShowEffectStart, so rich text must be on
        // for it to render.
        _groupId.supportRichText = true;

        // Registers the time-edit listeners and starts the server time requests.
        InitTime(); 
    }
    #endregion 
    #region Time 
    /// <summary>
    /// Local Time.realtimeSinceStartup at the moment the server's real time arrived; -1 means
    /// unknown, and Update skips the clock while either value of this pair is -1.
    /// </summary>
    private static float realTimeBeginPoint = -1;
    /// <summary>
    /// Same as realTimeBeginPoint, but for the per-user time reply.
    /// </summary>
    private static float userTimeBeginPoint = -1;
    /// <summary>
    /// Server real time in seconds, as parsed from the reply text; -1 after a failed request.
    /// </summary>
    private static long realtimeSeconds = -1;
    /// <summary>
    /// Server per-user time in seconds; -1 after a failed request, which disables the set and reset
    /// buttons.
    /// </summary>
    private static long userTimeSeconds = -1;
	/// <summary>
	/// Minus eight hours in seconds (-28800). It is added when seconds are formatted for display
	/// and subtracted when typed text is parsed back, so the two conversions undo each other.
	/// </summary>
	private const int TIME_ZONE_OFFSET_AMARICAN_UTC_IN_SECONDS = -60 * 60 * 8;

	private static bool checkMultiLangAuto = false;

	public static bool changeSkinPlayAnim = false;

	/// <summary>
	/// Filled from the input field by the Use Diy Game Server action; stays empty until then.
	/// </summary>
	public static string diyGameServerURL = string.Empty;
    /// <summary>
    /// Set once to true by Open DailyBonus; no action in this panel sets it back.
    /// </summary>
    public static bool dailyBonusAlwaysOpen = false;
    public static string comboAnim = string.Empty;
    public static string langCode = string.Empty;

	private const string SAVEMONEY_ADD_MONEY = "Save Money Change Money";

    /// <summary>
    /// -1 until SetWishingTreeTapsCount stores a positive value.
    /// </summary>
    public static int wishingTapsCount = -1;


    
    /// <summary>
    /// Wires the user-time editor. Each handler returns early while the user time is unknown (-1),
    /// so a failed fetch leaves the controls inert. Set and reset send a request, then store the
    /// returned seconds and a new local begin point, or clear both to -1 and put the error text
    /// into the placeholder.
    /// </summary>
    void InitTime()
    {
        // Update copies the placeholder into the empty field when it gains focus. If the user
        // leaves without changing it, the text is cleared again so the placeholder resumes
        // ticking.
        userTimeText.onEndEdit.AddListener((string text) =>
        {
            if (userTimeBeginPoint == -1 || userTimeSeconds == -1)
            {
                return;
            }
            if (userTimeText.text == userTimeText.placeholder.GetComponent<Text>().text)
            {
                userTimeText.text = string.Empty;
            }
        });
        userTimeSetButton.onClick.AddListener(() =>
        {
            if (userTimeBeginPoint == -1 || userTimeSeconds == -1)
            {
                return;
            }

            try
            {
                // DateTime.Parse throws FormatException on text it cannot read, which the catch
                // below handles by clearing the field.
                TimeSpan timeSpan = DateTime.Parse(userTimeText.text) - new DateTime(1970, 1, 1);
                // Undoes the display shift: subtracting -28800 adds eight hours back. For example,
                // a server value S is shown as S-28800 from the epoch, and parsing that text gives
                // S-28800, which becomes S again here.
                long newTimeInSecond = (long)(timeSpan.TotalSeconds - TIME_ZONE_OFFSET_AMARICAN_UTC_IN_SECONDS);
                // The current server time is extrapolated as the last server value plus whole
                // seconds elapsed locally since it arrived; for example 1000 plus 30.7 elapsed
                // gives 1030.
                long currTimeSecond = realtimeSeconds + (int)(Time.realtimeSinceStartup - realTimeBeginPoint);
                // Only the difference from the current server time is sent, so entering the time
                // now shown gives an offset near 0.
                long offset = newTimeInSecond - currTimeSecond;
                Debug.Log(offset);
                GameServerHelper.Instance.SetUserTimeOffset(offset, (www) =>
                {
                    // Unity's overloaded equality makes a destroyed panel compare equal to null,
                    // so a reply arriving after the panel closed touches no UI.
                    if (this == null)
                    {
                        return;
                    }
                    userTimeText.text = string.Empty;
                    // The reply body is expected to be the new user time in seconds. TryParse
                    // writes directly into the static field, so a failed parse also leaves it at 0
                    // until the else branch sets -1.
                    if (String.IsNullOrEmpty(www.error) && long.TryParse(www.text, out userTimeSeconds))
                    {
                        userTimeBeginPoint = Time.realtimeSinceStartup;
                        RefreshUsertime(userTimeSeconds);
                    }
                    else
                    {
                        userTimeSeconds = -1;
                        userTimeBeginPoint = -1;
                        userTimeText.placeholder.GetComponent<Text>().text = www.error;
                    }
                });
            }
            catch (FormatException ex)
            {
                Debug.LogWarning(userTimeText.text + " Is not valid time data: " + ex.StackTrace);
                userTimeText.text = string.Empty;
            }
        });
        userTimeResetButton.onClick.AddListener(() =>
        {
            if (userTimeBeginPoint == -1 || userTimeSeconds == -1)
            {
                return;
            }

            // Asks the server to clear the user's time offset; the reply is handled the same way
            // as for the set button.
            GameServerHelper.Instance.ResetUserTime((www) =>
            {
                if (this == null)
                {
                    return;
                }
                userTimeText.text = string.Empty;
                if (String.IsNullOrEmpty(www.error) && long.TryParse(www.text, out userTimeSeconds))
                {
                    userTimeBeginPoint = Time.realtimeSinceStartup;
                    RefreshUsertime(userTimeSeconds);
                }
                else
                {
                    userTimeSeconds = -1;
                    userTimeBeginPoint = -1;
                    userTimeText.placeholder.GetComponent<Text>().text = www.error;
                }
            });

        });

        RefreshTimeFromServer();
    }
    
    /// <summary>
    /// Starts two independent requests, one for real time and one for user time. Before they
    /// answer, the UI shows -1. Each reply either starts its own local clock or leaves it disabled
    /// at -1 and shows the error.
    /// </summary>
    private void RefreshTimeFromServer()
    {
        timeText.text = "Time:-1";
        GameServerHelper.Instance.GetRealTime((www) =>
        {
            if (this == null)
            {
                return;
            }
            // As with the user time, TryParse writes straight into the static realtimeSeconds.
            if (String.IsNullOrEmpty(www.error) && long.TryParse(www.text, out realtimeSeconds))
            {
                realTimeBeginPoint = Time.realtimeSinceStartup;
                RefreshTime(realtimeSeconds);
            }
            else
            {
                realTimeBeginPoint = -1;
                realtimeSeconds = -1;
                timeText.text = "Time:" + www.error;
            }
        });

        userTimeText.text = string.Empty;
        // The placeholder, not the text, carries the ticking user time, so the field stays free
        // for typing.
        userTimeText.placeholder.GetComponent<Text>().text = "-1";
        GameServerHelper.Instance.GetUserTime((www) =>
        {
            if (this == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(www.error) && long.TryParse(www.text, out userTimeSeconds))
            {
                userTimeBeginPoint = Time.realtimeSinceStartup;
                RefreshUsertime(userTimeSeconds);
            }
            else
            {
                userTimeSeconds = -1;
                userTimeBeginPoint = -1;
                userTimeText.placeholder.GetComponent<Text>().text = www.error;
            }
        });
    }

    /// <summary>
    /// Converts epoch seconds to a display string after the fixed eight-hour shift; 0 becomes eight
    /// hours before the epoch midnight, shown as 23:00:00 on the previous day.
    /// </summary>
    private string GetTimeStringAmarican(long seconds)
    {
        DateTime dateTime = new DateTime(1970, 1, 1).AddSeconds(seconds + TIME_ZONE_OFFSET_AMARICAN_UTC_IN_SECONDS);
        return dateTime.ToString("yyyy/MM/dd HH:mm:ss");
    }

    void RefreshTime(long time)
    {
        timeText.text = "Time:" + GetTimeStringAmarican(time);
    }

    void RefreshUsertime(long time)
    {
        userTimeText.placeholder.GetComponent<Text>().text = GetTimeStringAmarican(time);
    }
#endregion
    #region Update
    /// <summary>
    /// Advances both displayed clocks every frame from their stored server value plus whole elapsed
    /// local seconds. The user clock is not redrawn while its field has focus, so typing is not
    /// overwritten.
    /// </summary>
    void Update()
    {
        if (realTimeBeginPoint != -1 && realtimeSeconds != -1)
        {
            RefreshTime(realtimeSeconds + (int) (Time.realtimeSinceStartup - realTimeBeginPoint));
        }

        if (userTimeBeginPoint != -1 && userTimeSeconds != -1)
        {
            if (userTimeText.isFocused)
            {
                if (string.IsNullOrEmpty(userTimeText.text))
                {
                    // Puts the current user time into the empty field on focus, so it can be
                    // edited instead of retyped.
                    userTimeText.text = userTimeText.placeholder.GetComponent<Text>().text;
                }
            }
            else
            {
                RefreshUsertime(userTimeSeconds + (int) (Time.realtimeSinceStartup - userTimeBeginPoint));
            }
        }
    }
	#endregion 
	/////////////////////
	#region Private 
	#region PopupPanel
	protected override PopupEffectType GetEffectTypeByWayType(PopupPanelWayType showType)
	{
		// The cheat panel appears and disappears without any popup animation.
		return PopupEffectType.NONE;
	}	
	
	#region OnShowEffect
	//页面弹出开始时
	protected override void OnShowEffectStart()
	{
		// Each opening refreshes the ids, group, seed, server and level info, then rebuilds the
		// button list for the current scene.
		base.OnShowEffectStart();
		//判断当前页面是关卡页面,地图页面 还是主页

		//用户信息
		_userId.text = string.Format("TID:{0}\nDevID:{1}\nFBID:{2}\n", Tracker.Instance.TrackId.id, GameManager.Instance.User.devId, GameManager.Instance.User.fbId);
		//判断GroupId
		int localGroup = GameConfig.Instance.ReadLocalGroupId();
		// CONF_VERSIONS is indexed by the server group, so the group id must lie within that
		// array.
		int serverGroup = GameConfig.Instance.groupID;
		int serverV = GameConfig.CONF_VERSIONS[serverGroup];
		int localV = GameConfig.Instance.confVersion;
		// A local group of -1 shows green and any stored override shows red; the version shows
		// green only when the server group's config version equals the loaded one.
		string groupColor = localGroup == -1 ? "green" : "red";
		string vColor = serverV == localV ? "green" : "red";
		_groupId.text = "Group: <color=" + groupColor + ">" + serverGroup + "</color>/<color=" + vColor + ">" + localV + "</color>";
		UpdateSeedInfo();
        
        gameServerUrl.text = GameServerHelper.Instance.GetUrl();

		// Shows the global time scale and current level; the speed actions rewrite this line after
		// changing the scale.
		levelInfoText.text = "timeScale: " + Time.timeScale + "  level: " + GameManager.Instance.currLevel;
		#region debug info
		gameServerUrl.text = GameServerHelper.Instance.GetUrl();
		#endregion

		// Level scene is checked first, then map scene; anything else gets the launch list.
		if(GameManager.Instance.isLevelScene())
		{
			showContent(sceneFun);
		}
		else if(GameManager.Instance.isMapScene())
		{
			showContent(mapFun);
		}
		else
		{
			showContent(launchFun);
		}
	}

	/// <summary>
	/// Without a current LevelController the seed line is blank. Otherwise it shows seedId/number
	/// of seeds and the play count. One is added when the current play has not been counted yet:
	/// PlayCount 2 shows 3 before counting and 2 after.
	/// </summary>
	private void UpdateSeedInfo()
	{
		LevelController levelController = LevelController.Current;
		if (levelController != null)
		{
			_seedId.text = "Seed: " + levelController.level.seedId + "/" + levelController.conf.seeds.Count +
			               "  Play Times: " +
			               (GameManager.Instance.CurrLevelStatus.PlayCount + (levelController.IsPlayCountAdded ? 0 : 1));
		}
		else
		{
			_seedId.text = string.Empty;
		}
	}
	#endregion	

	//----------- 每个分类下的新功能 -----------
	//通用用功能扩展 ==============
	private void showContent(string[] showList)
	{		
		// Old buttons are removed first so reopening does not stack duplicates.
		clearBg();
		//---通用部分
		for (int i = 0; i < commonFun.Length; i++)
		{
			GameObject button = createButton(commonFun[i]);
			TransformUtil.AddChild(bg, button.transform, false);
		}
		//添加页面特有的
		//---独立部分
		for (int i = 0; i < showList.Length; i++)
		{
			GameObject button = createButton(showList[i]);
			TransformUtil.AddChild(bg, button.transform, false);
		}
	}	

	/// <summary>
	/// Clones the hidden template button, activates the clone and writes the label into the Text on
	/// its first child; onButtonClick later reads that same text to choose the action.
	/// </summary>
	private GameObject createButton(string label)
    {
       
        GameObject button = GameObject.Instantiate(_cheatButton);
        button.SetActive(true);
        Button button_transform = button.GetComponent<Button>();
        Text text_transform = button_transform.transform.GetChild(0).gameObject.GetComponent<Text>();

        text_transform.text = label;

        return button;
    }

	#region onClick
	/// <summary>
	/// Stops the HTTP server if one was started, then asks the popup manager to hide this panel.
	/// Several actions call this right after acting.
	/// </summary>
	public void OnClose()
	{
		if (_httpServer != null)
		{
			_httpServer.Stop();
		}
		PopupPanelManager.Current.HideCheatBox(this);
	}
	#endregion


	//---------- 每个分类下的新功能 ---________
    public void onButtonClick(GameObject go)
    {
        // Dispatch is by the clicked object's first child Text, so the displayed label must equal
        // a constant exactly; unknown labels fall to the empty default.
        Text name = go.GetComponentInChildren<Text>();
        switch (name.text)
        {
		case REMOVE_DEFAULT_BIRD:
			// Every MapAnimalArea in the scene drops its birds that came from the Default source.
			MapAnimalArea[] anis = FindObjectsOfType<MapAnimalArea>();
			foreach (MapAnimalArea mapAnimalArea in anis)
			{
				mapAnimalArea.RemoveMapBird(MapAnimalGenerateSource.Default);
			}
			break;

        case FABRIC_C_SHARP_CRASH:
            Fabric.Crashlytics.Crashlytics.ThrowNonFatal();
            break;

        case FABRIC_PLATFORM_CRASH:
            Fabric.Crashlytics.Crashlytics.Crash();
            break;

	    case USE_DIY_GAME_SERVER:
		    diyGameServerURL = _inputField.text;
		    break;

            case DELETE_DOWNLOADED_ASSETS:
                    // Downloads are stopped before the folder is deleted; deletion is recursive.
                    // The quit alert appears only when the folder existed.
                    AssetBundleManager.Instance.StopDownloadMissingAssets(false);
                    if (Directory.Exists(AssetBundleManager.Instance.localAssetsPath))
                    {
                            Directory.Delete(AssetBundleManager.Instance.localAssetsPath, true);
                            GameManager.Instance.QuitGameWithAlert(PopupPanelType.Alert_ServerUrlChanged,
                                    "All downloaded assets deleted. Please restart the game.");
                    }
                    break;
            case SET_GROUP:
                    SetGroupId();
                    break;
            case CHANGE_TUTOR_REPEAT:
                    GameConfig.Instance.debugTutor = !GameConfig.Instance.debugTutor;
                    break;
            case CHANGE_TUTOR_ENABLE:
                    GameConfig.Instance.enableTutor = !GameConfig.Instance.enableTutor;
                    break;

			case CHANGE_MAXOPENLEVEL:
				// Convert.ToInt32 throws on non-numeric text, so nothing is assigned then.
				LevelSetConfig.Current.MaxOpenedLevel = Convert.ToInt32(_inputField.text);
				break;

		    case ASSIGN_BIRD_TYPE:
				BonusDataManager.Instance.Cheat_ASSIGN_BIRD_TYPE(_inputField.text);
			    break;

            case UNLOCK_LV:
                    UnlockLv();
                    break;
            case SET_TUTO:
                    SetTutorial();
                    break;
            case CHANGE_SERVER:
			#region debug info
                    // Flips between the cheat server and the normal one; friend data is cleared
                    // and the game quits, so the new URL is used on the next start.
                    GameConfig.useCheatServer = !GameConfig.useCheatServer;
                    GameManager.Instance.User.ClearFriendModels();
                    GameManager.Instance.QuitGameWithAlert(PopupPanelType.Alert_ServerUrlChanged, "Change Server Url");
			#endregion
                    break;
            case SPEED_UP:
			#region debug info
			    // Each press raises the time scale by exactly 1: 1 becomes 2, then 3.
			    var speedUpTimeScale = Time.timeScale + 1;
			    Time.timeScale = speedUpTimeScale;
			    levelInfoText.text = "timeScale: " + Time.timeScale + "  level: " + GameManager.Instance.currLevel;
			#endregion
			       break;
            case SPEED_DOWN:
			#region debug info
			    var speedDownTimeScale = Time.timeScale;
			    // Above 2 the scale drops by 1; at 2 or below it halves. For example, 4 becomes 3,
			    // 3 becomes 2, 2 becomes 1, then 0.5 and 0.25, so it approaches but never reaches
			    // 0.
			    if (speedDownTimeScale/2 > 1)
			    {
				    speedDownTimeScale -= 1;
			    }
			    else
			    {
				    speedDownTimeScale /= 2;
			    }
			    Time.timeScale = speedDownTimeScale;
			    levelInfoText.text = "timeScale: " + Time.timeScale + "  level: " + GameManager.Instance.currLevel;
			#endregion
			       break;
            case ADD_STAR:
			#region dube info
			    GameManager.Instance.User.StarInfo.AddStar(50, TrackGotSource.Cheat);
			#endregion
			       break;
            case RESET_STAR:
			#region debug info
			    // Reducing by the current balance brings stars to zero; RESET_CASH and the
			    // start-prop and spoon resets use the same pattern with their own balances.
			    GameManager.Instance.User.StarInfo.ReduceStar(GameManager.Instance.User.StarInfo.Star, UseStarSourceType.Cheat);
			#endregion
			       break;
            case ADD_CASH:
			#region debug info
			    GameManager.Instance.User.AddCash(10000, TrackGotSource.Cheat);
			#endregion
			       break;
            
            case ADD_LIFE:
                {
			#region debug info
					GameManager.Instance.User.EnergyStatus.AddEnergy(1, TrackGotSource.Cheat, false);
			#endregion
                    break;
                }
            case MINUS_LIFE:
                {
					GameManager.Instance.User.EnergyStatus.ReduceEnergy(1);
                    break;
                }
		    case GET_SKIN:
		    {
				#region debug info
					GameManager.Instance.User.GetSkin(_inputField.text,TrackGotSource.Cheat, true);
				#endregion
			    break;
		    }
		    case TASK_UNLOCK_CHAR_CHECK:
		    {
				TaskConfig.Current.CheckCharacterConfig();
				CharacterInfoConfig.Current.CheckTaskUnlock();
			    break;
		    }
		    case PLAY_LEVEL:
			{
				PlayLevel();
				break;
			}
		    case PLAY_Next_LEVEL:
		    {
				LevelRobot.Instance.PlayNextLevel();
			    break;
		    }
		    case CLOSE_CHEAT:
                // Only acts when that instance exists; it deletes its local data file without
                // closing the panel.
                if (ValsaZo.Instance != null)
                {
                    ValsaZo.Instance.DeleteLocalDataFile();
                }
                break;
            //--------- 关卡页面新功能添加 ----------
		    case RESTART_CURRENT_LEVEL:
		    {
				#region debug info
				GameManager.Instance.GotoLevelScene(GameManager.Instance.currLevel);
				#endregion
			    break;
		    }
		    case SET_MOVES:
				SetMoves();
				
			break;
            case SHUFFLE:
                {
                    LevelController controller = LevelController.Current;
                    // Shuffles only when the level accepts input; the panel closes either way.
                    if (controller != null && controller.IsOperatable(true))
                    {
                        controller.StopGuideActions();
                        controller.DoShuffle();
                    }
                    OnClose();
                    break;
                }
			case COMBO:
				comboAnim = _inputField.text;
				break;

            case NOTIVE_SWAP:
                {
                    LevelController controller = LevelController.Current;
                    if (controller != null && controller.IsOperatable(true))
                    {
                        // Picks a random swappable pair within the grid's active range. The panel
                        // closes only when a pair was found, so a board without moves leaves it
                        // open.
                        SwapablePair swapablePairs = Engine.Instance.GetRandomSwapablePairs(Engine.Instance.grid, Engine.Instance.grid.activeRange);
                        if (swapablePairs != null)
                        {
                            controller.ShowSwapHintAnim(swapablePairs);
                            OnClose();
                        }
                    }
                    break;
                }
			case RESET_CASH:
                GameManager.Instance.User.ReduceCash(GameManager.Instance.User.Cash, UseCashSourceType.Cheat, "-1");
               
                break;

            
            case ADD_STRIPE:

                GameManager.Instance.User.AddStartProp(StartPropType.Stripe, 10, TrackGotSource.Cheat);
               
                break;

            case ADD_SQUARE:
                GameManager.Instance.User.AddStartProp(StartPropType.Square, 10, TrackGotSource.Cheat);
               
                break;

            case ADD_COLOR:
                GameManager.Instance.User.AddStartProp(StartPropType.ColorBomb, 10, TrackGotSource.Cheat);
               
                break;

          

            case RESET_STRIPE:
                GameManager.Instance.User.ReduceStartProp(StartPropType.Stripe, GameManager.Instance.User.GetStartProp(StartPropType.Stripe, true), TrackGotSource.Cheat);
               
                break;

            case RESET_SQUARE:
                GameManager.Instance.User.ReduceStartProp(StartPropType.Square, GameManager.Instance.User.GetStartProp(StartPropType.Square, true), TrackGotSource.Cheat);
               
                break;

            case RESET_COLOR:
                GameManager.Instance.User.ReduceStartProp(StartPropType.ColorBomb, GameManager.Instance.User.GetStartProp(StartPropType.ColorBomb, true), TrackGotSource.Cheat);
               
                break;

            case ADD_SPOON:
                GameManager.Instance.User.AddProp(PropsType.Spoon, 10, TrackGotSource.Cheat);
                break;

            case RESET_SPOON:
                GameManager.Instance.User.ReduceProp(PropsType.Spoon, GameManager.Instance.User.GetProp(PropsType.Spoon, true), TrackGotSource.Cheat);
                break;


            case SHOW_JAM_WIN:
                LevelController.Current.CheatShowJammingWin();
                OnClose();
               
                break;
            case WIN_GAME:
                LevelController.Current.CheatWin();
                OnClose();
                
                break;

            case SET_SEED:
                try
                {
                    // Non-numeric input throws here and the catch writes the current debug seed
                    // back into the field.
                    LevelController.diffCtrler.debugSeed = Convert.ToInt32(_inputField.text);
                }
                catch (Exception)
                {
                    _inputField.text = LevelController.diffCtrler.debugSeed.ToString();
                }
                break;

            
		    case CHANGE_CONTROL_CHARACTOR:
				MapManager.Current.currControlCharactorId = _inputField.text;
			    
				break;

            case CHANGE_CHEAT_VIEW_ACTIVE:
                Cheat.Current.ShowView = !Cheat.Current.ShowView;
                break;

            
            case CHANGE_CHEAT_INFO_ACTIVE:
                Cheat.Current.ChangeInfoActive();
                break;

            case CHANGE_UNLIMITED_ENERGY_TIME:
                #region debug info
                    // Minutes or seconds is not shown here; the typed integer is passed as is to
                    // AddUnLimitTime. Non-numeric text throws before any energy change.
                    int time = Convert.ToInt32(_inputField.text);
				#region debug info
					GameManager.Instance.User.EnergyStatus.AddUnLimitTime(time, TrackGotSource.Cheat);
				#endregion
                    GameManager.Instance.User.EnergyStatus.UpdateUnlimitedEnergyTime(TrackGotSource.Cheat);
                #endregion
                break;

			case SHOW_CELL_DIRECTION:
			{
				LevelController.Current.CheatShowDirection();
				OnClose();
				break;
			}

			case SHOW_MULTIDROP_INFO:
				// Reports whether the level has an item generator manager and a multi-drop mode,
				// or the debug text of that mode, in the common text line.
				ItemGeneratorManager manager = LevelController.Current.level.ItemGeneratorManager;
				if (manager != null)
				{
					MultiDropMode multiDropMode = manager.multiDropMode;
					if (multiDropMode != null)
					{
						commonText.text = multiDropMode.GetDebugInfo();
					}
					else
					{
						commonText.text = "MultiDropMode not Found !!!";
					}
				}
				else
				{
					commonText.text = "Cannot find new Generator !!!";
				}
				
				break;
            
		    case SYNC_USER_DATA:
				GameManager.Instance.MarkUserDataSyncIsDirty();
			    break;

		    case SYNC_USER_FULL_PULL:
				// Serializes the local user data and loads it back in server-override mode, which
				// runs the full-pull path without a network round trip.
				GameManager.Instance.User.DeserializeFromJson(GameManager.Instance.User.SerializeToJson(UserDataSerializeType.Local), UserDataDeserializeType.ServerOverride);
			    break;

		    case CHECK_MultiLang:
			    UITextLanguage.useLongestText = !UITextLanguage.useLongestText; 
			    break;

            case CHECK_TUTOR_IMAGE:
                string missingImage;
                // Shows the returned text for 1.5 seconds when the check returns true; otherwise
                // it is shown with a duration of -1.
                if (TutorManager.Instance.CheckTutorImage(out missingImage))
                {
                    PromptInfo.Current.ShowPrompt(missingImage, 1.5f);
                }
                else
                {
                    PromptInfo.Current.ShowPrompt(missingImage, -1);
                }
                break;

		    case RESET_USER_DATA_LOCAL:
			    // Map eggs are reset first, when the manager exists, then the user data; the game
			    // then quits with an alert.
			    if (MapEggManager.instance)
			    {
				    MapEggManager.instance.Reset();
			    }

			    GameManager.Instance.User.Reset();
				GameManager.Instance.QuitGameWithAlert(PopupPanelType.Alert_ResetUserData, "Reset User Data Only Local");
			    break;

		    case FINISH_TASK:				
			    // Task id matching is loose; see SetTaskFinishStatus. Map views and the wishing
			    // tree are refreshed so finished tasks show at once.
			    SetTaskFinishStatus(_inputField.text);

				MapManager.Current.UpdateViews();
			    if (MapWishingTree.instance != null)
			    {
				    MapWishingTree.instance.Refresh();
			    }
			    break;

		    case HOP_MODE:
			    SetHOPMode();
			    break;

		    case CHANGE_VIEW_ALL_SKINS:
				GameManager.Instance.viewAllSkins = !GameManager.Instance.viewAllSkins;
			    break;

		    case VID_VISIT:
			    HopEnvController.Current.StartVisit(_inputField.text);
			    break;

		    case CHANGE_CONTROL_CHARACTOR_MOVE:
			    cheatMove = !cheatMove;
			    break;

            case CUTSCENE_TUTOR_COMPLETE:
                // cheat tutor all completed.
                for (int i = 0; i < 50; i++)
                {
                    GameManager.Instance.User.AddCompletedTutorialId(i);
                }
                break;

            case CHECK_MAPCONFIG:
                MapConfigCheck();
                break;

		    case RESET_GIFT_INDEX:
			    GameManager.Instance.User.StarInfo.GiftIndex = 0;
			    break;

		    case SIM_ROOM_COMPLETE:
				// The screenshot is taken in a coroutine because reading the screen must wait for
				// the end of the frame.
				StartCoroutine(TakeScreenShot());
			    break;
            
		    case SET_WISHING_TREE_TAPS_COUTN:
				SetWishingTreeTapsCount();
			    break;

		    case TEST_NOTI:
			    string timeString = _inputField.text;
			    // Non-numeric input throws here before any notification is scheduled.
			    int time1 = Convert.ToInt32(timeString);
			    NotificationManager.Instance.TestNotification(time1);
			    break;

		    case SHOW_ACHIVEMENT:
			    UnitySocial.Instance.ShowAchievementsUI();
			    break;

		    case USE_DEFAULT_RESOLUTION:
			    useDefaultResolution = true;
			    break;

            case SIMPLE_HTTP_SERVER:
                if (_httpServer == null)
                {
                    // Serves the app's persistent data folder on port 8888; created once per panel
                    // and restarted on later presses.
                    _httpServer = new SimpleHTTPServer(Application.persistentDataPath, 8888, 1);
                }
                _httpServer.Start();
                break;

		    case HIDE_GRASS:
			    // Looks up the grass object by its full hierarchy path; it is only hidden, never
			    // shown again from here.
			    GameObject.Find("HopEnv/DoorwayPrefab/Grass").SetActive(false);
			    break;

		    case SET_GIFT_CD:
			    DiamondPayConfig.Current.Cheat_ScaleColdDownTime(_inputField.text);
			    break;

		    case ADDLOCALMAIL:
			    MailManager.CheatMail(_inputField.text);
			    break;

		    case CHANGE_SKIN_PLAY_ANIM:
			    changeSkinPlayAnim = !changeSkinPlayAnim;
			    break;

		    case Show_ADS:
			    // Shows an ad only when one is cached, with an empty completion callback.
			    if (HopVideoAds.instance.IsCached())
			    {
				    HopVideoAds.instance.Show((succ) =>
				    {

				    }, string.Empty);
			    }
			    break;

		    case AUTO_PLAY_CUTSCENE:
			    CutsceneSim.StartPlay(_inputField.text);
			    break;

            case TEST_SWEARWORD_BETA:
                string content = SwearWordsConfig.Current.SwearWordsFilter_beta(_inputField.text);
                var alertInfo = new AlertInfo();
                alertInfo.content = content;
                PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, alertInfo, AlertType.OK);
                break;

		    case SWITCH_OF_SR:
				ScientificRevenueManager.CheatIsSrUser(_inputField.text);
			    break;

		    case CONSOLE_ID:
			    ConsoleId();
			    break;

		    case DAILYBONUS_OPEN:
				dailyBonusAlwaysOpen = true;
			    break;

		    case CHECK_SKINSCONFIG:
			    CheckGameConfig.CheckAreaId();
			    break;

		    case CHANGE_TEST_BUBBLE_INDEX:
		    {
			    int index;
			    // Unparsable input passes -1 to SetTestIndex.
			    if (int.TryParse(_inputField.text, out index))
			    {
					TestSpeechBubble.Curr.SetTestIndex(index);
			    }
			    else
			    {
				    TestSpeechBubble.Curr.SetTestIndex(-1);
			    }
			    break;
		    }

		    case SET_EDIROT_VERSION:
				// int.Parse throws on non-numeric text, so a bad value stops here before
				// CONF_DATA_VERSION is touched.
				Debug.LogError(int.Parse(_inputField.text));
				GameConfig.CONF_DATA_VERSION = int.Parse(_inputField.text);
			    break;

		    case Check_Texture_Memory:
			    ResourceCheckManager.Instance.Init(_inputField.text);
			    break;

		    case Run_Robot_Check_Texture_Memory:
			    // Defaults to robot 1. TryParse writes 0 on failure, so the branch sets 1 again;
			    // empty input skips parsing.
			    int robotIndex = 1;
				if(!string.IsNullOrEmpty(_inputField.text) && !int.TryParse(_inputField.text,out robotIndex))
				{
					robotIndex = 1;
				}
				ResourceCheckManager.Instance.RunRobot(robotIndex);
			    break;

		    case SET_DAILY_PASS_LEVEL_COUNT:
			    GameManager.Instance.User.GetDataModel<DailyPassLevelCountUserModel>().CheatSetDailyPassLevelCount(_inputField.text);
			    break;
		    case SET_PLAY_TIMES:
			    int time2 = 0;
			    int.TryParse(_inputField.text, out time2);
			    // Stores one less than the requested count, clamped at 0. Because the seed line
			    // adds one for the not-yet-counted play, input 3 shows "Play Times: 3"; the level
			    // then restarts with the panel closed.
			    GameManager.Instance.CurrLevelStatus.PlayCount = Mathf.Max(0, time2 - 1);
			    UpdateSeedInfo();
			    OnClose();
			    LevelController.Current.CheatRestart();
			break;

			case CHANGE_LEVEL_ROBOTSTATE:
				LevelRobot.Instance.SwitchVisibleState();
				break;

			case SWITCH_SPOON_STATE:
			{
				//勺子功能失效状态切换
				UseSpoonCmd.weaked = !UseSpoonCmd.weaked;
				break;
			}
			case SHOW_COORD:
			{
				// The first press creates the coordinate overlay and later presses toggle it. It
				// is placed at the grid root's x and y with z -20 and scaled from the root's scale
				// and the current grid's row and column spans.
				CheatItemCoord coordGrid = FindObjectOfType<CheatItemCoord>();
				if (coordGrid == null)
				{
					coordGrid = AssetUtility.InstantiatePrefab("Popup/CheatShowCoord", true, true, true).GetComponent<CheatItemCoord>();
					Transform gridRoot = FindObjectOfType<Grid>().transform.root;
					coordGrid.transform.position = new Vector3(gridRoot.position.x, gridRoot.position.y, -20);

					GridModel gridModel = LevelController.Current.currGridView.model;
					coordGrid.Init(gridRoot.localScale.x,gridRoot.localScale.y,gridModel.rowSpan,gridModel.colSpan);
				}
				else
				{
					coordGrid.gameObject.SetActive(!coordGrid.gameObject.activeSelf);
				}
				break;
			}

			case REFRESH_MAP_EGGS:
				// Eggs are rebuilt only while the EasterDay activity is in the Started state;
				// otherwise nothing happens.
				if (ActivityManager.Instance.GetActivityStatus(ActivityType.EasterDay) == ActivityStatus.Started)
				{
					MapEggManager.instance.HideEggs();
					MapEggManager.instance.Refresh();
					MapEggManager.instance.ShowEggs();
				}
				break;

            case ADD_ONE_EGG:
                if (ActivityManager.Instance.GetActivityStatus(ActivityType.EasterDay) == ActivityStatus.Started)
                {
                    var eggController = (EasterDayActivityController)ActivityManager.Instance.GetController(ActivityType.EasterDay, false);
                    eggController.AddOneAgg();
                }
                break;

            case FAKE_CHANGE_USER:
				var alert = new AlertInfo();
	              if (GameManager.Instance.User == null)
	              {
	                    alert.content = "玩家还未创建";
	              }
	              else if (!GameManager.Instance.User.CurrUser)
	              {
	                    alert.content = "当前场景不是玩家自己的场景";
	              }
	              else
	              {
                    // Writes the user's fbId back to itself; the success alert is only reached
                    // when a user exists and CurrUser is true.
                    GameManager.Instance.User.fbId = GameManager.Instance.User.fbId;
                    alert.content = "模拟切换账号成功";
	              }
                PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, alert, AlertType.OK);
                break;

		    case SAVEMONEY_ADD_MONEY:
			    int money = 0;
			    // Unparsable text leaves money at 0; the amount is added and the game data saved
			    // only when the activity has a user model.
			    int.TryParse(_inputField.text, out money);
				var user = (SaveMoneyActivityUserModel)ActivityManager.Instance.GetController(ActivityType.DailyEvent_SaveMoney, false).GetUserModel();
				if (user != null)
				{
					user.AddMoney(money,true);
					GameManager.Instance.SaveData();
				}
			    break;

		    case BALLOON_ADD_BOMB:
			{
				BalloonActivityController controller = ActivityManager.Instance.GetController<BalloonActivityController>(ActivityType.DailyEvent_Balloon, false);
				if (controller != null && controller.GetActivityStatus() == ActivityStatus.Started)
				{
					var user2 = controller.GetUserModel() as BalloonActivityUserModel;
					int bombCount = 0;
					// Unparsable text gives 0. A negative count also resets the last shown rank
					// and index and rebuilds the rank list; the panel closes only when the
					// activity exists and is started.
					int.TryParse(_inputField.text, out bombCount);
					user2.bombCache = bombCount;
					controller.OnEnterMapScene();
					if (bombCount < 0)
					{
						user2.lastShownRank = 0;
						user2.lastShowIndex = 0;
						user2.RefreshRankList();
					}
					OnClose();
					break;
				}
	            break;
			}

		    default:
				break;
        }
    }
	
	/// <summary>
	/// Only a positive count is stored; 0 and negative values keep the previous value, and
	/// non-numeric text throws.
	/// </summary>
	private void SetWishingTreeTapsCount()
	{
		string input = _inputField.text;
		int newCount = Convert.ToInt32(input);
		if (newCount > 0)
		{
			wishingTapsCount = newCount;
		}
	}

	/// <summary>
	/// Waits for the end of the frame so the rendered frame is complete, copies the whole screen
	/// into an RGB24 texture, and hands it to the room-complete box before showing it.
	/// </summary>
	private IEnumerator TakeScreenShot()
	{
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		RoomCompeleteBox.screenShot = tex;
		PopupPanelManager.Current.ShowRoomCompeleteBox(string.Empty);
	}

	/// <summary>
	/// Logs two kinds of config problems. A map object may list an active task id that is not empty
	/// and has no task entry. A closeup may have no non-empty object id.
	/// </summary>
	public static void MapConfigCheck()
	{
		//检查 MapObject
		foreach (string key in MapObjectConfig.Current.GetItemKeys())
		{
			MapObjectItem item = MapObjectConfig.Current.GetItem(key);
			for (int i = 0; i < item.activeTasks.Count; i++)
			{
				// Empty strings count as placeholders and are skipped; only named tasks missing
				// from TaskConfig are reported.
				if (item.activeTasks[i] != string.Empty && TaskConfig.Current.GetItem(item.activeTasks[i]) == null)
				{
					MTDebug.LogError("[Cheat]MapConfigCheck: MapObjectItem activeTask = null! MapObjectItem = " + item.ToString());
				}
			}
		}

		//检查 Closeup
		foreach (string key in CloseupConfig.Current.GetItemKeys())
		{
			CloseupItem item = CloseupConfig.Current.GetItem(key);
			int count = 0;
			for (int i = 0; i < item.objectId.Count; i++)
			{
				if (!string.IsNullOrEmpty(item.objectId[i]))
				{
					count++;
				}
			}
			// A closeup whose object ids are all empty or null counts as 0 and is reported.
			if (count == 0)
			{
				MTDebug.LogError("[Cheat]MapConfigCheck: CloseupItem count == 0, item = " + item.ToString());
			}
		}
	}

	/// <summary>
	/// Unparsable input means 1 move. Values of 0 or less are ignored and the panel stays open;
	/// otherwise the moves are set and the panel closes.
	/// </summary>
	private void SetMoves()
    {
		string input = _inputField.text;
        int move;
        if (!int.TryParse(input, out move))
        {
            move = 1;
        }
        if (move > 0)
        {
            LevelController.Current.level.moves = move;
            OnClose();
        }
    }

    /// <summary>
    /// Resets level status to the typed level only when it lies beyond the next playable one. For
    /// example, with CurrMaxLevel 10, the limit is 11: input 15 resets to 15, while 11 or less does
    /// nothing.
    /// </summary>
    private void UnlockLv()
    {
        string input = _inputField.text;
        int nextLv = Convert.ToInt32(input);
		int maxLevel = GameManager.Instance.User.CurrMaxLevel + 1;
		if (nextLv > maxLevel)
		{
			GameManager.Instance.User.LevelStatus.Reset(nextLv);
		}
    }

    private void SetTutorial()
    {
        string input = _inputField.text;

        // Any integer is accepted and stored as the tutorial index; non-numeric text throws before
        // the store.
        int tutorIndex = Convert.ToInt32(input);
        GameManager.Instance.User.TutorIndex = tutorIndex;
    }

    /// <summary>
    /// Writes a local group override after checking it, then quits with an alert in every branch.
    /// Unparsable input becomes 0. The same value as the stored one is refused, and values outside
    /// [-1, CONF_VERSIONS.Length-1] are rejected; with 4 versions, -1 to 3 are allowed.
    /// </summary>
    private void SetGroupId()
    {
        string input = _inputField.text;
        int localGroupId = GameConfig.Instance.ReadLocalGroupId();

        int newGroupId = 0;
        int.TryParse(input, out newGroupId);
        string msg;
        if (newGroupId != localGroupId)
        {
            int groupNumber = GameConfig.CONF_VERSIONS.Length;
            if (newGroupId < -1 || newGroupId >= groupNumber)
            {
                msg = "Failed! The group ID range is [-1, " + (groupNumber - 1) + "].";
            }
            else if (GameConfig.Instance.WriteLocalGroupId(newGroupId))
            {
                msg = "Successfully! The group ID(" + localGroupId + " --> " + newGroupId + "). Please restart the game.";
            }
            else
            {
                msg = "Failed! Can not save the new group ID.";
            }
        }
        else
        {
            msg = "The current group ID is already " + newGroupId + ". Please input a new value.";
        }
        GameManager.Instance.QuitGameWithAlert(PopupPanelType.Alert_GroupIdChanged, msg);
    }

    /// <summary>
    /// Destroys every child of the button container, walking indices from last to first.
    /// </summary>
    private void clearBg()
    {
        for (int i = bg.childCount - 1; i >= 0; i--)
        {
            Transform child = bg.GetChild(i);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
    

	/// <summary>
	/// Levels below 1 are raised to 1 before loading; non-numeric text throws before any scene
	/// change.
	/// </summary>
	private void PlayLevel()
	{
		string lv =_inputField.text;
		int levelID = Convert.ToInt32(lv);
		if(levelID<1)
		{
			levelID = 1;	
		}
		GameManager.Instance.GotoLevelScene(levelID);
		
	}

	/// <summary>
	/// Only 0 and 1 are kept; any other integer is stored as 0.
	/// </summary>
	private void SetHOPMode()
	{
		string input = _inputField.text;
		int result = Convert.ToInt32(input);
		if(result !=0 && result !=1)
		{
			result = 0;
		} 
		GameConfig.HOP_TYPE = result;
    }


	/// <summary>
	/// Collects the device, Unity, IMEI, Android and advertising ids into one newline-separated
	/// string.
	/// </summary>
	private void ConsoleId()
	{
		string ids = NativeUtil.GetDeviceIdentifier() + "\n";
		ids += ("UnityId:" + SystemInfo.deviceUniqueIdentifier) + "\n";
		ids += ("IMEI:" + NativeUtil.GetIMEI()) + "\n";
		ids += ("AndroidID:" + NativeUtil.GetAndroidID()) + "\n";
		ids += ("GoogleAdvertisingId:" + NativeUtil.GetGoogleAdvertisingId()) + "\n";
	}

	/// <summary>
	/// Marks a task finished, matching the input loosely. Empty input shows a help alert. Text
	/// without an exact TaskConfig entry is searched case-insensitively against the ids of
	/// unfinished tasks. Input ending in " b" finishes the task's active tasks instead of the task
	/// itself. Otherwise the task is finished first and each active task follows recursively.
	/// </summary>
	public void SetTaskFinishStatus(string _taskId)
	{
		if (string.IsNullOrEmpty(_taskId))
		{
			var info = new AlertInfo();
			info.content = string.Format("\n请输入任务ID\n任务ID可以不完整\n并且不区分大小写噢\nO(∩_∩)O~\n");
			PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, info, AlertType.OK);
			return;
		}
		
		// Every " b" in the input is removed before lookup; the raw input is still checked for the
		// suffix below.
		string taskId = _taskId.Replace(" b", string.Empty);
		var taskItem = TaskConfig.Current.GetItem(taskId);
		if (taskItem == null)
		{
			foreach (string id in TaskConfig.Current.items.Keys)
			{
				var tsk = GameManager.Instance.User.GetTaskInfo(id);
				if (tsk.Status == TaskStatus.Finish)
				{
					continue;
				}

				// A match in either direction counts, case-insensitively: "kitchen" matches
				// "kitchen_01", and "kitchen_01_x" matches "kitchen_01". The first such key in
				// dictionary order wins.
				if (id.ToLower().Contains(taskId.ToLower()) || taskId.ToLower().Contains(id.ToLower()))
				{
					taskId = id;
					break;
				}
			}

			// taskId still equals the raw input only when no " b" was removed and no candidate was
			// picked.
			if (taskId == _taskId)
			{
				string content = string.Format("<color=#BA1F1F>\"{0}\"</color>任务不存在", _taskId);
				var info = new AlertInfo();
				info.content = content;
				PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, info, AlertType.OK);
			}
			else
			{
	            string content = string.Format("\n没找到<color=#BA1F1F>\"{0}\"</color>\n想找<color=#05701C>\"{1}\"</color>?\n是的话点OK,不是的话点叉叉", _taskId, taskId);
		        var info = new AlertInfo();
                info.content = content;
		        // Confirming reruns the whole routine with the suggested id and refreshes the map.
		        info.onEnsure = () =>
		        {
			        SetTaskFinishStatus(taskId);

					MapManager.Current.UpdateViews();
			        if (MapWishingTree.instance != null)
			        {
				        MapWishingTree.instance.Refresh();
			        }
                };
		        info.onClose = info.onCancel = () =>
		        {
					Debug.LogError(string.Format("\"{0}\" 任务不存在", _taskId));
		        };

		        PopupPanelManager.Current.ShowAlert(PopupPanelType.Default, info, AlertType.CloseOK);
			}

			return;
        }

		// The suffix form finishes each of the item's active tasks through recursion and leaves
		// the named task's own status unchanged.
		if (_taskId.EndsWith(" b"))
		{
			var item = TaskConfig.Current.GetItem(taskId);
			foreach (string activeTask in item.activeTaskArr)
			{
				SetTaskFinishStatus(activeTask);
			}
			return;
		}

		UserModel user = GameManager.Instance.User;
		TaskInfo info1 = user.GetTaskInfo(taskId);
		// Already finished tasks end the recursion. Since a task is marked before its active tasks
		// are visited, a loop of tasks pointing back to each other also ends.
		if (info1.Status == TaskStatus.Finish)
		{
			return;
		}
		info1.SetStatus(TaskStatus.Finish, true);

		for (int i = 0; i < taskItem.activeTaskArr.Count; i++)
		{
		   TaskInfo info2 = user.GetTaskInfo(taskItem.activeTaskArr[i]);
		   if (info2 != null)
		   {
			   SetTaskFinishStatus(info2.Id);
		   }
		}
	}
	#endregion
	#endregion
}
