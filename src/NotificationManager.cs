/*
 * Schedules the game's local notifications for full energy, daily login and finished builds. Each
 * one goes to whichever of the iOS and Android notifiers exists. Every scheduling method first
 * cancels the pending notification of its kind, so each call replaces the previous one. iOS
 * notifications are keyed by string and Android ones by integer id;
 * CancelScheduledLocalNotification maps one onto the other. The text is a localized string picked
 * at random from a small key list. Awake creates the Android notifier and then tries to register
 * for notifications.
 */
using UnityEngine;
using QuabeRex;
using System;
using QuabeRex.Utils;

/// <summary>
/// IOS本地推送管理类
/// 添加推送的时候，请先把之前需要的推送取消。
/// </summary>
public class NotificationManager : Singleton<NotificationManager>
{
    /// <summary>
    /// Each notifier is used only when non-null, so a platform without one simply skips it.
    /// </summary>
    private NotiControllerIOS _iosNotifier;
    private NotiControllerAndroid _androidNotifier;

    //推送key
    public const string LIFE_FULL_NOTI_KEY = "fullLife";
    public const string LOGIN_DAILY_NOTI_KEY = "dailyLogin";
    public const string TASK_BUILD_NOTI_KEY = "taskBuild";

    //推送的ID
    public const int LIFE_FULL_NOTI_ID = 10;
    public const int LOGIN_DAILY_NOTI_ID = 11;
    public const int TASK_BUILD_NOTI_ID = 12;

    /// <summary>
    /// Localization keys. One is chosen at random each time a full-energy notification is
    /// scheduled.
    /// </summary>
    string[] fullLifeNotificationKeys = new string[] { 
        "notification_fullEnergy1", 
        "notification_fullEnergy2", 
        "notification_fullEnergy3" };

    string[] loginNotificationKeys = new string[] { 
        "notification_login1", 
        "notification_login2" };

    string[] taskBuildNotificationKeys = new string[]
    { 
        "notification_build1", 
        "notification_build2"
    };


    protected NotificationManager() { }

    void Awake()
    {
        _androidNotifier = new NotiControllerAndroid();
        // Registration is only requested when notifications are not already reported as enabled.
        TryRegisterLocalNotification();
    }

    #region 体力推送
    public void UpdateLifeLocalNotification(EnergyStatus status)
    {
        // The cancel runs even when energy is full, so reaching full energy removes a pending
        // full-energy notification.
        CancelScheduledLocalNotification(LIFE_FULL_NOTI_KEY);
        if (!status.IsFull)
        {
            // 计算剩余时间
            int totalSeconds = (int)(status.lastEnergyCount + status.MaxEnergyTime * ((status.MaxEnergy - (status.Energy + 1))));   
            TimeSpan time = new TimeSpan(0, 0, totalSeconds);

            // 随机提示
            string key = fullLifeNotificationKeys[UnityEngine.Random.Range(0, fullLifeNotificationKeys.Length)];
            string content = LangConfig.Current.GetLangByKey(key);

            // iOS takes an absolute local fire date, while Android below takes the same delay as a
            // number of seconds.
            if (_iosNotifier != null)
            {
                // 设置推送
                DateTime fireDateIOS = DateTime.Now.Add(time);
                _iosNotifier.NotifyMessageLocally(content, fireDateIOS, LIFE_FULL_NOTI_KEY, false);
            }



            if (_androidNotifier != null)
            {
                _androidNotifier.SendNotification(LIFE_FULL_NOTI_ID, totalSeconds, content);
            }
        }
    }
    #endregion

    #region 每日登录推送
    public void OnUserLogin()
    {
        // 清除所有状态栏的通知
        CleanNotificationsIcon();
        // 设置每日登录推送
        NotifyDailyLogin();
    }

    public void NotifyTaskBuild(int buildTime)
    {
        CancelScheduledLocalNotification(TASK_BUILD_NOTI_KEY);

        // A zero or negative build time only cancels the pending build notification and schedules
        // nothing new.
        if (buildTime<=0)
        {
            return;
        }

        DateTime fireDateIOS = DateTime.Now.AddSeconds(buildTime);
        string key = taskBuildNotificationKeys[UnityEngine.Random.Range(0, taskBuildNotificationKeys.Length)];
        string content = LangConfig.Current.GetLangByKey(key);

        if (_iosNotifier != null)
        {
            _iosNotifier.NotifyMessageLocally(content, fireDateIOS, TASK_BUILD_NOTI_KEY, false);
        }

        if (_androidNotifier!=null)
        {
            _androidNotifier.SendNotification(TASK_BUILD_NOTI_ID, buildTime, content);
        }

    }


    private void NotifyDailyLogin()
    {
        CancelScheduledLocalNotification(LOGIN_DAILY_NOTI_KEY);
        DateTime now = DateTime.Now;    // 现在的时间
        TimeSpan nowTimeSpan = now.TimeOfDay;   // 现在的时间偏移量
        TimeSpan s6h = new TimeSpan(6, 0, 0);   // 6点整的时间偏移量
        TimeSpan s22h = new TimeSpan(22, 0, 0); // 晚上10点的时间差

        TimeSpan fireTimeOffest = new TimeSpan(1, 0, 0, 0); // 推送的时间,默认加一天
        DateTime dayStart = TimeUtil.GetDayStart(now);      // 今天开始的时间

        // Between 6:00 and 22:00 (both exclusive), the reminder fires at the same time of day, one
        // day after GetDayStart(now). Otherwise the offset is one day plus 22 hours. For example,
        // at 14:30 the offset is 1 day 14:30, and at 05:00 or 23:00 it is 1 day 22:00.
        if (nowTimeSpan > s6h && nowTimeSpan < s22h)   
        {
            fireTimeOffest = fireTimeOffest.Add(nowTimeSpan);
        }
        else
        {
            fireTimeOffest = fireTimeOffest.Add(s22h);
        }

        DateTime fireDateIOS = dayStart.Add(fireTimeOffest);
        string key = loginNotificationKeys[UnityEngine.Random.Range(0, loginNotificationKeys.Length)];
        string content = LangConfig.Current.GetLangByKey(key);

        if (_iosNotifier != null)
        {
            _iosNotifier.NotifyMessageLocally(content, fireDateIOS, LOGIN_DAILY_NOTI_KEY, false);
        }

        if (_androidNotifier != null)
        {
            // Android gets a relative delay: the seconds between the computed fire date and now.
            _androidNotifier.SendNotification(LOGIN_DAILY_NOTI_ID, (int)(fireDateIOS - now).TotalSeconds, content);
        }
    }
    #endregion

    /// <summary>
    /// 取消某种类型的推送
    /// </summary>
    /// <param name="iOSKey"></param>
    private void CancelScheduledLocalNotification(string iOSKey)
    {
        if (_iosNotifier!=null)
        {
            _iosNotifier.CancelScheduledNotifications(iOSKey);
        }

        // Only the three known keys map to Android ids; any other key cancels nothing on Android.
        if (_androidNotifier != null)
        {
            if (iOSKey == NotificationManager.LIFE_FULL_NOTI_KEY)
            {
                _androidNotifier.CancelNotification(LIFE_FULL_NOTI_ID);
            }
            else if (iOSKey == NotificationManager.LOGIN_DAILY_NOTI_KEY)
            {
                _androidNotifier.CancelNotification(LOGIN_DAILY_NOTI_ID);
            }
            else if (iOSKey == NotificationManager.TASK_BUILD_NOTI_KEY)
            {
                _androidNotifier.CancelNotification(TASK_BUILD_NOTI_ID);
            }
        }
    }

    /// <summary>
    /// 清除所有的通知锁定
    /// </summary>
    private void CleanNotificationsIcon()
    {
        // Removes notifications already shown on both platforms. OnUserLogin calls this before
        // rescheduling the daily reminder.
        if (_iosNotifier!=null)
        {
            _iosNotifier.CleanNotifications();
        }

        if (_androidNotifier!=null)
        {
            _androidNotifier.ClearAllNotifications();
        }
    }

    public void TryRegisterLocalNotification()
    {
        if (IsLocalNotificationOpened())
        {
            return;
        }

        if (_iosNotifier!=null)
        {
            _iosNotifier.RegisterLocalNotification();
        }
    }

    
    /// <summary>
    /// 检查推送系统是否打开
    /// </summary>
    /// <returns></returns>
    private bool IsLocalNotificationOpened()
    {
        // Without an iOS notifier the system counts as enabled, which makes
        // TryRegisterLocalNotification do nothing.
        if (_iosNotifier!=null)
        {
            return _iosNotifier.IsNotificationEnabled();
        }
        return true;
    }



    //===========测试==========
    public void TestNotification(int id)
    {
        // Forwards the same test id to both notifiers; each notifier's Test method gives the ids
        // its own meaning.
        if (_iosNotifier != null)
        {
            _iosNotifier.Test(id);
        }

        if (_androidNotifier != null)
        {
            _androidNotifier.Test(id);
        }

    }

}
