/*
 * Keeps one persistent instance that advances static clocks each frame. A UTC timestamp and a
 * local-clock seconds count move by unscaled delta and resync from the system clock after a pause.
 * A foreground time sums scaled delta, and a server-time delay counts down and resets to 30
 * seconds.
 */
using UnityEngine;
using System;
using QuabeRex.Utils;

public class Timmer : MonoBehaviour
{
    public static float gameForegroundTime = 0.0f;
	public static double localTimeStamp = TimeUtil.GetUTCTimestamp();

	/// <summary>
	/// Seconds since the epoch measured on the local clock, so it differs from the UTC stamp by the
	/// time-zone offset.
	/// </summary>
	public static double localTimeStampLocal = (System.DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;

	const float GET_SERVER_TIME_INTERNAL = 30.0f;
    private float _getServerTimeDelay = 0.0f;
    public static Timmer instance = null;


    private float realtimeSeconds = -1f;
    private float realTimeBeginPoint = -1f;

    void Awake()
    {
        // A later copy destroys its whole GameObject, so only the first instance survives scene
        // loads and drives the statics.
        if (instance != null)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            gameForegroundTime = 0f;
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
            localTimeStamp = TimeUtil.GetUTCTimestamp();
            localTimeStampLocal = (System.DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;
        }
    }
	private bool _firstFrameAfterPause = false;
    void Update()
    {
		if (_firstFrameAfterPause) {
			_firstFrameAfterPause = false;
			localTimeStamp = TimeUtil.GetUTCTimestamp();
			localTimeStampLocal = (System.DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;
		}
		else
		{
	        localTimeStamp += Time.unscaledDeltaTime;
			localTimeStampLocal += Time.unscaledDeltaTime;
		}
		gameForegroundTime += Time.deltaTime;

        _getServerTimeDelay -= Time.deltaTime;

        // Server seconds advance only after a successful fetch has set them above zero, and not
        // while scaled time is stopped.
        if (realtimeSeconds > 0 && Time.deltaTime > 0)
        {
            realtimeSeconds += Time.deltaTime;//计算就是当前时间
        }

        if (_getServerTimeDelay <= 0.0f)
        {
            _getServerTimeDelay = GET_SERVER_TIME_INTERNAL;

        }
    }

	void OnApplicationPause(bool pauseStatus)
	{
		_firstFrameAfterPause = true;
		_getServerTimeDelay = 0.0f;

		if (!pauseStatus) {
			localTimeStamp = TimeUtil.GetUTCTimestamp();
			localTimeStampLocal = (System.DateTime.Now - new System.DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds;
		}
	}

    private void GetServerTime()
    {
        GameServerHelper.Instance.GetRealTime(www =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                int seconds;
                if (int.TryParse(www.text, out seconds))
                {
                    // On success the delay becomes float.MaxValue, so the countdown will not reach
                    // zero again. On any failure both values return to -1 and the delay to 30
                    // seconds.
                    realtimeSeconds = seconds;
                    _getServerTimeDelay = float.MaxValue;
                    realTimeBeginPoint = Time.realtimeSinceStartup;
                }
                else
                {
                    _getServerTimeDelay = GET_SERVER_TIME_INTERNAL;
                    realTimeBeginPoint = -1;
                    realtimeSeconds = -1;
                }
            }
            else
            {
                _getServerTimeDelay = GET_SERVER_TIME_INTERNAL;
                realTimeBeginPoint = -1;
                realtimeSeconds = -1;
            }
        });
    }
}
