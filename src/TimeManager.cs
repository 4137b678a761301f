using System;
using System.Collections;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// Server and local time, and day boundaries. The server time is asked for at Init and again
/// every RETRY_SECONDS until it answers; without it, ServerTime is the device clock.
/// IsConnectActive follows whether the last ask was answered.
/// </summary>
public class TimeManager
{
    public const string LocalCrossDayEvent = "TimeManager_LocalCrossDayEvent";
    private const float RETRY_SECONDS = 30f;

    private static TimeManager _instance;
    public static TimeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimeManager();
            }
            return _instance;
        }
    }

    public bool IsConnectActive { get; private set; }

    private long _serverTime = -1;
    private float _serverTimePoint;
    private Runner _runner;

    /// <summary>
    /// Seconds since 1970 UTC: the server's time counted on from its last answer, or the device
    /// clock when the server never answered.
    /// </summary>
    public long ServerTime
    {
        get
        {
            if (_serverTime < 0)
                return TimeUtil.GetUTCTimestamp(true);
            return _serverTime + (long)(Time.realtimeSinceStartup - _serverTimePoint);
        }
    }

    public void Init()
    {
        if (_runner != null)
            return;
        GameObject go = new GameObject("TimeManager");
        UnityEngine.Object.DontDestroyOnLoad(go);
        _runner = go.AddComponent<Runner>();
        _runner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        float nextAsk = 0f;
        DateTime today = DateTime.Now.Date;
        while (true)
        {
            if (!IsConnectActive && Time.realtimeSinceStartup >= nextAsk)
            {
                nextAsk = Time.realtimeSinceStartup + RETRY_SECONDS;
                AskServerTime();
            }
            if (DateTime.Now.Date != today)
            {
                today = DateTime.Now.Date;
                EventManager.ExecuteEvent(LocalCrossDayEvent);
            }
            yield return null;
        }
    }

    private void AskServerTime()
    {
        if (GameServerHelper.Instance == null)
        {
            SetConnectActive(false);
            return;
        }
        GameServerHelper.Instance.GetRealTime(www =>
        {
            long seconds;
            if (string.IsNullOrEmpty(www.error) && long.TryParse(www.text, out seconds))
            {
                _serverTime = seconds;
                _serverTimePoint = Time.realtimeSinceStartup;
                SetConnectActive(true);
            }
            else
            {
                SetConnectActive(false);
            }
        });
    }

    private void SetConnectActive(bool active)
    {
        if (IsConnectActive == active)
            return;
        IsConnectActive = active;
        EventManager.ExecuteEvent(NetworkStatus.ConnectivityChange);
    }

    /// <summary>
    /// True when the two timestamps (seconds) fall on different local days, a day starting at
    /// dayStartHour. For example with hour 8, 07:59 and 08:00 are on different days.
    /// </summary>
    public static bool IsCrossDay(long time1, long time2, int dayStartHour)
    {
        return LocalDay(time1, dayStartHour) != LocalDay(time2, dayStartHour);
    }

    /// <summary>
    /// True when lastTime (seconds) is on another local day than the device clock now.
    /// </summary>
    public static bool IsCrossDayLocal(long lastTime, bool fixNow = true)
    {
        return IsCrossDay(lastTime, TimeUtil.GetUTCTimestamp(fixNow), 0);
    }

    /// <summary>
    /// True when lastTime (seconds) is on another local day than ServerTime.
    /// </summary>
    public static bool IsCrossDayServer(long lastTime)
    {
        return IsCrossDay(lastTime, Instance.ServerTime, 0);
    }

    private static DateTime LocalDay(long seconds, int dayStartHour)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.AddHours(-dayStartHour).Date;
    }

    private class Runner : MonoBehaviour
    {
    }
}
