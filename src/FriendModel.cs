/*
 * Holds one friend's profile as seen by a user: identity and display names, avatar, highest level,
 * Facebook and gift flags, a map room, and per-level scores. DeserializeFromJson and
 * SerializeToJson round-trip these fields under fixed keys, with level scores nested in a
 * dictionary keyed by the level number as a string. The Id and MaxLevel setters announce changes
 * through ModelBinder only when the owning user is the current one. WaitingServer fires
 * waitingServerOverEvent when a pending server request ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Actions;

public class FriendModel
{
    public const int FRIEND_TREE_LIMITED_TIME = 72000; // 20小时累送

    private string _fbId = string.Empty;
    private string _id = string.Empty;
    private string _name = string.Empty;
    private int _maxLevel;
    private Dictionary<int, int> _levels = new Dictionary<int, int>();
    private string _fbName = string.Empty;
    private int _avatarId;
    private bool _isFbFriend;
    private bool _giftSended;
    private bool _giftAsked;
    private string _maxRoom = string.Empty;

    private UserModel _user;

    public FriendModel(UserModel user)
    {
        this._user = user;
    }

    /// <summary>
    /// _user is set first because the Id setter reads _user.CurrUser.
    /// </summary>
    public FriendModel(UserModel user, string id)
    {
        this._user = user;
        this.Id = id;
    }

    /// <summary>
    /// Raised by the WaitingServer setter on each change from true to false.
    /// </summary>
    public Action waitingServerOverEvent;

    private bool _waitingServer;

    public bool WaitingServer
    {
        get
        {
            return this._waitingServer;
        }
        set
        {
            // Repeated assignments of the same value are ignored, so the event fires once per
            // change from true to false.
            if (this._waitingServer == value)
            {
                return;
            }

            this._waitingServer = value;

            if (this._waitingServer == false && this.waitingServerOverEvent != null)
            {
                this.waitingServerOverEvent();
            }
        }
    }

    public int AvatarId
    {
        get
        {
            return this._avatarId;
        }
        set
        {
            this._avatarId = value;
        }
    }

    public string Id
    {
        get
        {
            return this._id;
        }
        set
        {
            this._id = value;

            if (this._user.CurrUser)
            {
                ModelBinder.OnPropChanged(ModelPropKey.UserFriends.ToString(), this.Id);
            }
        }
    }

    public string AutomaticName
    {
        get
        {
            // A non-empty Facebook name is shown as is; otherwise the stored name is shown after
            // SwearWordsConfig filtering.
            return string.IsNullOrEmpty(this._fbName) ? SwearWordsConfig.Current.SwearWordsFilter(this._name) : this._fbName;
        }
    }

    public string FbName
    {
        get
        {
            return this._fbName;
        }
        set
        {
            this._fbName = value;
        }
    }

    public string Name
    {
        get
        {
            return this._name;
        }
        set
        {
            this._name = value;

            // Null or empty names become the localized default, so a name assigned through this
            // setter, including one read from JSON, is never blank. The initial empty field stays
            // empty until the setter runs.
            if (string.IsNullOrEmpty(this._name)) this._name = LangConfig.Current.GetLangByKey("objName.default.P0");
        }
    }

    public int MaxLevel
    {
        get
        {
            return this._maxLevel;
        }

        set
        {
            this._maxLevel = value;

            if (this._user.CurrUser)
            {
                ModelBinder.OnPropChanged(ModelPropKey.FriendMaxLevel.ToString(), this.Id);
            }
        }
    }

    public string FbId
    {
        get
        {
            return this._fbId;
        }
        set
        {
            this._fbId = value;
        }
    }

    public bool IsFbFriend
    {
        get
        {
            return this._isFbFriend;
        }

        set
        {
            this._isFbFriend = value;
        }
    }

    public bool GiftSended
    {
        get
        {
            return this._giftSended;
        }

        set
        {
            this._giftSended = value;
        }
    }

    public bool GiftAsked
    {
        get
        {
            return this._giftAsked;
        }

        set
        {
            this._giftAsked = value;
        }
    }

    public string MaxRoom
    {
        get
        {
            return this._maxRoom;
        }
        set
        {
            this._maxRoom = value;
        }
    }

    /// <summary>
    /// MM means any friend not from Facebook; a friend can be visited once it has a map (MaxRoom). Unknown types
    /// return false.
    /// </summary>
    public bool isFriendType(FriendType friendType)
    {
        switch (friendType)
        {
            case FriendType.All:
                return true;
            case FriendType.Facebook:
                return this.IsFbFriend;
            case FriendType.MM:
                return !this.IsFbFriend;
            case FriendType.CanVisited:
            case FriendType.CanVisitAndVisited:
                return !string.IsNullOrEmpty(this.MaxRoom);
            default:
                return false;
        }
    }

    public int GetLevelScore(int level)
    {
        // Levels with no recorded score read as 0.
        if (this._levels.ContainsKey(level))
        {
            return this._levels[level];
        }

        return 0;
    }

    public void UpdateLevelScore(int level, int score)
    {
        // Overwrites any existing score, whether the new one is higher or lower.
        if (this._levels.ContainsKey(level))
        {
            this._levels[level] = score;
        }
        else
        {
            this._levels.Add(level, score);
        }
    }
    #region Save & Load
    public void DeserializeFromJson(MTJSONObject curJson)
    {
        // Every key falls back to the current value, so missing keys leave the friend unchanged.
        // Id, Name and MaxLevel go through their setters, which may notify or substitute the
        // default name.
        this.Id = curJson.GetString("id", this.Id);
        this.Name = curJson.GetString("name", this.Name);
        this.FbName = curJson.GetString("fbName", this.FbName);
        this.MaxLevel = curJson.GetInt("maxLevel", this.MaxLevel);
        this.FbId = curJson.GetString("fbId", this.FbId);
        this.IsFbFriend = curJson.GetBool("isFbFriend", this.IsFbFriend);
        this.GiftSended = curJson.GetBool("giftSended", this.GiftSended);
        this.GiftAsked = curJson.GetBool("giftAsked", this.GiftAsked);

        this._avatarId = curJson.GetInt("avatarId", this._avatarId);
        this._maxRoom = curJson.GetString("maxRoom", this._maxRoom);

        // An avatar id of 0 is replaced by a random id from MTRandom.GetRandomInt(1, 10), so an
        // absent or zero avatar still gets one.
        if (this._avatarId == 0)
        {
            this._avatarId = MTRandom.GetRandomInt(1, 10);
        }

        MTJSONObject levels = curJson.Get("levels");

        // Level scores are replaced only when a levels entry exists, and an empty entry clears
        // them.
        if (levels != null)
        {
            this._levels.Clear();

            if (levels.count > 0)
            {
                foreach (KeyValuePair<string, MTJSONObject> curKeyPair in levels.dict)
                {
                    string curLevelStr = curKeyPair.Key;
                    int curLevelScore = curKeyPair.Value.i;

                    // Keys are level numbers stored as strings, and Convert.ToInt32 throws
                    // FormatException for a non-numeric key. Keys such as "7" and "07" map to the
                    // same level, and whichever is enumerated last wins.
                    int curLevel = Convert.ToInt32(curLevelStr);

                    if (!this._levels.ContainsKey(curLevel))
                    {
                        this._levels.Add(curLevel, curLevelScore);
                    }
                    else
                    {
                        this._levels[curLevel] = curLevelScore;
                    }
                }
            }
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject curJson = MTJSONObject.CreateDict();

        // Fields are written raw, without the setters' defaults or notifications.
        curJson.Set("id", this._id);
        curJson.Set("name", this._name);
        curJson.Set("fbName", this._fbName);
        curJson.Set("maxLevel", this._maxLevel);
        curJson.Set("fbId", this._fbId);
        curJson.Set("isFbFriend", this._isFbFriend);
        curJson.Set("giftSended", this._giftSended);
        curJson.Set("giftAsked", this._giftAsked);
        curJson.Set("avatarId", this._avatarId);
        curJson.Set("maxRoom", this._maxRoom);
        
        // Level numbers become string keys because JSON object keys are strings;
        // DeserializeFromJson converts them back.
        Dictionary<int, int>.Enumerator enumor = this._levels.GetEnumerator();
        MTJSONObject levels = MTJSONObject.CreateDict();

        while (enumor.MoveNext())
        {
            KeyValuePair<int, int> curPair = enumor.Current;

            levels.Set(curPair.Key.ToString(), curPair.Value);
        }

        curJson.Set("levels", levels);

        return curJson;
    }
    #endregion
}
