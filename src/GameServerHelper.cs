/*
 * Each public call builds a dictionary of fields, and Request serializes it into a
 * GameServerRequestItem. The Send coroutine posts it as JSON with sign and version headers, checks
 * the reply's sign, parses it and reads ret. The callback, when given, runs once for every
 * request, with ret -1 and no reply for a network error, a bad sign or unparsable text. Saving is
 * guarded by IsSyncing, and a notice it asks for is stored in _showNotice and retried each frame
 * until the game shows it. The time calls are plain GETs to urlGeneral with no sign.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// Client of the game's own server: user data sync, friends, gifts, visits, activities and time.
/// Each request posts a GameServerRequestItem's message to GetUrl(), signed with signKey; a reply
/// counts only with a matching sign header and "ret" 0. A failed request (no network) answers
/// the caller's failure path.
/// </summary>
public class GameServerHelper : MonoBehaviour
{
    /// <summary>
    /// Name of the event that carries the visited user's data, or null.
    /// </summary>
    public const string VisitFinishedEvent = "GameServerHelper_VisitFinishedEvent";
    // A save's answers besides 0: the server holds another copy of the user ("data", with its "syncNum"), or it takes
    // no data from this app's version.
    public const int RetSyncConflict = 3;
    public const int RetVersionLow = 4;

    /// <summary>
    /// Set by the latest Awake and cleared only when that same instance is destroyed.
    /// </summary>
    public static GameServerHelper Instance { get; private set; }

    public string signKey { get; set; }
    /// <summary>
    /// Sent in the version header of every posted request.
    /// </summary>
    public int version { get; set; }
    public string urlCommon { get; set; }
    /// <summary>
    /// Used instead of urlCommon while GameConfig.useCheatServer is on.
    /// </summary>
    public string urlTestCommon { get; set; }
    public string urlGeneral { get; set; }

    /// <summary>
    /// Set by SyncCurrUserData and cleared in its callback, which runs on failure too, so a failed
    /// save does not block the next one.
    /// </summary>
    public bool IsSyncing { get; private set; }

    // The box that a save's answer asks for (the sync choice, version low), shown once the game takes a notice box.
    private Func<bool> _showNotice;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // A notice that cannot be shown yet returns false and is tried again next frame; only the
        // latest pending notice is kept.
        if (_showNotice != null && _showNotice())
            _showNotice = null;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public string GetUrl()
    {
        return GameConfig.useCheatServer ? urlTestCommon : urlCommon;
    }

    private static UserModel CurrUser
    {
        get { return GameManager.Instance.User; }
    }

    /// <summary>
    /// The request runs as a coroutine on this component, so it stops if the object is deactivated
    /// or destroyed.
    /// </summary>
    private void Request(GameServerRequestCmd cmd, Dictionary<string, object> message, GameServerRequestItem.ItemRequestResult callBack)
    {
        GameServerRequestItem item = new GameServerRequestItem(new GameServerRequestBaseItem(cmd, MTJSON.Serialize(message)));
        item.callBack = callBack;
        StartCoroutine(Send(item));
    }

    private IEnumerator Send(GameServerRequestItem item)
    {
        string message = item.GetMessage();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        // The hash covers the exact string that is sent, encoded as UTF-8 without a BOM, with
        // signKey appended.
        headers["sign"] = MTSecurity.Md5Sum(message + signKey);
        headers["version"] = version.ToString();

        // Stays -1 with res null unless a signed, parsable reply arrives; a reply without ret also
        // gives -1.
        int ret = -1;
        MTJSONObject res = null;
        using (WWW www = new WWW(GetUrl(), FileUtil.utf8NoBOM.GetBytes(message), headers))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                string text = www.text;
                string sign;
                // A missing sign header leaves sign null, which never equals a hash, so the reply
                // is rejected.
                www.responseHeaders.TryGetValue("sign", out sign);
                if (sign != MTSecurity.Md5Sum(text + signKey))
                {
                    Tracker.Instance.TrackGameServerSignError(item.baseItem.cmd.ToString(), signKey, sign);
                }
                else
                {
                    res = MTJSON.Deserialize(text, true);
                    if (res != null)
                        ret = res.GetInt("ret", -1);
                }
            }
            else
            {
                MTDebug.Log("GameServerHelper: " + item.baseItem.cmd + " failed: " + www.error);
            }
        }
        // Runs after the WWW is disposed; the reply has already been parsed into res by then.
        if (item.callBack != null)
            item.callBack(ret, item, res);
    }

    private static List<MTJSONObject> ListOf(MTJSONObject res, string key)
    {
        // No reply gives null rather than a list.
        MTJSONObject obj = res != null ? res[key] : null;
        return obj != null ? obj.list : null;
    }

    /// <summary>
    /// Starts an upload of the current user; false when there is no user or one is running.
    /// </summary>
    public bool SyncCurrUserData()
    {
        UserModel user = CurrUser;
        if (user == null || IsSyncing)
            return false;
        IsSyncing = true;
        // Sends the current SyncNum and the whole serialized user as a string.
        Request(GameServerRequestCmd.save, new Dictionary<string, object>
        {
            {"uid", user.devId},
            {"syncNum", user.SyncNum},
            {"data", user.SerializeToJson(UserDataSerializeType.ServerFull).ToString()},
        }, (ret, item, res) =>
        {
            // Cleared before ret is examined, so any answer, -1 included, allows the next sync.
            IsSyncing = false;
            if (ret == 0)
            {
                user.SyncIsDirty = false;
                // The server's syncNum is kept, or the old one when the reply has none; any other
                // answer leaves SyncIsDirty as it was.
                user.SyncNum = res.GetInt("syncNum", user.SyncNum);
            }
            else if (ret == RetSyncConflict)
                _showNotice = () => GameManager.Instance.ShowSyncChoose(res["data"]);
            else if (ret == RetVersionLow)
                _showNotice = GameManager.Instance.ShowVersionLow;
        });
        return true;
    }

    public void GetIfSrUser(string devId)
    {
        Request(GameServerRequestCmd.getIfSrUsesr, new Dictionary<string, object> { {"uid", devId} }, (ret, item, res) =>
        {
            if (ret == 0)
                ScientificRevenueManager.CheatIsSrUser(res.GetString("srVersion", string.Empty));
        });
    }

    public void GetFrequentlyUpdateData()
    {
        UserModel user = CurrUser;
        if (user == null)
            return;
        Request(GameServerRequestCmd.getFrequentlyUpdateData, new Dictionary<string, object> { {"uid", user.devId} }, (ret, item, res) =>
        {
            if (ret == 0)
            {
                user.UpdateGiftSended(ListOf(res, "giftSended"));
                user.UpdateGiftAsked(ListOf(res, "giftAsked"));
            }
        });
    }

    public void GetWishingTreeTapsCount()
    {
        UserModel user = CurrUser;
        if (user == null)
            return;
        Request(GameServerRequestCmd.getWishingTreeTaps, new Dictionary<string, object> { {"uid", user.devId} }, (ret, item, res) =>
        {
            // An absent taps value keeps the count as it was.
            if (ret == 0)
                user.WishingTreeTapsCount = res.GetInt("taps", user.WishingTreeTapsCount);
        });
    }

    public void GetFriendList(bool force)
    {
        UserModel user = CurrUser;
        if (user == null)
            return;
        Request(GameServerRequestCmd.getFriendList, new Dictionary<string, object>
        {
            {"uid", user.devId},
            {"fbId", user.fbId},
            {"force", force},
        }, (ret, item, res) =>
        {
            if (ret == 0)
            {
                user.UpdateFriendModels(ListOf(res, "friends"));
                user.UpdateGiftSended(ListOf(res, "giftSended"));
                user.UpdateGiftAsked(ListOf(res, "giftAsked"));
            }
        });
    }

    /// <summary>
    /// Always ends in VisitFinishedEvent: the visited user's data, or null when the request failed.
    /// </summary>
    public void CurrUserVisit(string visitId)
    {
        Request(GameServerRequestCmd.visit, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"vid", visitId},
        }, (ret, item, res) =>
        {
            // Any answer other than 0 sends null, so listeners always hear back exactly once.
            EventManager.ExecuteEvent<MTJSONObject>(VisitFinishedEvent, ret == 0 ? res["data"] : null);
        });
    }

    public void CurrUserSendGift(UserModel user, List<FriendModel> friends, Action<bool> onResult)
    {
        List<string> ids = new List<string>();
        foreach (FriendModel friend in friends)
            ids.Add(friend.Id);
        // Sends each friend's Id and reports true only for ret 0.
        SendGift(user, ids, (ret) => { if (onResult != null) onResult(ret == 0); });
    }

    /// <summary>
    /// onSent is called only when the server took the gifts.
    /// </summary>
    public void CurrUserSendGift(UserModel user, List<string> friendIds, Action onSent)
    {
        SendGift(user, friendIds, (ret) => { if (ret == 0 && onSent != null) onSent(); });
    }

    private void SendGift(UserModel user, List<string> friendIds, Action<int> onDone)
    {
        // Both overloads pass a non-null onDone, which receives ret unchanged.
        Request(GameServerRequestCmd.sendGift, new Dictionary<string, object>
        {
            {"uid", user.devId},
            {"friends", friendIds},
        }, (ret, item, res) => onDone(ret));
    }

    public void CurrUserAskGift(UserModel user, List<string> friendIds, Action<bool> onResult)
    {
        Request(GameServerRequestCmd.askGift, new Dictionary<string, object>
        {
            {"uid", user.devId},
            {"friends", friendIds},
        }, (ret, item, res) => { if (onResult != null) onResult(ret == 0); });
    }

    public void CurrUserAcceptGift(MessageInfo info)
    {
        // No callback is given, so the answer is never read.
        Request(GameServerRequestCmd.acceptGift, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"id", info.id},
            {"type", info.type},
            {"time", info.time},
        }, null);
    }

    /// <summary>
    /// onResult gets the server's answer: 0 accepted, above 0 refused (it holds no such mail), -1 none.
    /// </summary>
    public void CurrUserAcceptMail(MailData mail, Action<int> onResult)
    {
        Request(GameServerRequestCmd.acceptMail, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"id", mail.ID},
        }, (ret, item, res) => onResult(ret));
    }

    public void Rating(int level, int stars, string content, string lastCompleteTask)
    {
        Request(GameServerRequestCmd.uploadFeedback, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"level", level},
            {"stars", stars},
            {"content", content},
            {"lastCompleteTask", lastCompleteTask},
        }, null);
    }

    public void GetEventCRobotsInfo(int count)
    {
        Request(GameServerRequestCmd.getEventCRobotsInfo, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"count", count},
        }, (ret, item, res) =>
        {
            // Any answer other than 0 is dropped.
            if (ret != 0)
                return;
            BalloonActivityController controller = ActivityManager.Instance.GetController<BalloonActivityController>(ActivityType.DailyEvent_Balloon);
            // Nothing happens when the balloon activity controller is absent.
            if (controller != null)
                controller.OnGetEventCRobotsInfoResult(ListOf(res, "robots"));
        });
    }

    public void GetVaildActivityIDs(MTJSONObject clientActivityIds)
    {
        Request(GameServerRequestCmd.getVaildActivityIDs, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"activityIDs", clientActivityIds.ToString()},
        }, (ret, item, res) =>
        {
            if (ret == 0)
                ActivityManager.Instance.OnResponseActivityList(ListOf(res, "activityIDs") ?? new List<MTJSONObject>());
        });
    }

    public void GetActivityInfo(MTJSONObject activityIds)
    {
        Request(GameServerRequestCmd.getActivityInfo, new Dictionary<string, object>
        {
            {"uid", CurrUser.devId},
            {"activityIDs", activityIds.ToString()},
        }, (ret, item, res) =>
        {
            if (ret == 0)
                ActivityManager.Instance.UpdateActivitiesInfo(ListOf(res, "activities") ?? new List<MTJSONObject>(), res.GetLong("serverTime", 0));
        });
    }

    // The time service of urlGeneral answers a plain number of seconds; callers read www.error and
    // www.text.
    private void TimeRequest(string path, Action<WWW> onResult)
    {
        StartCoroutine(GetWWW(urlGeneral + path, onResult));
    }

    private IEnumerator GetWWW(string url, Action<WWW> onResult)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            // onResult runs inside the using block, so the WWW's text and error must be read
            // there, before it is disposed.
            if (onResult != null)
                onResult(www);
        }
    }

    private string UserQuery()
    {
        UserModel user = CurrUser;
        // Without a user the tracker's id is used; either id is URL-escaped.
        return "?uid=" + WWW.EscapeURL(user != null ? user.devId : Tracker.Instance.TrackId.id);
    }

    public void GetRealTime(Action<WWW> onResult)
    {
        TimeRequest("/time/real", onResult);
    }

    public void GetUserTime(Action<WWW> onResult)
    {
        TimeRequest("/time/user" + UserQuery(), onResult);
    }

    public void SetUserTimeOffset(long offset, Action<WWW> onResult)
    {
        // E.g. offset 3600 requests /time/user/offset?uid=ID&offset=3600.
        TimeRequest("/time/user/offset" + UserQuery() + "&offset=" + offset, onResult);
    }

    public void ResetUserTime(Action<WWW> onResult)
    {
        TimeRequest("/time/user/reset" + UserQuery(), onResult);
    }
}
