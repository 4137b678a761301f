/*
 * One selectable friend row in a message-sending list. Setting info binds the row to an Info: the
 * selection mark, the friend's name and the avatar. Info holds the selected state, so both
 * SetSelected and a tap write to it. A tap flips the flag and then tells the owning box.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendMessageItem : MonoBehaviour
{
    public GameObject selectView;
    public HeadIcon headIcon;
    public Text fullName;

    /// <summary>
    /// Hidden in the inspector, so code must assign it before OnSelectChanged runs.
    /// </summary>
    [HideInInspector]
    public SendMessageBox box;

    

    /// <summary>
    /// 数据
    /// </summary>
    /// <value>The info.</value>
    public Info info
    {
        get
        {
            return this._info;
        }
        set
        {
            // Assigning the same Info reference skips the rebind.
            if (this._info == value)
            {
                return;
            }

            this._info = value;
            this.SetSelected(this.info.selected);

            UserModel user = GameManager.Instance.User;
            FriendModel friend = info.friendModel;
            // With no friend, the name is empty and the avatar keeps whatever it showed before.
            this.fullName.text = friend == null ? string.Empty : friend.AutomaticName;
            if (friend != null)
            {
                this.headIcon.SetFaceBookId(friend.FbId, Tracker.GetFacebookPicLocation.SendOrRequestEnergyPanel, friend.AvatarId);
            }
        }
    }

    private SendMessageItem.Info _info;

    /// <summary>
    /// 设置是否被选中
    /// </summary>
    /// <param name="selected">If set to <c>true</c> selected.</param>
    public void SetSelected(bool selected)
    {
        // Writes to the bound Info so the data and the mark agree.
        this.info.selected = selected;
        this.selectView.SetActive(selected);
    }

    /// <summary>
    /// 选择改变
    /// </summary>
    public void OnSelectChanged()
    {
        this.info.selected = !this.info.selected;
        this.selectView.SetActive(this.info.selected);

        // Called after the flip so the box reads the new state.
        this.box.OnItemSelectedChanged();
    }

    public class Info
    {
        public FriendModel friendModel;
        public bool selected;
        public int index;

        public Info(int index, FriendModel friendModel, bool selected)
        {
            this.friendModel = friendModel;
            this.index = index;
            this.selected = selected;
        }
    }
}
