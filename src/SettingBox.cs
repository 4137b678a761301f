/*
 * Settings popup that shows the player's music and sound toggles, the lock state of each name
 * slot, Facebook connect and disconnect buttons with the profile picture, and a support-message
 * badge. Each show re-reads this state and binds two model properties so login changes and picture
 * downloads refresh the panel while it is open; hiding unbinds them. Buttons hand off to other
 * popups, the achievements UI, the support system or Facebook login, and confirming a language
 * change elsewhere closes the panel through an event registered for the panel's lifetime.
 */
using QuabeRex;
using QuabeRex.Utils;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingBox : PopupPanel
{
    public NameItem[] nameItems;
    public GameObject facebookDisconnectedButton;
    public GameObject facebookConnectedButton;
    public GameObject rateButton;
    public GameObject achievementButton;
    public Toggle musicToggle;
    public Toggle soundToggle;
    public Image userFacebookHeadImg;
    public Image userFacebookHeadImgMM;

    private static Action akp;

    public SkeletonGraphic newSupportCautionAnim;

    protected override void Awake()
    {
        base.Awake();
        
        // Paired with the unregister in OnDestroy, so the handler lives exactly as long as the
        // panel object.
        EventManager.RegisterEvent("LanguageSettingComfirmBox_SURE", OnSureChangeLanguage);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.UnregisterEvent("LanguageSettingComfirmBox_SURE", OnSureChangeLanguage);
    }

    void OnSureChangeLanguage()
    {
        OnClose();
    }

    void Update()
    {
        var hasNewMessage = HopHelpshift.Instance != null && HopHelpshift.Instance.hasNewMessage;
        // Compares first so SetActive is only called when the unread state actually changes.
        if (hasNewMessage != newSupportCautionAnim.gameObject.activeSelf)
        {
            newSupportCautionAnim.gameObject.SetActive(hasNewMessage);
        }
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        // Set directly at show time instead of waiting for the next Update.
        newSupportCautionAnim.gameObject.SetActive(HopHelpshift.Instance != null && HopHelpshift.Instance.hasNewMessage);

        achievementButton.SetActive(Singleton<UnitySocial>.Instance.Activeable);

        FacebookHelper.Instance.CheckDownloadPicture();

        RefreshFaceButtonsState(FacebookHelper.Instance.IsLoggedIn);
        // Paired with the UnbindProp calls in OnHideEffectStart, so these callbacks only reach the
        // panel between show and hide.
        ModelBinder.BindProp(ModelPropKey.FacebookLoginLogout.ToString(), OnFacebookLoginLogoutChanged);
        ModelBinder.BindProp(ModelPropKey.Picture.ToString(), FaceBookIconDownloaded);

        var curUser = Singleton<GameManager>.Instance.User;

        for (int i = 0; i < nameItems.Length; i++)
        {
            // Each slot shows exactly one of its lock and unlock views, chosen by the name config
            // for the current user.
            var state = ObjectNameConfig.Current.IsUnlocked(nameItems[i].name, curUser);
            nameItems[i].lockView.SetActive(!state);
            nameItems[i].unlockView.SetActive(state);
        }

        musicToggle.isOn = curUser.MusicEnabled;
        soundToggle.isOn = curUser.SoundEnabled;

        RefreshFacebookImg();
    }

    void RefreshFacebookImg()
    {
        // A disabled helper hides both images regardless of login state; when logged in, the
        // downloaded sprite is shown if present and the userFacebookHeadImgMM image takes its
        // place when it is null.
        if (!FacebookHelper.Instance.isActiveAndEnabled)
        {
            userFacebookHeadImgMM.gameObject.SetActive(false);
            userFacebookHeadImg.gameObject.SetActive(false);
            return;
        }

        if (FacebookHelper.Instance.IsLoggedIn == false)
        {
            userFacebookHeadImgMM.gameObject.SetActive(false);
            userFacebookHeadImg.gameObject.SetActive(false);
        }
        else
        {
            var sprite = FacebookHelper.Instance.GetUserFacebookHeadImg();
            userFacebookHeadImg.sprite = sprite;
            userFacebookHeadImg.gameObject.SetActive(sprite != null);
            userFacebookHeadImgMM.gameObject.SetActive(sprite == null);
        }
    }

    protected override void OnHideEffectStart()
    {
        base.OnHideEffectStart();

        ModelBinder.UnbindProp(ModelPropKey.FacebookLoginLogout.ToString(), OnFacebookLoginLogoutChanged);
        ModelBinder.UnbindProp(ModelPropKey.Picture.ToString(), FaceBookIconDownloaded);
    }

    public override bool CanEscape()
    {
        // Returns true only after closing, which tells the caller the escape was handled; when the
        // base refuses, the panel stays open.
        var result = base.CanEscape();
        if (!result)
        {
            return false;
        }
        OnClose();
        return true;
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideSettingBox(this, PopupPanelCloseType.Close);
    }

    public void OnUserInfo()
    {
        AlertInfo info = new AlertInfo();
        info.escapeEvent = () => {};
        info.content = string.Format("DevId:{0}\nFBId:{1}",
            Singleton<GameManager>.Instance.User.devId,
            Singleton<GameManager>.Instance.User.fbId);

        PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_UserId, info, AlertType.Close);
    }

    public void OnAchievement()
    {
        Singleton<UnitySocial>.Instance.ShowAchievementsUI();
    }

    public void OnChangeName(int index)
    {
        // index comes from the button and must be within nameItems, or the array access throws.
        PopupPanelManager.Current.ShowInputNameBox(this.nameItems[index].name);
    }

    /// <summary>
    /// Takes object so it can also serve as a ModelBinder callback; the value must be a boxed bool,
    /// or the cast throws.
    /// </summary>
    public void RefreshFaceButtonsState(object isLoggedIn)
    {
        if (!FacebookHelper.Instance.active)
        {
            facebookDisconnectedButton.SetActive(false);
            facebookConnectedButton.SetActive(false);
            return;
        }

        if ((bool)isLoggedIn)
        {
            facebookConnectedButton.SetActive(true);
            facebookDisconnectedButton.SetActive(false);
        }
        else
        {
            // The entry view is reported to the tracker each time the disconnected button is
            // shown, including every panel show while logged out.
            Tracker.Instance.StartFbLogin(SocialTrackSource.SettingPanel, FBLoginTrackAction.ShowEntry);
            facebookConnectedButton.SetActive(false);
            facebookDisconnectedButton.SetActive(true);
        }
    }

    public void ConnectFaceBook()
    {
        Tracker.Instance.StartFbLogin(SocialTrackSource.SettingPanel, FBLoginTrackAction.ClickEntry);
        // The connecting overlay is only shown when the connectivity check passes, and
        // OnFacebookLoginLogoutChanged hides it when the login state changes.
        if (Singleton<NetworkStatus>.Instance.IsConnectivityWithFailedNotice())
        {
            ConnectingServerCanvas.instance.Show();
            FacebookHelper.Instance.LogIn(SocialTrackSource.SettingPanel);
        }
    }

    public void OnFacebookLoginLogoutChanged(object changeValue)
    {
        ConnectingServerCanvas.instance.Hide();
        RefreshFaceButtonsState(changeValue);
        RefreshFacebookImg();
    }

    public void DisConnectFaceBook()
    {
        FacebookHelper.Instance.LogOut(FBLogoutSource.SettingBox);
    }

    public void OnRate()
    {
        PopupPanelManager.Current.ShowEvaluationBox();
    }

    public void OnMusic(bool value)
    {
        // Reads the toggle itself rather than the value argument.
        Singleton<GameManager>.Instance.User.MusicEnabled = musicToggle.isOn;
    }

    public void OnSound(bool value)
    {
        Singleton<GameManager>.Instance.User.SoundEnabled = soundToggle.isOn;
    }

    private void FaceBookIconDownloaded(object changeValue)
    {
        // Ignores the event unless Facebook is active, the user is logged in with an fbId, and the
        // panel object is active; changeValue must be the string id of the user whose picture
        // arrived, and only the current user's id updates the images.
        if (!FacebookHelper.Instance.isActiveAndEnabled)
            return;
        if (!FacebookHelper.Instance.IsLoggedIn)
        {
            return;
        }

        if (string.IsNullOrEmpty(Singleton<GameManager>.Instance.User.fbId))
            return;

        if (!this.gameObject.activeSelf)
            return;

        var userId = (string)changeValue;

        if( userId ==  Singleton<GameManager>.Instance.User.fbId)
        {
            var sprite = FacebookHelper.Instance.GetUserFacebookHeadImg();
            userFacebookHeadImg.sprite = sprite;
            userFacebookHeadImg.gameObject.SetActive(sprite != null);
            userFacebookHeadImgMM.gameObject.SetActive(sprite == null);
        }

    }
    public void OnSupport()
    {
        if (HopHelpshift.Instance == null)
        {
            Debug.LogError("HopHelpshift instance is null");
            return;
        }

        // Unread messages open the conversation directly; otherwise the FAQ list opens.
        if (HopHelpshift.Instance.hasNewMessage)
        {
            HopHelpshift.Instance.ShowConversation();
        }
        else
        {
            HopHelpshift.Instance.ShowFAQs();
        }
    }

    public void OnLanguage()
    {
        PopupPanelManager.Current.ShowLanguageSettingBox();
    }

}
