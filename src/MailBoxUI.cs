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
    /// Shows the first mail's text and photo; a mail that the config does not hold shows none.
    /// </summary>
    private void Refresh()
    {
        List<MailData> mails = Mails;
        MTJSONObject data = mails.Count > 0 ? LocalMailsConfig.Instance.GetLocalMailData(mails[0].ID) : null;
        _content.text = data != null ? LangConfig.Current.GetLangByKey(data.GetString(KeylocalMailsEnum.Content.ToString(), string.Empty)) : string.Empty;
        _photo.sprite = data != null ? AssetUtility.CreateMultiLangSprite(data.GetString(KeylocalMailsEnum.Photo.ToString(), string.Empty)) : null;
        _shownTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Grants the first mail's attachment ("Type-SubType-Num") and removes the mail.
    /// </summary>
    public void OnClaim()
    {
        List<MailData> mails = Mails;
        if (mails.Count == 0)
            return;
        MailData data = mails[0];
        // Handled by its claim (act 1), after the seconds it was shown.
        Tracker.Instance.TrackHandleMail(data, 1, (int)(Time.realtimeSinceStartup - _shownTime));
        MailManager.current.RemoveMail(data);
        if (!string.IsNullOrEmpty(data.Attachment))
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
