using System;
using System.Collections.Generic;
using Facebook.Unity;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Client of the Facebook SDK: login, friends, requests and pictures. A login's end is announced
/// whether or not it succeeded, so the waiting UI closes.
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
    /// Takes the login state for the current user from the SDK's session.
    /// </summary>
    public void InitUserInfo()
    {
        IsLoggedIn = FB.IsLoggedIn;
        CurrFacebookId = IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty;
        fbIdList = null;
    }

    public void LogIn(SocialTrackSource source, bool fromSocialPanel = false)
    {
        Tracker.Instance.StartFbLogin(source, FBLoginTrackAction.BeginLogin);
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogIn);
    }

    private void OnLogIn(ILoginResult result)
    {
        if (!FB.IsLoggedIn)
            MTDebug.Log("FacebookHelper: not logged in" + (result.Cancelled ? " (cancelled)" : ": " + result.Error));
        InitUserInfo();
        ModelBinder.OnPropChanged(ModelPropKey.FacebookLoginLogout.ToString(), IsLoggedIn);
    }

    public void LogOut(FBLogoutSource source)
    {
        if (!IsLoggedIn)
            return;
        Tracker.Instance.FacebookLogout(CurrFacebookId, source);
        FB.LogOut();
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
    /// Sends an app request (the action's key as its data) to the friends; false when it was not
    /// sent.
    /// </summary>
    public void RequestFriends(List<string> friendIds, string key, Action<bool> onResult)
    {
        FB.AppRequest(key, friendIds, data: key, callback: result =>
        {
            if (onResult != null)
                onResult(!result.Cancelled && string.IsNullOrEmpty(result.Error));
        });
    }

    public void TrackPay(float price, string currency)
    {
        FB.LogPurchase(price, currency);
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
