using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Client of the Facebook SDK: login, friends, requests and pictures.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    public enum CheckFaceBookType
    {
        Unknow,
        Yes,
        No,
    }

    public static FacebookHelper Instance { get; private set; }

    public bool active { get; set; }
    public string appId { get; set; }
    public string nameSpaceName { get; set; }
    public string appUrlLink { get; set; }
    public int localCachePicMaxCount { get; set; }
    public int picTempMaxCount { get; set; }
    public int picMaxDownloadCount { get; set; }

    public bool IsLoggedIn { get; private set; }
    public string CurrFacebookId { get; private set; }
    public List<string> fbIdList { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Unknow until the friend ids have been fetched.
    /// </summary>
    public CheckFaceBookType IsFaceBookFriend(string fbId)
    {
        if (fbIdList == null)
            return CheckFaceBookType.Unknow;
        return fbIdList.Contains(fbId) ? CheckFaceBookType.Yes : CheckFaceBookType.No;
    }

    public void InitUserInfo()
    {
        throw new NotImplementedException();
    }

    public void LogIn(SocialTrackSource source, bool fromSocialPanel = false)
    {
        throw new NotImplementedException();
    }

    public void LogOut(FBLogoutSource source)
    {
        throw new NotImplementedException();
    }

    public void InviteByRequest(SocialTrackSource source)
    {
        throw new NotImplementedException();
    }

    public void RequestFriends(List<string> friendIds, string key, Action<bool> onResult)
    {
        throw new NotImplementedException();
    }

    public void TrackPay(float price, string currency)
    {
        throw new NotImplementedException();
    }

    public void CheckDownloadPicture()
    {
        throw new NotImplementedException();
    }

    public Sprite GetPictureById(string fbId, Tracker.GetFacebookPicLocation location)
    {
        throw new NotImplementedException();
    }

    public Sprite GetUserFacebookHeadImg()
    {
        throw new NotImplementedException();
    }

    public Sprite GetUserHeadPortrait()
    {
        throw new NotImplementedException();
    }
}
