/*
 * Base for a single timed activity: it holds the activity's config, reads the user's saved
 * progress and drives the activity's countdown. Config arrives through SetConfigData and progress
 * through SetUserModelData, which then runs UpdateStatus. That check stamps a start time the first
 * time every gate passes, or otherwise works out the remaining time again from the saved values.
 * If the activity's asset bundle is missing, UpdateStatus starts a download and the completion
 * callback runs the check again. Refresh is then called every frame to count down whole seconds,
 * and Close or Kill end the activity and raise the shared close event.
 */
using QuabeRex;
using System;
using QuabeRex.Utils;
using UnityEngine;

public abstract class ActivityController : IActivityController
{
    /// <summary>
    /// Raised with the activity type after this activity's bundle download completes in
    /// OnABDownloadComplete(AssetInfo).
    /// </summary>
    public const string ABDownloadCompleteEvent = "ActivityController.ResDownloadCompleteEvent";
    
    /// <summary>
    /// Filled in place by SetConfigData; GetConfig hands out this same instance.
    /// </summary>
    private ActivityConfig _config = new ActivityConfig();
    /// <summary>
    /// Guards DownloadAB so that a second call while a download is running does not register the
    /// completion listener again.
    /// </summary>
    private bool _isDownloadingRes = false;
    /// <summary>
    /// Fraction of a second carried between Refresh calls so the countdown only moves in whole
    /// seconds; e.g. deltas of 0.6 and 0.6 give 1.2, so one second is counted and 0.2 is kept.
    /// </summary>
    private float _deltaBuff = 0f;
    
    /// <summary>
    /// Set by Pause; Refresh still advances lastRefreshTime while paused but stops taking time off
    /// timeLeft.
    /// </summary>
    private bool _isPaused = false;
    
    #region Properties
    
    /// <summary>
    /// True when the bundle named by GetABName has no missing assets; recomputed on each
    /// UpdateStatus and set again after a download.
    /// </summary>
    public bool IsResReady { get; protected set; }
    
    #endregion
    
    public abstract void Init();
    
    #region Configures

    public ActivityConfig GetConfig()
    {
        return _config;
    }

    public virtual string GetActivityName()
    {
        return GetActivityType().ToString();
    }

    /// <summary>
    /// Config must be set before UpdateStatus runs, since the start check reads OpenTime,
    /// CloseTime, Duration, Level and Tasks from it.
    /// </summary>
    public virtual void SetConfigData(MTJSONObject data)
    {
        _config.DeserializeFromJson(data);
        
        var startAt = TimeUtil.FromUTCTimestamp(_config.OpenTime).ToLocalTime().ToShortDateString() + " " + TimeUtil.FromUTCTimestamp(_config.OpenTime).ToLocalTime().ToLongTimeString();
        var endAt = TimeUtil.FromUTCTimestamp(_config.CloseTime).ToLocalTime().ToShortDateString() + " " + TimeUtil.FromUTCTimestamp(_config.CloseTime).ToLocalTime().ToLongTimeString();
    }
    #endregion

    #region UserModels

    public abstract string GetABName();
    public abstract ActivityType GetActivityType();
    public abstract ActivityUserModel GetUserModel();
    
    /// <summary>
    /// serverTime is not read here. Null data makes the user model reset to defaults, so an
    /// activity with no saved progress starts with startTime 0.
    /// </summary>
    public virtual void SetUserModelData(MTJSONObject data, long serverTime)
    {
        GetUserModel().DeserializeFromJson(data);
        
        UpdateStatus();
    }
    
    /// <summary>
    /// Each gate must pass in order: not closed, a user present, resources ready, the map scene
    /// active, then the level and task conditions. Only the resource gate has a fallback: missing
    /// assets start DownloadAB, and the download callback calls this method again.
    /// </summary>
    protected virtual void UpdateStatus()
    {
        IsResReady = !AssetBundleManager.Instance.HasMissingAssets(true, GetABName());
        if(!GetUserModel().isClosed)
        {
            if (GameManager.Instance.User != null)
            {
                if (IsResReady)
                {
                    if (GameManager.Instance.IsActiveMapScene())
                    {
                        if (GetIsStartConditionPassed())
                        {
                            var now = TimeUtil.GetUTCTimestamp(true);
                            // startTime 0 means the activity has never started for this user, so
                            // it may start now if inside the open window.
                            if (GetUserModel().startTime == 0) 
                            {
                                if (_config.OpenTime <= now && _config.CloseTime > now)    // 在到点期间注册为需要开启,到点则不考虑开启
                                {
                                    GetUserModel().startTime = now;
                                    GetUserModel().lastRefreshTime = now;
                                    
                                    // A non-negative Duration is in minutes and gives a fixed play
                                    // time per user, e.g. Duration 30 gives timeLeft 1800 seconds;
                                    // a negative Duration runs until the config's CloseTime.
                                    if (_config.Duration >= 0)
                                    {
                                        GetUserModel().timeLeft = _config.Duration * 60;
                                    } 
                                    else
                                    {
                                        GetUserModel().timeLeft = _config.CloseTime - GetUserModel().startTime;
                                    }
                                    
                                    var timeStr = TimeUtil.FromUTCTimestamp(TimeUtil.GetUTCTimestamp()).ToLocalTime().ToShortDateString()
                                        + " " + TimeUtil.FromUTCTimestamp(TimeUtil.GetUTCTimestamp()).ToLocalTime().ToLongTimeString();
                                } else
                                {
                                }
                            } 
                            else
                            {
                                // Already started: lastRefreshTime never moves backwards, and
                                // timeLeft is worked out again from the elapsed time.
                                GetUserModel().lastRefreshTime = Math.Max(GetUserModel().lastRefreshTime, now);
                                
                                if (_config.Duration >= 0)
                                {
                                    // Min keeps the saved timeLeft if it is already lower.
                                    // Example: Duration 30, startTime 1000, lastRefreshTime 1600
                                    // gives 1800 - 600 = 1200, so a saved timeLeft of 1500 becomes
                                    // 1200.
                                    GetUserModel().timeLeft = Math.Min(GetUserModel().timeLeft, _config.Duration * 60 - (GetUserModel().lastRefreshTime - GetUserModel().startTime));
                                } 
                                else
                                {
                                    // Without a fixed duration the remaining time runs up to
                                    // CloseTime.
                                    GetUserModel().timeLeft = _config.CloseTime - GetUserModel().lastRefreshTime;
                                }

                                var offAfter = UserInfo.FormatUnlimitedTime((int)GetUserModel().timeLeft);
                                
                                var timeStr = TimeUtil.FromUTCTimestamp(TimeUtil.GetUTCTimestamp()).ToLocalTime().ToShortDateString()
                                        + " " + TimeUtil.FromUTCTimestamp(TimeUtil.GetUTCTimestamp()).ToLocalTime().ToLongTimeString();
                            }
                        } else
                        {
                        }
                    } else
                    {
                    }
                } else
                {
                    // Missing resources put off the whole start check until the download callback
                    // runs it again.
                    DownloadAB();
                }
            } else
            {
                // 没user的情况下,活动不用更新状态
            }
        } else
        {
            // 服务器说关闭,不用更新状态
        }
    }
    
    #endregion

    #region Service
    
    /// <summary>
    /// Returns null rather than throwing when the concrete user model is not of type T.
    /// </summary>
    public T GetUserModel<T>() where T : ActivityUserModel
    {
        if (GetUserModel() is T)
        {
            return (T)GetUserModel();
        }

        return null;
    }
    
    /// <summary>
    /// Order matters: a closed activity reports Closed even if completed, and one with startTime 0
    /// reports Opened before isCompleted is looked at.
    /// </summary>
    public virtual ActivityStatus GetActivityStatus()
    {
        if (GetUserModel().isClosed)
        {
            return ActivityStatus.Closed;
        } else if (GetUserModel().startTime == 0)
        {
            return ActivityStatus.Opened;
        } else if (GetUserModel().isCompleted)
        {
            return ActivityStatus.Completed;
        } else
        {
            return ActivityStatus.Started;
        }
    }

    public virtual ActivityStatus GetActivityStatusInLevel()
    {
        return GetActivityStatus();
    }
    
    public virtual bool GetIsShowAwardsInLevel()
    {
        return false;
    }

    /// <summary>
    /// Expects a non-null user; UpdateStatus only calls this after checking that. Passes when the
    /// user's max level reaches the config level and every listed task is Finish; an empty task
    /// list adds no condition.
    /// </summary>
    protected bool GetIsStartConditionPassed()
    {
        var user = GameManager.Instance.User;
        
        if (user.CurrMaxLevel < _config.Level)
        {
            return false;
        }

        foreach (var taskId in _config.Tasks)
        {
            if (GameManager.Instance.User.GetTaskInfo(taskId).Status != TaskStatus.Finish)
            {
                return false;
            }
        }

        return true;
    }

    public virtual void OnLevelWin()
    {
    }

    public virtual void OnLevelComplete()
    {
    }

    public virtual bool ShowLevelReward()
    {
        return false;
    }

    #endregion
    
    #region Controller
    public virtual void OnEnterMapScene()
    {
        UpdateStatus();

    }

    public virtual void OnEnterLevelScene()
    {
    }

    /// <summary>
    /// When the bundle turns out to be present already, it marks resources ready and runs the
    /// status check again through the protected overload instead of downloading.
    /// </summary>
    private void DownloadAB()
    {
        if (!IsResReady && !_isDownloadingRes)
        {
            if (AssetBundleManager.Instance.HasMissingAssets(true, GetABName()))
            {
                EventManager.RegisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", OnABDownloadComplete);
                AssetBundleManager.Instance.SetMissingAssetsHighestPriority(true, GetABName());
                AssetBundleManager.Instance.DownloadMissingAssets(true, GetABName());
                _isDownloadingRes = true;
            } else
            {
                IsResReady = true;
                OnABDownloadComplete();
            }
        }
    }

    /// <summary>
    /// Every finished bundle raises the same event, so only the one named policyName-ABName ends
    /// this activity's download; others are ignored and the listener stays registered.
    /// </summary>
    private void OnABDownloadComplete(AssetInfo assetInfo)
    {
        if (assetInfo.name == AssetBundleManager.Instance.policyName + "-" + GetABName())
        {
            _isDownloadingRes = false;
            IsResReady = true;
            // Status is checked again before unregistering and before ABDownloadCompleteEvent goes
            // out, so listeners already see the updated status.
            OnABDownloadComplete();
            EventManager.UnregisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete", OnABDownloadComplete);
            EventManager.ExecuteEvent(ABDownloadCompleteEvent, GetActivityType());
        }
    }
    
    protected virtual void OnABDownloadComplete()
    {
        // 只有在完全没开始过的情况下才需要自动开启
        UpdateStatus();
    }

    /// <summary>
    /// Returns true only when the activity is running, at least one whole second has built up, time
    /// remains and the map scene is active; ActivityManager ignores the result.
    /// </summary>
    public virtual bool Refresh(float delta)
    {
        if (GetUserModel().isClosed)
        {
            return false;
        }
        
        if (!IsResReady)
        {
            return false;
        }
        
        if (GetUserModel().startTime <= 0)
        {
            return false;
        }

        _deltaBuff += delta;

        if (_deltaBuff < 1)
        {
            return false;
        }

        var deltaSeconds = (int)_deltaBuff;
        _deltaBuff -= deltaSeconds;

        // lastRefreshTime first advances by the counted seconds, then jumps to system time if it
        // lags by more than one second. Example: 1000 plus 1 gives 1001; with system time 1010 the
        // lag of 9 is added too, giving 1010.
        GetUserModel().lastRefreshTime += deltaSeconds;

        var systemTimeNow = TimeUtil.GetUTCTimestamp(true);
        var deltaFromSystemTime = systemTimeNow - GetUserModel().lastRefreshTime;
        if (deltaFromSystemTime > 1)
        {
            GetUserModel().lastRefreshTime += deltaFromSystemTime;
        }
        // While paused, the clock is still synced above but no time is taken from timeLeft.
        if (_isPaused)
        {
            return false;
        }
            
        // Both the counted seconds and any catch-up lag come off, so in the example above timeLeft
        // drops by 10.
        GetUserModel().timeLeft -= deltaSeconds;
        if (deltaFromSystemTime > 1)
        {
            GetUserModel().timeLeft -= deltaFromSystemTime;
        }
        
        // Running out of time closes the activity locally, which fires ActivityCloseEvent.
        if (GetUserModel().timeLeft <= 0)
        {
            Close(false);
            return false;
        }
        
        if (!GameManager.Instance.IsActiveMapScene())
        {
            return false;
        }

        return true;
    }

    public virtual bool CheckMapSceneAutoShow()
    {
        return false;
    }

    /// <summary>
    /// Does nothing if already closed, so the close event fires at most once per activity. byServer
    /// is not read here. If the opening cutscene was never triggered, the closing cutscene is
    /// marked finished as well.
    /// </summary>
    public virtual void Close(bool byServer)
    {
        if (!GetUserModel().isClosed)
        {
            GetUserModel().isClosed = true;
            GetUserModel().timeLeft = 0;

            if (!GetUserModel().isOpenCutsceneTriggered)
            {
                GetUserModel().isCloseCutsceneFinished = true;
            }
            
            EventManager.ExecuteEvent(ActivityManager.ActivityCloseEvent, GetActivityType());
        }
    }

    /// <summary>
    /// Like Close, but always marks the closing cutscene finished and sets hasSentMail in the
    /// manager's stored data for this activity id.
    /// </summary>
    public virtual void Kill()
    {
        if (!GetUserModel().isClosed)
        {
            GetUserModel().isClosed = true;
            GetUserModel().timeLeft = 0;
            GetUserModel().isCloseCutsceneFinished = true;

            ActivityManager.Instance.GetActivityUserModel().GetActivityData(GetConfig().Id.ToString()).Add("hasSentMail", true);
            
            EventManager.ExecuteEvent(ActivityManager.ActivityCloseEvent, GetActivityType());
        }
    }

    public virtual void OnUserChanged()
    {
        
    }

    public virtual void Pause()
    {
        _isPaused = true;
    }

    public virtual void Resume()
    {
        _isPaused = false;
    }

    public virtual bool IsPaused()
    {
        return _isPaused;
    }

    /// <summary>
    /// Empty unlock lists skip the unlock calls; both arrays are expected to be non-null.
    /// </summary>
    public virtual void CheckUnlockCharacters()
    {
        if (GetConfig().UnlockCharacters.Length > 0)
        {
            GameManager.Instance.User.GetDataModel<CharacterInfoUserModel>().UnlockCharactors(GetConfig().UnlockCharacters);
        }
        
        if (GetConfig().UnlockFunFacts.Length > 0) {
            GameManager.Instance.User.GetDataModel<CharacterInfoUserModel>().UnlockFunFacts(GetConfig().UnlockFunFacts);
        }
    }

    #endregion


}
