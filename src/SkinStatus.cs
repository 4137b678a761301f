/*
 * Per-skin-id record of a user's current skin index plus owned, unlocked and newly unlocked skin
 * indices, saved to and loaded from MTJSONObject. Loading keeps owned and current skins inside the
 * unlocked set. A ServerOverride load drops the new-unlock marks, and a ServerFull save leaves
 * them out. Unlocking, owning and selecting go through UnlockSkin, GotSkin and the CurrSkin
 * setter, which report tracking or mark user data for sync only for the current user. When no skin
 * is chosen, CurrSkin falls back to the lowest index unlocked in the matching SkinGroupStatus.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class SkinStatus
{
    private UserModel _user;
    private string _id;

    private int _currSkin = -1;
    private HashSet<int> _ownSkins = new HashSet<int>();
    private HashSet<int> _unlockSkins = new HashSet<int>();
    private HashSet<int> _newUnlockSkins = new HashSet<int>();

    public SkinStatus(UserModel user, string id)
    {
        _user = user;
        _id = id;
    }

    public void DeserializeFromJson(MTJSONObject curJson, UserDataDeserializeType type)
    {
        // The unlocked set is rebuilt first so that the owned and current skins read below can be
        // added to it.
        _unlockSkins.Clear();
        if (curJson["unlockedSkins"] != null)
        {
            for (int i = 0; i < curJson["unlockedSkins"].count; i++)
            {
                _unlockSkins.Add(curJson["unlockedSkins"][i].i);
            }
        }

        _ownSkins.Clear();
        if (curJson["ownSkins"] != null)
        {
            for (int i = 0; i < curJson["ownSkins"].count; i++)
            {
                int skinIndex = curJson["ownSkins"][i].i;
                _ownSkins.Add(skinIndex);
                if (!_unlockSkins.Contains(skinIndex))
                {
                    _unlockSkins.Add(skinIndex);
                }
            }
        }

        // -1 means no current skin is stored; any other value is forced into the unlocked set.
        _currSkin = curJson.GetInt("currSkin", -1);
        if (_currSkin != -1 && !_unlockSkins.Contains(_currSkin))
        {
            _unlockSkins.Add(_currSkin);
        }

        // New-unlock marks are cleared before the ServerOverride return, so a server override
        // wipes them instead of keeping the local ones.
        _newUnlockSkins.Clear();
        if (type == UserDataDeserializeType.ServerOverride) { return;}

        if (curJson["newUnlockSkins"] != null)
        {
            for (int i = 0; i < curJson["newUnlockSkins"].count; i++)
            {
                _newUnlockSkins.Add(curJson["newUnlockSkins"][i].i);
            }
        }
    }

    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        MTJSONObject ownSkinJson = MTJSONObject.CreateList();
        var ownskinsEnumerator = _ownSkins.GetEnumerator();
        while (ownskinsEnumerator.MoveNext())
        {
            ownSkinJson.Add(ownskinsEnumerator.Current);
        }
        json.Set("ownSkins", ownSkinJson);

        MTJSONObject unlockSkinJson = MTJSONObject.CreateList();
        var unlockskinsEnumerator = _unlockSkins.GetEnumerator();
        while (unlockskinsEnumerator.MoveNext())
        {
            unlockSkinJson.Add(unlockskinsEnumerator.Current);
        }
        json.Set("unlockedSkins", unlockSkinJson);

        json.Set("currSkin", _currSkin);
        // ServerFull output stops here and carries no newUnlockSkins list.
        if (type == UserDataSerializeType.ServerFull) {
            return json; 
        }

        MTJSONObject newUnlockSkinJson = MTJSONObject.CreateList();
        foreach (var newUnlockSkin in _newUnlockSkins)
        {
            newUnlockSkinJson.Add(newUnlockSkin);
        }
        json.Set("newUnlockSkins", newUnlockSkinJson);
        return json;
    }

    public string Id
    {
        get { return _id; }
    }

    public int CurrSkin
    {
        get
        {
            // With no stored skin, the result is the smallest index unlocked in this skin's group;
            // for example, unlocks {4,1,7} give 1. It is not written back, an empty group set
            // yields int.MaxValue, and a missing group yields -1.
            if (_currSkin == -1)
            {
                SkinGroupStatus groupStatus = _user.GetSkinGroupStatus(SkinConfig.Current.GetGroupIdBySkinId(this.Id));
                if (groupStatus != null)
                {
                    int minSkinIndex = int.MaxValue;
                    foreach(int skinIndex in groupStatus.UnlockSkins)
                    {
                        if (minSkinIndex > skinIndex)
                        {
                            minSkinIndex = skinIndex;
                        }
                    }
                    return minSkinIndex;
                }
            }
            return _currSkin;
        }
        set
        {
            // Negative values are ignored, so the setter cannot return the choice to -1; only
            // Reset does that.
            if (value < 0) { return; }

            _currSkin = value;
            // Selecting a skin also drops its new-unlock mark.
            RemoveNewUnlockSkin(_currSkin);

            if (_user.CurrUser)
            {
                GameManager.Instance.MarkUserDataSyncIsDirty();
            }
        }
    }

    public bool UnlockSkin(int index, TrackGotSource source, bool newSkin)
    {
        // HashSet.Add returns false for an index that is already unlocked, so unlocking it again
        // neither marks it new nor tracks it.
        bool unlockNewSkin = _unlockSkins.Add(index);

        if (unlockNewSkin)
        {
            if (newSkin)
            {
                _newUnlockSkins.Add(index);
            }

            if (_user.CurrUser)
            {
                Tracker.Instance.TrackUnlockSkin(source.ToString(), this.Id, index);
            }
            return true;
        }
        return false;
    }

    public bool IsNewUnlockSkin(int index)
    {
        return _newUnlockSkins.Contains(index);
    }

    public bool RemoveNewUnlockSkin(int index)
    {
        return _newUnlockSkins.Remove(index);
    }

    public HashSet<int> UnlockSkins
    {
        get { return _unlockSkins; }
    }

    public HashSet<int> OwnSkins
    {
        get { return _ownSkins; }
    }

    public bool HasNewSkins
    {
        get { return _newUnlockSkins.Count > 0; }
    }

    /// <summary>
    /// Unlocks first, then selects the skin automatically when SkinConfig says this id cannot be
    /// edited. Returns true only if the index was not already owned.
    /// </summary>
    public bool GotSkin(int index, TrackGotSource trackSource, bool newSkin)
    {
        UnlockSkin(index, trackSource, newSkin);
        if (!(SkinConfig.Current.CanEdit(Id)))
        {
            this.CurrSkin = index;
        }

        return _ownSkins.Add(index);
    }

    public bool IsOwnSkin(int index)
    {
        return _ownSkins.Contains(index);
    }

    /// <summary>
    /// True when none of the group's unlocked indices is owned here, or when no group status
    /// exists.
    /// </summary>
    public bool IsInitFree()
    {
        SkinGroupStatus groupStatus = _user.GetSkinGroupStatus(SkinConfig.Current.GetGroupIdBySkinId(Id));
        if (groupStatus == null) { return true; }
        foreach (var skinIndex in groupStatus.UnlockSkins)
        {
            if (this.IsOwnSkin(skinIndex))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Restores the state a fresh instance has; CurrSkin then falls back to the group minimum
    /// again.
    /// </summary>
    public void Reset()
    {
        _currSkin = -1;
        _ownSkins.Clear();
        _unlockSkins.Clear();
        _newUnlockSkins.Clear();
    }

    public override string ToString()
    {
        string ownSkins = string.Empty;
        foreach (var index in _ownSkins)
        {
            ownSkins += index + ";";
        }
        string unlockSkins = string.Empty;
        foreach (var index in _unlockSkins)
        {
            unlockSkins += index + ";";
        }
        return string.Format("[SkinStatus: Id={0}, CurrSkin={1}, OwnSkin = {2}, UnlockSkins = {3}]", 
                             _id,
						     _currSkin,
                             ownSkins,
                             unlockSkins);
    }
}
