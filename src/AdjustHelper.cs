/*
 * Connects the game to the Adjust analytics SDK as a single scene instance and reports fixed
 * install and engagement events. Awake first drops any duplicate object, then fills in the SDK
 * settings, and only then runs the base setup. The Login, FirstPassLevel, PlayVideoAd and
 * FirstLoginFacebookEvent methods each choose an event token and pass it to SendEvent.
 * GetIAPTrackInfo does not send anything: it builds a dictionary of purchase fields for a
 * server-to-server report, merging shared app and device identifiers from UpdateServerTrack and
 * GetIdInfo.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using com.adjust.sdk;

public class AdjustHelper : Adjust 
{
    /// <summary>
    /// Holds the first instance to run Awake; later instances compare against it and destroy
    /// themselves.
    /// </summary>
    static AdjustHelper _adjustHelper = null;
    /// <summary>
    /// Stores the UTC second of the last Login call that was processed, so repeated calls within
    /// the same second are ignored.
    /// </summary>
    private int _lastLoginCheckTime = 0;

    public override void Awake()
    {
        // A second copy, for example one created when a scene reloads, destroys its own GameObject
        // and returns before base.Awake runs, so the SDK is only set up once.
        if (_adjustHelper != null && _adjustHelper != this)
        {
            Destroy(gameObject);
            return;
        }
        _adjustHelper = this;

        // Every field is assigned before base.Awake() at the end, so the base setup reads these
        // values rather than the inspector defaults.
        startManually = false;
        appToken = "YOUR_APP_TOKEN";
        adjustAppSecretInfo = new AdjustAppSecretInfo(0L, 0L, 0L, 0L, 0L);
        // Cheat builds use verbose logs and the sandbox environment. GetIAPTrackInfo later reads
        // the same environment field to label the purchase data.
        if (QuabeRex.Singleton<GameManager>.Instance.IsCheat)
        {
            logLevel = AdjustLogLevel.Verbose;
            environment = AdjustEnvironment.Sandbox;
        }
        else
        {
            logLevel = AdjustLogLevel.Error;
            environment = AdjustEnvironment.Production;
        }

        base.Awake();
    }

    public void Login(int installUTCTime)
    {
        int nowUTCTime = (int)TimeUtil.GetUTCTimestamp();
        // Compares whole UTC seconds, so two calls in the same second send at most one event.
        if (_lastLoginCheckTime == nowUTCTime)
        {
            return;
        }
        _lastLoginCheckTime = nowUTCTime;
        // Both timestamps are reduced to the start of their day, so the difference counts calendar
        // days and ignores the time of day.
        DateTime installDateTime = TimeUtil.FromUTCTimestamp(installUTCTime).GetDayStart();
        DateTime nowDateTime = TimeUtil.FromUTCTimestamp(nowUTCTime).GetDayStart();
        string token = string.Empty;
        // The install day counts as day 1. For example, install on day start D and log in at D+6
        // days: Days is 6, so time is 7 and the day-7 event is chosen.
        int time = 1 + (nowDateTime.Subtract(installDateTime)).Days;
        if (time == 2)
        {
            // A PlayerPrefs flag is set as soon as the token is chosen, so each milestone event is
            // sent at most once per device, even if the day index matches again later.
            if (PlayerPrefs.GetInt("AdjustHelper_Login_2", 0) == 0)
            {
                token = "LOGIN_2_EVENT_TOKEN";
                PlayerPrefs.SetInt("AdjustHelper_Login_2", 1);
            }
        }
        else if (time == 7)
        {
            if (PlayerPrefs.GetInt("AdjustHelper_Login_7", 0) == 0)
            {
                token = "LOGIN_7_EVENT_TOKEN";
                PlayerPrefs.SetInt("AdjustHelper_Login_7", 1);
            }
        }
        else if (time == 14)
        {
            if (PlayerPrefs.GetInt("AdjustHelper_Login_14", 0) == 0)
            {
                token = "LOGIN_14_EVENT_TOKEN";
                PlayerPrefs.SetInt("AdjustHelper_Login_14", 1);
            }
        }

        // Any other day index, or a milestone that was already flagged, leaves the token empty and
        // nothing is sent.
        if (token.Length > 0)
        {
            SendEvent(token);
        }
    }

    public void FirstPassLevel(int level)
    {
        string token = string.Empty;
        // Only levels 15 and 20 have events. There is no stored flag here, so the caller decides
        // what counts as a first pass.
        if (level == 15)
        {
            token = "FIRST_PASS_LEVEL_15_EVENT_TOKEN";
        }
        else if (level == 20)
        {
            token = "FIRST_PASS_LEVEL_20_EVENT_TOKEN";
        }
        if (token.Length > 0)
        {
            SendEvent(token);
        }
    }

    public void PlayVideoAd()
    {
        string token = "PLAY_VIDEO_AD_EVENT_TOKEN";
        SendEvent(token);
    }

    public void FirstLoginFacebookEvent()
    {
        string token = "FIRST_LOGIN_FACEBOOK_EVENT_TOKEN";
        SendEvent(token);
    }

    /// <summary>
    /// Returns the purchase fields for the caller to send and does not call the SDK. The num
    /// argument is in hundredths of the currency unit, so 499 becomes a revenue of 4.99.
    /// </summary>
    public Dictionary<string, object> GetIAPTrackInfo(int num, string currency)
    {
        string token = "IAP_EVENT_TOKEN";
        Dictionary<string, object> jObject = new Dictionary<string, object>();
        UpdateServerTrack(ref jObject);
        jObject.Add("event_token", token);
        jObject.Add("revenue", num / 100f);
        jObject.Add("currency", currency);
        if (environment == AdjustEnvironment.Production)
        {
            jObject.Add("environment", "production");
        }
        else
        {
            jObject.Add("environment", "sandbox");
        }
        return jObject;
    }

    /// <summary>
    /// Adds the fields shared by every server report. The device key name comes from GetIdInfo, so
    /// the dictionary holds exactly one device-id entry, named after its type.
    /// </summary>
    void UpdateServerTrack(ref Dictionary<string, object> jObject)
    {
        jObject.Add("app_token", appToken);
        jObject.Add("s2s", 1);
        // Uses the local time in round-trip "O" format, which includes the UTC offset.
        jObject.Add("created_at", DateTime.Now.ToString("O"));
        jObject.Add("adid", Adjust.getAdid());
        string key;
        string id;
        GetIdInfo(out key, out id);
        jObject.Add(key, id);
    }

    void GetIdInfo(out string key, out string id)
    {
        var deviceId = Tracker.Instance.TrackId;
        id = deviceId.id;
        // Maps the tracker's device-id type to the key name the report expects. Any type not
        // listed falls back to the enum's own name.
        switch (deviceId.type)
        {
            case DeviceIDType.IDFA:
                key = "idfa";
                break;
            case DeviceIDType.IDFV:
                key = "idfv";
                break;
            case DeviceIDType.AAID:
                key = "gps_adid";
                break;
            default:
                key = deviceId.type.ToString();
                break;
        }
    }

    private void SendEvent(string token)
    {
        AdjustEvent adjustEvent = new AdjustEvent(token);
        Adjust.trackEvent(adjustEvent);
    }
}
