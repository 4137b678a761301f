using System;
using UnityEngine;

/// <summary>
/// Server and local time, and day boundaries.
/// </summary>
public class TimeManager
{
    public const string LocalCrossDayEvent = "TimeManager_LocalCrossDayEvent";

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

    public long ServerTime
    {
        get { throw new NotImplementedException(); }
    }

    public void Init()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// True when the two timestamps (seconds) fall on different local days, a day starting at
    /// dayStartHour. For example with hour 8, 07:59 and 08:00 are on different days.
    /// </summary>
    public static bool IsCrossDay(long time1, long time2, int dayStartHour)
    {
        return LocalDay(time1, dayStartHour) != LocalDay(time2, dayStartHour);
    }

    public static bool IsCrossDayLocal(long lastTime, bool inSeconds = true)
    {
        throw new NotImplementedException();
    }

    public static bool IsCrossDayServer(long lastTime)
    {
        throw new NotImplementedException();
    }

    private static DateTime LocalDay(long seconds, int dayStartHour)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime.AddHours(-dayStartHour).Date;
    }
}
