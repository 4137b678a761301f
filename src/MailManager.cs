using System;
using System.Collections;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// The player's mails: local ones (from localMails config or a version update) and those that the
/// game server's mail list gives. Lives with the GameManager for the whole game.
/// </summary>
public class MailManager : MonoBehaviour
{
    public const int LocalMailType = 0;
    public const int ServerMailType = 1;
    public const string MailUpdateEvent = "MailUpdateEvent";
    public const string MailBoxOpenEvent = "MailBoxOpenEvent";
    private const string MailBoxUIPath = "UI/MailBox/MailBoxUI";

    public static MailManager current { get; private set; }

    private readonly List<MailData> _mails = new List<MailData>();
    private DateTime _lastRequestDay = DateTime.MinValue;
    private DateTime _lastOpenDay = DateTime.MinValue;

    public string GameVersion { get; set; }

    /// <summary>
    /// The mail that the mail box opens on.
    /// </summary>
    public string ActiveItemId { get; private set; }

    public int MailCount
    {
        get { return _mails.Count; }
    }

    void Awake()
    {
        current = this;
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    /// <summary>
    /// Cheat panel: adds the local mail of that id.
    /// </summary>
    public static void CheatMail(string args)
    {
        if (current != null && !string.IsNullOrEmpty(args))
            current.AddLocalMail(args.Trim());
    }

    /// <summary>
    /// A mail id already held is not added twice. Ids of the localMails config carry its attachment.
    /// </summary>
    public void AddLocalMail(string mailId)
    {
        if (GetMailData(mailId) != null)
            return;
        MailData data = new MailData();
        data.ID = mailId;
        data.mailType = LocalMailType;
        data.Attachment = string.Empty;
        Dictionary<string, MTJSONObject> config = LocalMailsConfig.Instance.MailsData;
        MTJSONObject item;
        if (config != null && config.TryGetValue(mailId, out item))
            data.Attachment = item.GetString("Attachment", string.Empty);
        _mails.Add(data);
        Tracker.Instance.TrackReceivedMail(data);
        EventManager.ExecuteEvent(MailUpdateEvent);
    }

    /// <summary>
    /// True while the configured game version has not yet been rewarded to this player.
    /// </summary>
    public bool CheckVersionUpdate()
    {
        string version = CommonConfig.GameVersion;
        if (string.IsNullOrEmpty(version) || GameManager.Instance.User == null)
            return false;
        return !GameManager.Instance.User.VersionRewardsList.Contains(version);
    }

    public MailData GetMailData(string mailId)
    {
        return _mails.Find(m => m.ID == mailId);
    }

    /// <summary>
    /// Opens the mail box on that mail.
    /// </summary>
    public void ShowMailLetterPaper(MailData data)
    {
        if (data != null)
            SetActiveItem(data.ID);
        ShowMailBoxUI();
    }

    public void ShowMailBoxUI()
    {
        if (MailBoxUI.current == null)
        {
            // A box as the others: above the dimming overlay, which takes the clicks behind it.
            PopupPanelAnimInfo animInfo = new PopupPanelAnimInfo();
            animInfo.popupPanelType = typeof(MailBoxUI);
            animInfo.url = MailBoxUIPath;
            PopupPanelManager.Current.ShowBox(animInfo);
        }
        _lastOpenDay = DateTime.Now.Date;
        Tracker.Instance.TrackClickMail();
        EventManager.ExecuteEvent(MailBoxOpenEvent);
    }

    public void SetActiveItem(string mailId)
    {
        ActiveItemId = mailId;
    }

    /// <summary>
    /// The mails held, the active one first.
    /// </summary>
    public List<MailData> GetMails()
    {
        List<MailData> mails = new List<MailData>(_mails);
        MailData active = GetMailData(ActiveItemId);
        if (active != null)
        {
            mails.Remove(active);
            mails.Insert(0, active);
        }
        return mails;
    }

    public void RemoveMail(MailData data)
    {
        if (!_mails.Remove(data))
            return;
        if (ActiveItemId == data.ID)
            ActiveItemId = null;
        EventManager.ExecuteEvent(MailUpdateEvent);
    }

    /// <summary>
    /// Asks the game server for the player's mails, once a day unless forced. Without an answer
    /// (offline) the mails held stay as they are.
    /// </summary>
    public void RequestMailList(bool force)
    {
        UserModel user = GameManager.Instance.User;
        if (user == null || GameServerHelper.Instance == null)
            return;
        if (!force && _lastRequestDay == DateTime.Now.Date)
            return;
        _lastRequestDay = DateTime.Now.Date;
        Dictionary<string, object> message = new Dictionary<string, object>();
        message["uid"] = user.devId;
        GameServerRequestItem item = new GameServerRequestItem(new GameServerRequestBaseItem(GameServerRequestCmd.getMailList, MTJSON.Serialize(message)));
        StartCoroutine(SendRequest(item));
    }

    private IEnumerator SendRequest(GameServerRequestItem item)
    {
        GameServerHelper helper = GameServerHelper.Instance;
        string message = item.GetMessage();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        headers["sign"] = MTSecurity.Md5Sum(message + helper.signKey);
        headers["version"] = helper.version.ToString();
        MTJSONObject res = null;
        using (WWW www = new WWW(helper.GetUrl(), FileUtil.utf8NoBOM.GetBytes(message), headers))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                MTDebug.Log("MailManager: getMailList failed: " + www.error);
                yield break;
            }
            string sign;
            www.responseHeaders.TryGetValue("sign", out sign);
            if (sign == MTSecurity.Md5Sum(www.text + helper.signKey))
                res = MTJSON.Deserialize(www.text, true);
        }
        if (res == null || res.GetInt("ret", -1) != 0)
            yield break;
        OnMailList(res["mails"]);
    }

    private void OnMailList(MTJSONObject mails)
    {
        ClearServerMails();
        List<MailData> received = new List<MailData>();
        if (mails != null && mails.isList)
        {
            foreach (MTJSONObject item in mails.list)
                received.Add(ReadMail(item, ServerMailType));
        }
        _mails.AddRange(received);
        Tracker.Instance.TrackReceivedMail(received);
        EventManager.ExecuteEvent(MailUpdateEvent);
    }

    /// <summary>
    /// The mail box is open to the player while the map shows its entry.
    /// </summary>
    public bool IsUnLock()
    {
        return HopUIMailBoxEntry.Current != null && HopUIMailBoxEntry.Current.IsShown;
    }

    /// <summary>
    /// True until the mail box is opened today.
    /// </summary>
    public bool IsNewDay()
    {
        return _lastOpenDay != DateTime.Now.Date;
    }

    public void Clear()
    {
        _mails.Clear();
    }

    public void ClearServerMails()
    {
        _mails.RemoveAll(m => m.mailType == ServerMailType);
    }

    public void DeserializeFromJson(MTJSONObject json)
    {
        _mails.Clear();
        if (json == null || !json.isList)
            return;
        foreach (MTJSONObject item in json.list)
            _mails.Add(ReadMail(item, item.GetInt("type", 0)));
    }

    // A mail from its JSON, a server list's or a save's, as a mail of the type given.
    private static MailData ReadMail(MTJSONObject item, int mailType)
    {
        MailData data = new MailData();
        data.ID = item.GetString("id", string.Empty);
        data.mailType = mailType;
        data.Attachment = item.GetString("attachment", string.Empty);
        data.Content = item.GetString("content", string.Empty);
        data.Photo = item.GetString("photo", string.Empty);
        return data;
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject json = MTJSONObject.CreateList();
        foreach (MailData data in _mails)
        {
            MTJSONObject item = MTJSONObject.CreateDict();
            item.Set("id", data.ID);
            item.Set("type", data.mailType);
            item.Set("attachment", data.Attachment);
            item.Set("content", data.Content);
            item.Set("photo", data.Photo);
            json.Add(item);
        }
        return json;
    }
}
