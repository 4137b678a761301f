/*
 * Connects Google Play Games to Unity's Social API for sign-in and achievements. Init configures
 * and activates the platform, loads the achievement config and signs in when auto-login is on. The
 * pause and quit handlers save whether the user is signed in, for the next launch. Achievement
 * triggers add ids to a local set; each new id starts a load of the server list, after which any
 * local id not yet completed there is reported at 100 percent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UnitySocial : QuabeRex.Singleton<UnitySocial> {
  private string _configName = string.Empty;

  public static bool AutoLogin
  {
    get
    {
      // A stored 0 means enabled, so a missing key defaults to auto-login being on.
      return PlayerPrefs.GetInt("UnitySocialAutoLogin", 0) == 0;
    }
    set
    {
      PlayerPrefs.SetInt("UnitySocialAutoLogin", value ? 0 : 1);
    }
  }

  public bool Activeable
  {
    get
    {
      // True once Init has set the config name.
      return !string.IsNullOrEmpty(_configName);
    }
  }

  #region OVERRIDE METHODS

  public void Init()
  {
    _configName = "GooglePlay";

    // 配置
    var config = new PlayGamesClientConfiguration.Builder()
      .Build();
    PlayGamesPlatform.InitializeInstance(config);
    PlayGamesPlatform.DebugLogEnabled = true;

    // 激活平台
    PlayGamesPlatform.Activate();

    if (Activeable)
    {
      // Achievements 初始化
      AchievementConfig.Current.Init(_configName);
    }

    if (AutoLogin)
    {
      // The sign-in result is ignored here.
      Authenticate((bool arg1, string arg2) => { });
    }
  }
  #endregion

  #region AUTO LOGIN ACHIEVEMENT ACTIONS
  private void OnApplicationPause(bool pause)
  {
    AutoLogin = Social.localUser.authenticated;
  }

  private void OnApplicationQuit()
  {
    AutoLogin = Social.localUser.authenticated;
  }

  private void Authenticate(Action<bool, string> callback)
  {
    if (Activeable)
    {
      Social.localUser.Authenticate(callback);
    }
  }

  private HashSet<string> _completedAchievementIds = new HashSet<string>();


  public bool HasCompletedAchievementId(string id)
  {
    return _completedAchievementIds.Contains(id);
  }

  public void AddCompletedAchievementId(string id)
  {
    if (string.IsNullOrEmpty(id))
      return;

    // HashSet.Add returns false for ids already known, so only a new id starts a sync.
    if (_completedAchievementIds.Add(id))
    {
      CompleteAchievements();
    }

  }

  /// <summary>
  /// 显示成就界面
  /// </summary>
  public void ShowAchievementsUI()
  {
    if (Social.localUser.authenticated)
    {
      Social.ShowAchievementsUI();
    } else
    {
      Authenticate((arg1, arg2) =>
      {
        if (arg1)
        {
          Social.ShowAchievementsUI();
        }
      });
    }
  }

  bool _isCompletedAchievementing = false;

  private void CompleteAchievements()
  {
    // Skips while signed out or while a load is running; ids added meanwhile stay in the set for
    // the next sync.
    if (!Social.localUser.authenticated || _isCompletedAchievementing)
      return;

    _isCompletedAchievementing = true;

    Social.LoadAchievements((achievements) =>
    {
      HashSet<string> setIds = new HashSet<string>();
      if (achievements.Length > 0)
      {
        for (int i = 0; i < achievements.Length; i++)
        {
          if (achievements[i].completed)
          {
            // Ids already completed on the server join the local set, so triggering them later
            // starts no sync.
            _completedAchievementIds.Add(achievements[i].id);
          } else if (_completedAchievementIds.Contains(achievements[i].id)) {
            setIds.Add(achievements[i].id);
          }
        }
      }

      // Cleared before reporting, so new triggers can start another load right away.
      _isCompletedAchievementing = false;

      foreach (var id in setIds) {
        Social.ReportProgress (id, 100f, (success) => { });
      }
    });
  }

  /// <summary>
  /// 第一次打开关卡编辑器
  /// </summary>
  public void TryGotFirstEditerAchievement()
  {
    string achievementID = string.Empty;
    // Google Play
    achievementID = "YOUR_ACHIEVEMENT_ID_MAPPER";
    AddCompletedAchievementId(achievementID);
  }

  /// <summary>
  /// 解锁指定皮肤
  /// </summary>
  /// <param name="skinId">Skin identifier.</param>
  public void TryGotVisitUnlockSkinAchievement(string skinId)
  {
    string achievementID = string.Empty;
    switch (skinId)
    {
      case "EntranceCouch":
        // Google Play
        achievementID = "YOUR_ACHIEVEMENT_ID_HOST";
        break;
      default:
        achievementID = string.Empty;
        break;
    }
    // Skin ids other than the one listed give an empty id, which AddCompletedAchievementId
    // ignores.
    AddCompletedAchievementId(achievementID);
  }

  /// <summary>
  /// 第一次切换颜色和配色方案
  /// </summary>
  public void TryGotSwitchColorAndColorAchievement()
  {
    string achievementID = string.Empty;
    // Google Play
    achievementID = "YOUR_ACHIEVEMENT_ID_FRAPPUCCINO";
    AddCompletedAchievementId(achievementID);
  }

  public void TryDailyBoundsIndexAchievement(int index)
  {

    string achievementID = string.Empty;
    // Only index 6 or higher qualifies; 5 or lower leaves the id empty, and it is ignored.
    if (index > 5)
    {
      // Google Play
      achievementID = "YOUR_ACHIEVEMENT_ID_GO_HOME";
    }
    AddCompletedAchievementId(achievementID);
  }

  public void TryVisitorAchievement(int visit)
  {
    string achievementID = string.Empty;
    // Needs 100 visits or more; fewer leave the id empty.
    if (visit > 99)
      //Google Play
      achievementID = "YOUR_ACHIEVEMENT_ID_VISITOR";
    AddCompletedAchievementId(achievementID);
  }
  #endregion
}
