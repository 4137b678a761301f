/*
 * A queued action that acts when the mail manager reports a version update. It adds and shows a
 * local mail for the game version, records that version, then unregisters; otherwise it stays
 * queued.
 */
using UnityEngine;

public class OrderActionVersonUpdateMailBox : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.VersionUpdateMail;
    }

    public bool Execute() {
        if (MailManager.current == null) return false;
        if (MailManager.current.CheckVersionUpdate()) {
            // The version as a string is the key used both to add and then to fetch the mail.
            string activeItemId = string.Empty + CommonConfig.GameVersion;
            MailManager.current.AddLocalMail(activeItemId);
            MailManager.current.GameVersion = CommonConfig.GameVersion;
            GameManager.Instance.User.VersionRewardsList.Add(CommonConfig.GameVersion);
            MailData data = MailManager.current.GetMailData(activeItemId);
            MailManager.current.ShowMailLetterPaper(data);
            OrderActionManager.UnRegisterAction(this);
            return true;
        }
        return false;
    }
}
