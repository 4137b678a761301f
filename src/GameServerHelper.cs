using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// Client of the game's own server: user data sync, friends, gifts, visits, activities and time.
/// </summary>
public class GameServerHelper : MonoBehaviour
{
    public const string VisitFinishedEvent = "GameServerHelper_VisitFinishedEvent";

    public static GameServerHelper Instance { get; private set; }

    public string signKey { get; set; }
    public int version { get; set; }
    public string urlCommon { get; set; }
    public string urlTestCommon { get; set; }
    public string urlGeneral { get; set; }

    public bool IsSyncing { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public string GetUrl()
    {
        return urlCommon;
    }

    public bool SyncCurrUserData()
    {
        throw new NotImplementedException();
    }

    public void GetIfSrUser(string devId)
    {
        throw new NotImplementedException();
    }

    public void GetFrequentlyUpdateData()
    {
        throw new NotImplementedException();
    }

    public void GetWishingTreeTapsCount()
    {
        throw new NotImplementedException();
    }

    public void GetFriendList(bool force)
    {
        throw new NotImplementedException();
    }

    public void CurrUserVisit(string visitId)
    {
        throw new NotImplementedException();
    }

    public void CurrUserSendGift(UserModel user, List<FriendModel> friends, Action<bool> onResult)
    {
        throw new NotImplementedException();
    }

    public void CurrUserSendGift(UserModel user, List<string> friendIds, Action onSent)
    {
        throw new NotImplementedException();
    }

    public void CurrUserAskGift(UserModel user, List<string> friendIds, Action<bool> onResult)
    {
        throw new NotImplementedException();
    }

    public void CurrUserAcceptGift(MessageInfo info)
    {
        throw new NotImplementedException();
    }

    public void Rating(int level, int stars, string content, string lastCompleteTask)
    {
        throw new NotImplementedException();
    }

    public void GetEventCRobotsInfo(int count)
    {
        throw new NotImplementedException();
    }

    public void GetVaildActivityIDs(MTJSONObject clientActivityIds)
    {
        throw new NotImplementedException();
    }

    public void GetActivityInfo(MTJSONObject activityIds)
    {
        throw new NotImplementedException();
    }

    public void GetRealTime(Action<WWW> onResult)
    {
        throw new NotImplementedException();
    }

    public void GetUserTime(Action<WWW> onResult)
    {
        throw new NotImplementedException();
    }

    public void SetUserTimeOffset(long offset, Action<WWW> onResult)
    {
        throw new NotImplementedException();
    }

    public void ResetUserTime(Action<WWW> onResult)
    {
        throw new NotImplementedException();
    }
}
