/*
 * Tracks which skin indices of one skin group are unlocked, capped at three. Loading from JSON
 * keeps at most the first three entries. CheckUnlockSkins then passes the set by ref to the group
 * config's RandomIndexGroups whenever the set holds fewer than three.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class SkinGroupStatus
{
    private UserModel _user;
    private string _id;

    private HashSet<int> _unlockSkins = new HashSet<int>();

    public SkinGroupStatus(UserModel user, string id)
    {
        _user = user;
        _id = id;
        CheckUnlockSkins();
    }

    public void DeserializeFromJson(MTJSONObject curJson)
    {
        _unlockSkins.Clear();
        if (curJson["unlockedSkins"] != null)
        {
            int count = curJson["unlockedSkins"].count;
            // Only the first three list entries are read, and duplicates collapse in the set; for
            // example, [2,2,5] leaves {2,5}, and CheckUnlockSkins then runs on it.
            count = Math.Min(count, 3);
            for (int i = 0; i < count; i++)
            {
                _unlockSkins.Add(curJson["unlockedSkins"][i].i);
            }
        }
        CheckUnlockSkins();
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        MTJSONObject unlockSkinJson = MTJSONObject.CreateList();
        var unlockskinsEnumerator = _unlockSkins.GetEnumerator();
        while (unlockskinsEnumerator.MoveNext())
        {
            unlockSkinJson.Add(unlockskinsEnumerator.Current);
        }
        json.Set("unlockedSkins", unlockSkinJson);
        return json;
    }

    public string Id
    {
        get { return _id; }
    }

    public HashSet<int> UnlockSkins
    {
        get { return _unlockSkins; }
    }

    public void CheckUnlockSkins()
    {
        // A count of exactly three counts as complete; when SkinConfig has no group for this id,
        // the set is left as it is.
        if (_unlockSkins.Count == 3) { return; }

        var group = SkinConfig.Current.GetGroupItems(this.Id);
        if (group == null) { return; }
        group.RandomIndexGroups(ref _unlockSkins);
    }

    public override string ToString()
    {
        string unlockSkins = string.Empty;
        foreach (var index in _unlockSkins)
        {
            unlockSkins += index + ";";
        }
        return string.Format("[SkinGroupStatus: Id={0}, UnlockSkins={1}]", _id, unlockSkins);
    }
}
