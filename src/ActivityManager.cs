/*
 * Singleton that owns one controller per activity type and passes game events on to them. Entering
 * the map scene asks the server for valid activity IDs; OnResponseActivityList closes controllers
 * whose activity is no longer valid and requests info only for IDs missing from the saved config
 * list. UpdateActivitiesInfo then creates or reuses controllers and gives each its config and
 * saved progress. Update forwards unscaled frame time to every controller's Refresh once the map
 * scene has been entered, and OnApplicationPause hands over the suspended span in one call. Awake
 * must run before OnGameInited, which loads saved data and builds the first controllers.
 */
using QuabeRex;
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class ActivityManager : Singleton<ActivityManager>, IOrderAction
{
    public const string ActivityCloseEvent = "ActivityManagerActivityCloseEvent";
    
    /// <summary>
    /// Stays false until the first map scene entry, so no controller is ticked before then.
    /// </summary>
    private bool _canRefresh = false;

    private bool _isPaused = false;
    /// <summary>
    /// realtimeSinceStartup at suspend time, used to measure how long the app was paused.
    /// </summary>
    private float _pauseTime = 0;

    private ActivityConfigDataModel _confDataModel;
    private ActivityUserDataModel _userDataModel;

    /// <summary>
    /// IDs of activities the client already knows; rebuilt by UpdateActivitiesInfo and sent with
    /// the next activity list request.
    /// </summary>
    private MTJSONObject _clientActivityIDs;
    
    public ActivityManager()
    {
    }

    /// <summary>
    /// A type can map to null when it has no controller class, so every loop checks for null.
    /// </summary>
    public Dictionary<ActivityType, IActivityController> Controllers { get; private set; }

    public void Awake() 
    {
        Controllers = new Dictionary<ActivityType, IActivityController>();
        _confDataModel = new ActivityConfigDataModel();
        
        EventManager.RegisterEvent("LoadingScene_LEVEL_SCENE_WALLPAPER_HIDED", OnEnterLevelScene);
        EventManager.RegisterEvent(UserModel.UIDChangeEvent, OnUserChanged);
        EventManager.RegisterEvent<UserModel>(UserModel.USER_MODEL_RESET_EVENT, Reset);
    }
    
    #region IOrderAction

    public IOrderActionType CurrOrderActionType()
    {
        return IOrderActionType.Activity;
    }

    public void OnEnterMapScene()
    {
        RequestActivityList();
        
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnEnterMapScene();
            }
        }

        // If the app is still marked paused at the first map entry, the pause start is reset to
        // now, so the resume catch-up only counts time from here.
        if (!_canRefresh)
        {
            if (_isPaused)
            {
                _pauseTime = Time.realtimeSinceStartup;
            }
            _canRefresh = true;
        }
        
        CheckDelayOperations();
    }

    private void CheckDelayOperations()
    {
        if (_confDataModel != null && _userDataModel != null)
        {
            FoodTruckActivityController.DelayOption(_confDataModel.Data, _userDataModel.Data);
            BalloonActivityController.DelayOption(_confDataModel.Data, _userDataModel.Data);
        }
    }

    public void OnEnterLevelScene()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnEnterLevelScene();
            }
        }
        
        // Progress is saved each time a level scene is entered.
        SerializeToJson();
    }
    
    private void OnUserChanged()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnUserChanged();
            }
        }
        
        SerializeToJson();
        
        // After a user switch, controllers are rebuilt from the saved config list against the user
        // data model.
        UpdateActivitiesInfo(_confDataModel.Data.list);
    }
    
    #endregion IOrderAction

    #region Manager
    public void Update()
    {
        if (_canRefresh)
        {
            // Unscaled time keeps countdowns at real speed whatever the game's time scale is.
            RefreshControllers(Time.unscaledDeltaTime);
        }
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        _isPaused = pauseStatus;
        if (pauseStatus)
        {
            _pauseTime = Time.realtimeSinceStartup;
        } else
        {
            if (_canRefresh)
            {
                // The whole suspended span goes in as one delta; e.g. paused at 100 s and resumed
                // at 400 s gives 300, which each Refresh turns into 300 whole seconds. Max keeps
                // the delta from going negative.
                RefreshControllers(Mathf.Max(0, Time.realtimeSinceStartup - _pauseTime));
            }
            
            _pauseTime = 0;
        }
    }

    private void RefreshControllers(float deltaTime)
    {
        foreach(var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.Refresh(deltaTime);
            }
        }
    }

    #endregion Manager

    #region Controller
    
    /// <summary>
    /// Returns true at the first controller that wants to auto-show, so later controllers are not
    /// asked in that pass.
    /// </summary>
    public bool Execute()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                if (kvp.Value.CheckMapSceneAutoShow())
                {
                    // 关卡地图自动弹出活动面板
                    return true;
                }
            }
        }
        return false;
    }

    public void RequestActivityList()
    {
        GameServerHelper.Instance.GetVaildActivityIDs(_clientActivityIDs);
    }

    /// <summary>
    /// Sorting by activityID ascending means that when several entries share a type, the highest ID
    /// is kept for it; e.g. IDs 5 and 9 both of one type leave 9.
    /// </summary>
    public void OnResponseActivityList(List<MTJSONObject> orgActivityIDs)
    {
        var vaildActivityDict = new Dictionary<ActivityType, int>();
        
        orgActivityIDs.Sort((a, b) => {
            return a.GetInt("activityID", 0).CompareTo(b.GetInt("activityID", 0));
        });
        
        var enumType = typeof(ActivityType);
        
        // activityID应该不会重叠,不同类型不会有相同的活动ID,放在同一个集合中来传递分类下的活动ID(活动类型有一定的命名规范)
        foreach (var jsonObj in orgActivityIDs)
        {
            // Entries whose type string is not an ActivityType name are dropped.
            if (Enum.IsDefined(typeof(ActivityType), jsonObj.GetString("type", string.Empty)))
            {
                var type = (ActivityType)Enum.Parse(enumType, jsonObj.GetString("type", string.Empty));
                var id = jsonObj.GetInt("activityID", 0);

                if (vaildActivityDict.ContainsKey(type))
                {
                    vaildActivityDict[type] = id;
                } else
                {
                    vaildActivityDict.Add(type, id);
                }
            }
        }
        
        var oldClientActivityIDs = new List<int>();
        
        // 与本地保存的活动信息对比检查是否需要关闭
        MTJSONObject list = null;
        if (_confDataModel != null)
        {
            list = _confDataModel.Data;
            if (list != null)
            {
                foreach (var jsonObj in list.list)
                {
                    var id = jsonObj.GetInt("activityID", 0);
                    var type = jsonObj.GetString("type", string.Empty);
                    
                    if (Enum.IsDefined(typeof(ActivityType), type))
                    {
                        var activityType = (ActivityType)Enum.Parse(typeof(ActivityType), type);

                        // A saved activity is closed when its type is no longer valid or the
                        // server now has another ID for that type; only a matching, not yet closed
                        // controller is closed, flagged as by server.
                        if (!vaildActivityDict.ContainsKey(activityType) || vaildActivityDict[activityType] != id)
                        {
                            var controller = GetController(activityType, false);
                            if (controller != null && controller.GetConfig().Id == id && controller.GetActivityStatus() != ActivityStatus.Closed)
                            {
                                controller.Close(true);
                            }
                        }

                        // Every recognised saved ID counts as known, closed or not, so it is not
                        // requested again below.
                        oldClientActivityIDs.Add(id);
                    }
                }
            }
        }
        
        SerializeToJson();

        var newActivityIDs = MTJSONObject.CreateList();
        
        foreach (var kvp in vaildActivityDict)
        {
            // Only IDs absent from the saved list are requested; an empty list makes
            // RequestOpenedActivitiesInfo skip the server call.
            if(!oldClientActivityIDs.Contains(kvp.Value))
            {
                newActivityIDs.Add(kvp.Value);
            }
        }
        
        RequestOpenedActivitiesInfo(newActivityIDs);
    }

    private void RequestOpenedActivitiesInfo(MTJSONObject activityIDs)
    {
        if (activityIDs.list.Count > 0)
        {
            GameServerHelper.Instance.GetActivityInfo(activityIDs);
        }
    }
    
    /// <summary>
    /// serverTime above 0 marks a server response, and entries outside their start/end window are
    /// then skipped outright. With serverTime 0, as from OnGameInited, an expired entry survives
    /// only if the user had already started it.
    /// </summary>
    public void UpdateActivitiesInfo(List<MTJSONObject> activities, long serverTime = 0)
    {
        // Rebuilt from scratch, so an ID is listed only if its entry passes the checks below.
        _clientActivityIDs = MTJSONObject.CreateList();
        
        // Nothing is built until OnGameInited has fetched the user data model.
        if (_userDataModel != null)
        {
            var userData = _userDataModel.Data;
            var systemTimeNow = TimeUtil.GetUTCTimestamp(true);

            // 已经打开的活动重新创建类,现有的控制器保留,新增控制器创建
            foreach (var jsonObj in activities)
            {
                var activityType = jsonObj.GetString("type", string.Empty);
                
                if (!Enum.IsDefined(typeof(ActivityType), activityType))
                {
                    continue;
                }
                
                var activityID = jsonObj.GetInt("activityID", 0);
                var activityType2 = (ActivityType)Enum.Parse(typeof(ActivityType), activityType);
                var activityStart = jsonObj.GetLong("startAt", 0);
                var activityEnd = jsonObj.GetLong("endAt", 0);
                
                if (serverTime > 0)
                {
                    if (activityStart > systemTimeNow || activityEnd <= systemTimeNow)
                    {
                        continue;
                    }
                }

                var data = (userData != null) ? userData.Get(activityID.ToString()) : null;
                if(data != null)
                {
                    var isClosed = data.GetBool("isClosed", false);
                    // A closed activity drops its controller by type and is not listed as known.
                    if(isClosed)
                    {
                        RemoveController(activityType2);
                        continue;
                    }
                    
                    _clientActivityIDs.Add(activityID);
                    
                    // 如果获得数据时已经超过了关闭时间,容错处理
                    if(activityStart > systemTimeNow || activityEnd <= systemTimeNow)
                    {
                        var startTime = data.GetLong("startTime", 0);
                        if(startTime == 0)
                        {
                            RemoveController(activityType2);
                            continue;
                        }
                    }
                } else
                {
                    _clientActivityIDs.Add(activityID);
                }


                // Existing controllers are reused and initialised again; Init, then config, then
                // user data, because UpdateStatus inside SetUserModelData reads the config.
                var controller = GetController(activityType2, true);
                if (controller != null)
                {
                    controller.Init();
                    controller.SetConfigData(jsonObj);
                    controller.SetUserModelData(data, serverTime);
                }
            }
        }

        SerializeToJson();
    }

    /// <summary>
    /// With autoCreate, a type without a controller class is stored as null, so later lookups
    /// return null without trying again; without autoCreate a missing type returns null and nothing
    /// is stored.
    /// </summary>
    public IActivityController GetController(ActivityType type, bool autoCreate = false)
    {
        if (!this.Controllers.ContainsKey(type))
        {
            if (!autoCreate)
            {
                return null;
            }
            
            switch (type)
            {
                case ActivityType.EasterDay:
                    this.Controllers[type] = new EasterDayActivityController();
                    break;

                case ActivityType.DailyEvent_FoodTruck_A:
                    this.Controllers[type] = new FoodTruckActivityController();
                    break;
                
                case ActivityType.DailyEvent_SaveMoney:
                    this.Controllers[type] = new SaveMoneyActivityController();
                    break;
                
                case ActivityType.DailyEvent_Balloon:
                    this.Controllers[type] = new BalloonActivityController();
                    break;

                default:
                    this.Controllers[type] = null;
                    break;
            }
        }

        return this.Controllers[type];
    }
    
    /// <summary>
    /// Returns default(T), null for reference types, when the controller is missing or of another
    /// type.
    /// </summary>
    public T GetController<T>(ActivityType type, bool autoCreate = false) where T : IActivityController
    {
        var controller = GetController(type, autoCreate);
        if (controller != null && controller is T)
        {
            return (T)controller;
        }

        return default(T);
    }

    private void RemoveController(ActivityType type)
    {
        if (this.Controllers.ContainsKey(type))
        {
            this.Controllers.Remove(type);
        }
    }

    public void OnLevelWin()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnLevelWin();
            }
        }
    }

    public void OnLevelComplete()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null)
            {
                kvp.Value.OnLevelComplete();
            }
        }
    }

    /// <summary>
    /// The first controller whose ShowLevelReward returns true takes over; if none does, the reward
    /// panel step is finished here.
    /// </summary>
    public void ShowLevelRewawrd()
    {
        foreach (var kvp in Controllers)
        {
            if (kvp.Value != null && kvp.Value.ShowLevelReward())
            {
                return;
            }
        }

        LevelController.Current.RewardPanelCtrl.FinishOnePanel();
    }
    #endregion

    #region Data

    /// <summary>
    /// Only for the current user: controllers are closed before the map is cleared so each fires
    /// its close event, then the stored config is reset and saved.
    /// </summary>
    private void Reset(UserModel userModel)
    {
        if (userModel.CurrUser)
        {
            foreach (var kvp in Controllers)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Close(false);
                }
            }
            
            Controllers.Clear();
            if (_confDataModel != null)
            {
                _confDataModel.Reset();
                _confDataModel.Serialize();
            }
        }
    }

    /// <summary>
    /// Looks up without creating; a type with no controller reports Closed.
    /// </summary>
    public ActivityStatus GetActivityStatus(ActivityType type)
    {
        var controller = GetController(type);
        if (controller != null)
        {
            return controller.GetActivityStatus();
        } else
        {
            return ActivityStatus.Closed;
        }
    }

    public bool GetIsShowAwardsInLevel(ActivityType type)
    {
        var controller = GetController(type);
        if (controller != null)
        {
            return controller.GetIsShowAwardsInLevel();
        } else
        {
            return false;
        }
    }
    #endregion
    
    /// <summary>
    /// Either model may still be null before Awake or OnGameInited, so each is checked.
    /// </summary>
    private void SerializeToJson()
    {
        if (_confDataModel != null)
        {
            _confDataModel.Serialize();
        }
    
        if (_userDataModel != null)
        {
            _userDataModel.SerializeToJson(UserDataSerializeType.Local);
        }
    }

    /// <summary>
    /// Needs Awake to have created the config model and a user to exist; builds controllers from
    /// the saved config list with serverTime 0.
    /// </summary>
    public void OnGameInited()
    {
        _confDataModel.Deserialize();
        _userDataModel = GameManager.Instance.User.GetDataModel<ActivityUserDataModel>();

        UpdateActivitiesInfo(_confDataModel.Data.list);
    }
    
    public ActivityConfigDataModel GetActivityConfigDataModel()
    {
        return _confDataModel;    
    }
    
    public ActivityUserDataModel GetActivityUserModel()
    {
        return _userDataModel;
    }
}
