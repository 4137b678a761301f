using System;
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Client of the Facebook SDK: login, friends, requests and pictures. No Facebook SDK is in this
/// build, so a login attempt ends not logged in: the login state change is still announced, so
/// the waiting UI closes.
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

    private readonly Dictionary<string, Sprite> _pictures = new Dictionary<string, Sprite>();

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

    /// <summary>
    /// Takes the login state for the current user: with no SDK session, nobody is logged in.
    /// </summary>
    public void InitUserInfo()
    {
        IsLoggedIn = false;
        CurrFacebookId = string.Empty;
        fbIdList = null;
    }

    public void LogIn(SocialTrackSource source, bool fromSocialPanel = false)
    {
        Tracker.Instance.StartFbLogin(source, FBLoginTrackAction.BeginLogin);
        MTDebug.Log("FacebookHelper: login is not available");
        IsLoggedIn = false;
        ModelBinder.OnPropChanged(ModelPropKey.FacebookLoginLogout.ToString(), IsLoggedIn);
    }

    public void LogOut(FBLogoutSource source)
    {
        if (!IsLoggedIn)
            return;
        Tracker.Instance.FacebookLogout(CurrFacebookId, source);
        IsLoggedIn = false;
        CurrFacebookId = string.Empty;
        fbIdList = null;
        _pictures.Clear();
        ModelBinder.OnPropChanged(ModelPropKey.FacebookLoginLogout.ToString(), IsLoggedIn);
    }

    public void InviteByRequest(SocialTrackSource source)
    {
        if (!IsLoggedIn)
            LogIn(source);
    }

    /// <summary>
    /// Sends an app request to the friends; false when it could not be sent.
    /// </summary>
    public void RequestFriends(List<string> friendIds, string key, Action<bool> onResult)
    {
        if (onResult != null)
            onResult(false);
    }

    public void TrackPay(float price, string currency)
    {
        MTDebug.Log("FacebookHelper: pay " + price + " " + currency);
    }

    public void CheckDownloadPicture()
    {
    }

    /// <summary>
    /// A picture already downloaded for the id, or null.
    /// </summary>
    public Sprite GetPictureById(string fbId, Tracker.GetFacebookPicLocation location)
    {
        Sprite sprite;
        if (string.IsNullOrEmpty(fbId) || !_pictures.TryGetValue(fbId, out sprite))
            return null;
        return sprite;
    }

    public Sprite GetUserFacebookHeadImg()
    {
        if (!IsLoggedIn)
            return null;
        return GetPictureById(CurrFacebookId, Tracker.GetFacebookPicLocation.PlayerFbId);
    }

    public Sprite GetUserHeadPortrait()
    {
        return GetUserFacebookHeadImg();
    }
}
