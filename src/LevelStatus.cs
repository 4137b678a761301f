/*
 * Records progress on a single level for a user: the level number, whether it is passed, and the
 * play count and time. Serializing a passed level writes the next level number, and deserializing
 * a different number resets the status to it. This is how a pass advances the level across a save
 * and load.
 */
using System;
using QuabeRex;
using QuabeRex.Utils;

public class LevelStatus
{
    private UserModel _user;

    private int _level;
    private bool _isPass;
    private int _playCount;
    private long _playTimeInSeconds;

    public LevelStatus(UserModel user, int level)
    {
        this._user = user;
        this._level = level;
    }

	public void DeserializeFromJson(MTJSONObject curJson, UserDataDeserializeType type)
    {
        int level = curJson.GetInt("level", 1);

        if (level != this._level) this.Reset(level);

        this.PlayCount = curJson.GetInt("playCount", this.PlayCount);
        // Play time is read as a string and parsed with Convert.ToInt64. Missing keys keep the
        // current values, and after a reset the loaded counters still replace the zeros when
        // present.
        this.PlayTime = Convert.ToInt64(curJson.GetString("playTime", this.PlayTime.ToString()));
    }

	public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        MTJSONObject curJson = MTJSONObject.CreateDict();

        // For example, a passed level 12 saves 13, and loading that into a status at 12 resets it
        // to 13 with the pass flag cleared.
        curJson.Set("level", this._isPass ? (this._level + 1) : this._level);
        curJson.Set("playCount", this.PlayCount);

        // ServerFull output omits playTime.
        if (type == UserDataSerializeType.ServerFull)
        {
            return curJson;
        }
        curJson.Set("playTime", this.PlayTime);

        return curJson;
    }

    public int PlayCount
    {
        get
        {
            return this._playCount;
        }
        set
        {
            this._playCount = value;
        }
    }

    public long PlayTime
    {
        get
        {
            return this._playTimeInSeconds;
        }
        set
        {
            this._playTimeInSeconds = value;
        }
    }

    public int Level
    {
        get
        {
            return this._level;
        }
    }

    public bool IsPass
    {
        get
        {
            return this._isPass;
        }

        set
        {
            this._isPass = value;

            // Only the current user's pass marks data for sync and raises a notification.
            if (this._user.CurrUser)
            {
                GameManager.Instance.MarkUserDataSyncIsDirty();

                ModelBinder.OnPropChanged(ModelPropKey.UserLevel.ToString(), null);
            }
        }
    }

    public bool IsLastPass
    {
        get;
        set;
    }

    public void Reset(int level)
    {
        this._level = level;
        this._playCount = 0;
        this._playTimeInSeconds = 0;
        this._isPass = false;

        // Reset notifies but, unlike IsPass, does not mark data for sync.
        if (this._user.CurrUser)
        {
            ModelBinder.OnPropChanged(ModelPropKey.UserLevel.ToString(), null);
        }
    }
}
