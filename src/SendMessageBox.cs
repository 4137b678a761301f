using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Friend list to send a gift to or ask one from (SendMessageInfo in the data). Closing goes back
/// to the box named by backType.
/// </summary>
public class SendMessageBox : PopupPanel
{
    public SendMessageItem itemTemplate;
    public Transform itemHolder;
    public UIButtonStatusHandle sendButton;

    private SendMessageInfo _info;
    private readonly List<SendMessageItem.Info> _infos = new List<SendMessageItem.Info>();

    public List<SendMessageItem.Info> Infos
    {
        get { return _infos; }
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        _info = _popupPanelAnimInfo.data as SendMessageInfo;
        _infos.Clear();
        itemTemplate.gameObject.SetActive(false);
        List<FriendModel> friends = Singleton<GameManager>.Instance.User.GetFriendsByType(_info.actionType) ?? new List<FriendModel>();
        for (int i = 0; i < friends.Count; i++)
        {
            SendMessageItem item = Instantiate(itemTemplate, itemHolder);
            item.gameObject.SetActive(true);
            item.box = this;
            item.info = new SendMessageItem.Info(i, friends[i], true);
            _infos.Add(item.info);
        }
        OnItemSelectedChanged();
    }

    /// <summary>
    /// Sending needs at least one friend selected.
    /// </summary>
    public void OnItemSelectedChanged()
    {
        bool any = _infos.Exists(i => i.selected);
        sendButton.SetStatus(any ? UIButtonStatus.enable : UIButtonStatus.disenable);
    }

    /// <summary>
    /// The send button: asks the selected friends for the item, or sends it to them, then goes back.
    /// </summary>
    public void OnSend()
    {
        List<string> ids = _infos.FindAll(i => i.selected).ConvertAll(i => i.friendModel.Id);
        if (ids.Count == 0)
            return;
        SysteItemType type;
        object subType;
        UserModel.GetTypeBySystemId(_info.systemId, out type, out subType);
        UserModel user = Singleton<GameManager>.Instance.User;
        if (_info.actionType == FriendActionType.Ask)
            user.AskGift(ids, type, subType, SocialTrackSource.SocialPanel, null);
        else
            user.SendGift(ids, type, subType, SocialTrackSource.SocialPanel, null);
        OnClose();
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideBox(this);
        if (_info != null && _info.backType == typeof(EnergyBox))
            PopupPanelManager.Current.ShowEnergyBox(_info.data as EnergyBoxInfo, PopupPanelWayType.Recover);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;
        OnClose();
        return true;
    }
}
