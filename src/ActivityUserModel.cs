/*
 * Per-user progress for one activity, kept in fields by subclasses of each activity and read from
 * and written to an MTJSONObject.
 */
using QuabeRex;
using QuabeRex.Utils;

public abstract class ActivityUserModel
{
    /// <summary>
    /// UTC timestamp in seconds when the activity started for this user; 0 means not started.
    /// </summary>
    public long startTime;
    /// <summary>
    /// Remaining seconds, stored as a double.
    /// </summary>
    public double timeLeft;

    // 上次刷新时间,给做心跳用的
    public long lastRefreshTime;

    public bool isClosed;
    public bool isCompleted;
    public bool isOpenCutsceneTriggered;
    public bool isOpenCutsceneFinished;
    public bool isCloseCutsceneFinished;

    /// <summary>
    /// The JSON object last read or written; SerializeToJson writes fields back into it, so any
    /// other keys already stored there are carried along.
    /// </summary>
    private MTJSONObject _data;

    #region Common
    public virtual void Reset()
    {
        _data = MTJSONObject.CreateDict();
        startTime = 0;
        timeLeft = 0;
        lastRefreshTime = 0;
        isClosed = false;
        isCompleted = false;
        isOpenCutsceneTriggered = false;
        isOpenCutsceneFinished = false;
        isCloseCutsceneFinished = false;
    }

    public virtual MTJSONObject SerializeToJson()
    {
        if(_data == null)
        {
            _data = MTJSONObject.CreateDict();
        }

        // The same object is returned, not a copy, and ActivityUserDataModel puts it straight into
        // its Data dictionary.
        var json = _data;
        json.Add("startTime", this.startTime);
        json.Add("timeLeft", this.timeLeft);
        json.Add("lastRefreshTime", this.lastRefreshTime);
        json.Add("isClosed", this.isClosed);
        json.Add("isCompleted", this.isCompleted);
        json.Add("isOpenCutsceneTriggered", this.isOpenCutsceneTriggered);
        json.Add("isOpenCutsceneFinished", this.isOpenCutsceneFinished);
        json.Add("isCloseCutsceneFinished", this.isCloseCutsceneFinished);
        
        return json;
    }
    
    /// <summary>
    /// Null data resets every field to its default, which is how an activity with no saved progress
    /// starts fresh.
    /// </summary>
    public virtual void DeserializeFromJson(MTJSONObject data)
    {
        if(data != null)
        {
            _data = data;
            startTime = data.GetLong("startTime", 0);
            timeLeft = data.GetDouble("timeLeft", 0);
            lastRefreshTime = data.GetLong("lastRefreshTime", 0);
            isClosed = data.GetBool("isClosed", false);
            isCompleted = data.GetBool("isCompleted", false);
            isOpenCutsceneTriggered = data.GetBool("isOpenCutsceneTriggered", false);
            isOpenCutsceneFinished = data.GetBool("isOpenCutsceneFinished", false);
            isCloseCutsceneFinished = data.GetBool("isCloseCutsceneFinished", false);
        } else
        {
            Reset();
        }
    }
    #endregion 
}
