/*
 * Popup asking to allow notifications: confirming tries to register local notifications, and both
 * buttons send a tracker code and hide through the manager, passing the NoticeBoxInfo received at
 * show time. NoticeBoxInfo pairs an exit callback with its parameter for that hide step.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class NoticeBoxInfo
{
    public delegate bool OnExitEvent(object parameter);
    public OnExitEvent exitEvent;
    public object parameter;
    public NoticeBoxInfo(OnExitEvent eEvent, object parameter_)
    {
        this.parameter = parameter_;
        this.exitEvent = eEvent;
    }
}

public class NoticeBox : PopupPanel 
{
    [SerializeField]
    Text content;

    /// <summary>
    /// Set in OnShowEffectStart; null when the show data is not a NoticeBoxInfo.
    /// </summary>
    NoticeBoxInfo _info;

    public void OnConfirm()
    {

        Singleton<NotificationManager>.Instance.TryRegisterLocalNotification();
        Tracker.Instance.TrackNotifySetting("1");
        
        PopupPanelManager.Current.HideNotiPromptBox(this, _info, PopupPanelCloseType.OK);
    }

    public void OnNotNow()
    {
        Tracker.Instance.TrackNotifySetting("2");
        PopupPanelManager.Current.HideNotiPromptBox(this, _info, PopupPanelCloseType.Close);
    }

    public override bool CanEscape ()
    {
        if (!base.CanEscape ())
            return false;

        // Escape counts as "not now" and is tracked as code "2".
        this.OnNotNow ();
        return true;
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        _info = _popupPanelAnimInfo.data as NoticeBoxInfo;

        content.text = LangConfig.Current.GetLangByKey("notification_disallowed");
    }
}
