/*
 * Measures frame rate on a persistent singleton. Each Update turns Time.deltaTime into an FPS
 * value and folds it into a rolling window of recent samples for average, minimum and maximum.
 * While a named event is being recorded, it also counts frames, elapsed time and frames under the
 * warn and error lines. Ending a record fires EVENT_RECORD_FINISH with the event name and resets
 * those counters.
 */
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

public class FPSHelper : MonoBehaviour
{
    public static FPSHelper _instance;

    private float _currFPS;
    private int _cacheIndex = 0;
    private float _cacheAverageFPS;
    private float _cacheMinFPS = float.MaxValue;
    private float _cacheMaxFPS;
    [SerializeField]
    private int _cacheFPSCount = 60;
    private List<float> _cacheFPS = new List<float>();

    [SerializeField]
    private float _warnFPSLine = 33.333332f;
    [SerializeField]
    private float _errorFPSLine = 1f;
    /// <summary>
    /// Empty means no record is running, which is exactly what IsEventRecord tests.
    /// </summary>
    private string _eventType = string.Empty;
    private float _eventTimeCount;
    private ulong _eventFrameCount;
    private ulong _eventWarnFPSCount = 0;
    private ulong _eventErrorFPSCount = 0;

    public static string EVENT_RECORD_FINISH = "FPSHelper_event_record_finish";

    public static FPSHelper Instance
    {
        get
        {
            return _instance;
        }
    }

    public float CurrFPS
    {
        get { return _currFPS; }
    }

    public float CacheAverageFPS
    {
        get { return _cacheAverageFPS; }
    }

    public float CacheMinFPS
    {
        get { return _cacheMinFPS; }
    }

    public float CacheMaxFPS
    {
        get { return _cacheMaxFPS; }
    }

    public float EventTimeCount
    {
        get { return _eventTimeCount; }
    }

    public ulong EventFrameCount
    {
        get { return _eventFrameCount; }
    }

    public ulong EventWarnFPSCount
    {
        get { return _eventWarnFPSCount; }
    }

    public ulong EventErrorFPSCount
    {
        get { return _eventErrorFPSCount; }
    }

    /// <summary>
    /// Average over the whole record, frames divided by seconds: 120 frames in 2 s gives 60.
    /// Returns 0 when no record is running.
    /// </summary>
    public float EventAverageFPS()
    {
        if (IsEventRecord())
        {
            return (float)_eventFrameCount / _eventTimeCount;
        }
        return 0;
    }

    public bool IsEventRecord()
    {
        return !string.IsNullOrEmpty(_eventType);
    }

    public void StartEventRecord(string eventType)
    {
        // Ending first means a record that is already running fires its finish event and resets
        // before the new name is set.
        EndEventRecord();
        _eventType = eventType;
    }

    public void EndEventRecord()
    {
        if (IsEventRecord())
        {
            // The event fires before the counters are cleared.
            QuabeRex.EventManager.ExecuteEvent<string>(EVENT_RECORD_FINISH, _eventType);
            _eventType = string.Empty;
            _eventTimeCount = 0;
            _eventFrameCount = 0;
            _eventWarnFPSCount = 0;
            _eventErrorFPSCount = 0;
        }
    }

    public void Awake()
    {
        // A second instance destroys its own GameObject, so only the first stays as _instance.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        // For example, a deltaTime of 0.02 gives 50 FPS.
        _currFPS = 1 / Time.deltaTime;
        UpdateCacheFPSInfo();
        UpdateEventFPSInfo();
    }

    private void UpdateCacheFPSInfo()
    {
        if (_cacheFPSCount < 1) return;
        
        // Circular buffer: the list grows until it holds _cacheFPSCount samples, then the slot at
        // _cacheIndex is overwritten. With a size of 60, the index runs 0..59 and wraps to 0.
        if (_cacheFPS.Count > _cacheIndex)
        {
            _cacheFPS[_cacheIndex] = _currFPS;
        }
        else
        {
            _cacheFPS.Add(_currFPS);
        }
        _cacheIndex = (_cacheIndex + 1) % _cacheFPSCount;

        // The statistics are recomputed over all stored samples each frame, so before the window
        // fills they cover fewer frames.
        _cacheAverageFPS = 0f;
        _cacheMinFPS = float.MaxValue;
        _cacheMaxFPS = 0f;
        foreach (var fps in _cacheFPS)
        {
            _cacheAverageFPS += fps;
            _cacheMinFPS = Mathf.Min(fps, _cacheMinFPS);
            _cacheMaxFPS = Mathf.Max(fps, _cacheMaxFPS);
        }
        _cacheAverageFPS = _cacheAverageFPS / _cacheFPS.Count;
    }

    private void UpdateEventFPSInfo()
    {
        if (IsEventRecord() == false) return;

        _eventFrameCount += 1;
        _eventTimeCount += Time.deltaTime;

        if (_currFPS < _warnFPSLine)
        {
            _eventWarnFPSCount += 1;
        }
        if (_currFPS < _errorFPSLine)
        {
            _eventErrorFPSCount += 1;
        }
    }
}
