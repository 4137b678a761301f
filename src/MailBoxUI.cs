using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mail box, a box that MailManager opens through PopupPanelManager: it shows the first mail
/// held (the active one) as a letter, its text and photo from the localMails config; Claim grants
/// its attachment and the next mail shows.
/// </summary>
public class MailBoxUI : PopupPanel
{
    public static MailBoxUI current { get; private set; }

    [SerializeField]
    private Text _content;

    [SerializeField]
    private Image _photo;

    // When the shown mail went on display, for the handled mail's track.
    private float _shownTime;

    /// <summary>
    /// The mails held, the active one first.
    /// </summary>
    public List<MailData> Mails
    {
        get { return MailManager.current.GetMails(); }
    }

    protected override void Awake()
    {
        base.Awake();
        current = this;
        EventManager.RegisterEvent(MailManager.MailUpdateEvent, Refresh);
    }

    protected override void OnDestroy()
    {
        EventManager.UnregisterEvent(MailManager.MailUpdateEvent, Refresh);
        if (current == this)
            current = null;
        base.OnDestroy();
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        Refresh();
    }

    /// <summary>
    /// Shows the first mail's text and photo: the config's for a mail it holds, else the mail's own (a server mail's).
    /// </summary>
    private void Refresh()
    {
        List<MailData> mails = Mails;
        MailData mail = mails.Count > 0 ? mails[0] : null;
        MTJSONObject data = mail != null ? LocalMailsConfig.Instance.GetLocalMailData(mail.ID) : null;
        string content = data != null ? data.GetString(KeylocalMailsEnum.Content.ToString(), string.Empty) : mail != null ? mail.Content : null;
        string photo = data != null ? data.GetString(KeylocalMailsEnum.Photo.ToString(), string.Empty) : mail != null ? mail.Photo : null;
        _content.text = !string.IsNullOrEmpty(content) ? LangConfig.Current.GetLangByKey(content) : string.Empty;
        _photo.sprite = !string.IsNullOrEmpty(photo) ? AssetUtility.CreateMultiLangSprite(photo) : null;
        _shownTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Grants the first mail's attachment ("Type-SubType-Num") and removes the mail. A server mail is granted once the
    /// server accepts it; one the server refuses (it holds it no more) is removed unpaid, and with no answer it stays.
    /// </summary>
    public void OnClaim()
    {
        List<MailData> mails = Mails;
        if (mails.Count == 0)
            return;
        MailData data = mails[0];
        // Handled by its claim (act 1), after the seconds it was shown.
        Tracker.Instance.TrackHandleMail(data, 1, (int)(Time.realtimeSinceStartup - _shownTime));
        if (data.mailType != MailManager.ServerMailType)
            Claim(data, true);
        else
            GameServerHelper.Instance.CurrUserAcceptMail(data, ret => { if (ret >= 0) Claim(data, ret == 0); });
    }

    private static void Claim(MailData data, bool grant)
    {
        MailManager.current.RemoveMail(data);
        if (grant && !string.IsNullOrEmpty(data.Attachment))
        {
            SystemAwardItem item = new SystemAwardItem(data.Attachment, TrackGotSource.Mail);
            GameManager.Instance.User.GetAward(item, item.trackSource);
        }
        GameManager.Instance.SaveData();
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideBox(this);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;
        OnClose();
        return true;
    }
}
