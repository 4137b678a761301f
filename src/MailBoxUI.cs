using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mail box window that MailManager opens in the scene UI's box holder.
/// </summary>
public class MailBoxUI : MonoBehaviour
{
    public static MailBoxUI current { get; private set; }

    /// <summary>
    /// The mails held, the active one first.
    /// </summary>
    public List<MailData> Mails
    {
        get { return MailManager.current.GetMails(); }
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
    /// Grants the first mail's attachment ("Type-SubType-Num") and removes the mail.
    /// </summary>
    public void OnClaim()
    {
        List<MailData> mails = Mails;
        if (mails.Count == 0)
            return;
        MailData data = mails[0];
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
        if (current == this)
            current = null;
        Destroy(gameObject);
    }
}
