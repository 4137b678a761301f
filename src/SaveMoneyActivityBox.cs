/*
 * Popup panel for the save-money activity. When shown, it reads the saved amount, the time left
 * and the IAP item from the activity controller, then picks the description, buy button and pig
 * clip from the controller's states. Buy goes through the controller's BreakSavePot, which may ask
 * for confirmation first, and then starts a store purchase with this panel as listener. While the
 * purchase runs, the purchase callbacks replace the price text with a spinning loading icon and
 * lock the buttons. isBuying blocks Close and a second Buy during that flow; the panel closes
 * itself after any result other than Cancel or Failed, or when this activity is closed.
 */
#region ACTIVITY

using QuabeRex;
using QuabeRex.Purchase;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;


public class SaveMoneyActivityBox : PopupPanel, MTPurchaseManagerPurchaseListener
{
	public const string LANGUAGE_KEY_DESC1 = "DailyEvent_SaveMoney_Content1";
    public const string LANGUAGE_KEY_DESC2 = "DailyEvent_SaveMoney_Content2";
    public const string PIG_ANIM_STILL_1 = "still_1";
    public const string PIG_ANIM_STILL_2 = "still_2";
    public const string PIG_ANIM_STILL_3 = "still_3";
    public const string PIG_ANIM_STILL_4 = "still_4";
    public const string PIG_ANIM_STILL_5 = "still_5";

    [SerializeField] private Text _time;
    [SerializeField] private Text _desc;
    [SerializeField] private GameObject _buyBlue;
    [SerializeField] private Text _buyBlueText;
    [SerializeField] private Transform _buyBlueLoading;
    [SerializeField] private GameObject _buyNormal;
    [SerializeField] private Text _buyNormalText;
    [SerializeField] private Transform _buyNormalLoading;
    [SerializeField] private SkeletonGraphic _pigAnim;
    [SerializeField] private GameObject _fullTip;
    [SerializeField] private GameObject _moneyTip;
    [SerializeField] private Text _moneyNum;
    [SerializeField] private GameObject _progressObj;
    [SerializeField] private Image _progressBar;
    [SerializeField] private float _moneyTipYMax = 370;
    /// <summary>
    /// Degrees per second; Update rotates the icons by the negative, so (0,0,360) turns them
    /// clockwise once a second.
    /// </summary>
    public Vector3 loadingRotateSpeed = new Vector3(0, 0, 360);
    /// <summary>
    /// Read from the show data; sent to Tracker as 0 when true and 1 when false.
    /// </summary>
    private bool isAutoShow;
    

    private IAPItem _iapItem;
    /// <summary>
    /// Last timeLeft shown, so the label is reformatted only when the value changes.
    /// </summary>
    private double _lastTimeLeft;
    private bool isBuying;

    private void UpdateMoneyProgress()
    {
        // Money over MONEY_FULL, capped at 1; the tip moves up to the same fraction of
        // _moneyTipYMax, e.g. 3000 of 6000 gives fill 0.5 and y 185 with the default 370.
        float progress = Mathf.Min(1, (float) controller.GetMoney()/SaveMoneyActivityController.MONEY_FULL);
        _progressBar.fillAmount = progress;
        var rect = _moneyTip.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, _moneyTipYMax*progress);
    }

    #region BASE

    /// <summary>
    /// Looked up on every access, so it reflects whether the activity currently exists.
    /// </summary>
    private SaveMoneyActivityController controller
    {
        get
        {
            return Singleton<ActivityManager>.Instance.GetController<SaveMoneyActivityController>(ActivityType.DailyEvent_SaveMoney, false);
        }
    }

    private SaveMoneyActivityUserModel activityUserModel
    {
        get
        {
            return (SaveMoneyActivityUserModel)Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_SaveMoney, false).GetUserModel();
        }
    }

    #endregion

    #region CALLBACK

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        // Registered on every show and unregistered in OnHideEffectStart, so each show/hide pair
        // leaves no extra handler.
        EventManager.RegisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
        // The show data must be a bool, or this cast throws.
        isAutoShow = (bool)_popupPanelAnimInfo.data;
        //初始化UI
        if (controller == null) return;
        _iapItem = IAPConfig.Current.GetIAPItemByKey(SaveMoneyActivityController.IAP_KEY);
        _moneyNum.text = controller.GetMoney().ToString();
        _time.text = UserInfo.FormatUnlimitedTime((int)activityUserModel.timeLeft);
        _buyNormalText.text = MTPurchaseManager.Instance.PriceStringOfItem(_iapItem.iapID);
        _buyBlueText.text = MTPurchaseManager.Instance.PriceStringOfItem(_iapItem.iapID);
        UpdateMoneyProgress();
        //根据礼包状态显示UI
        var status = controller.GetSaveMoneyState();
        // Full and ReceiveMininumButNotFull show the normal button; the blue one shows only below
        // MONEY_MININUM, and the full tip only when Full.
        if (status == SaveMoneyState.Full)
        {
            _desc.text = LangConfig.Current.GetLangByKey(LANGUAGE_KEY_DESC2);
            _buyNormal.SetActive(true);
            _buyBlue.SetActive(false);
            _fullTip.SetActive(true);
        }
        else if (status == SaveMoneyState.ReceiveMininumButNotFull)
        {
            _desc.text = LangConfig.Current.GetLangByKey(LANGUAGE_KEY_DESC1);
            _buyNormal.SetActive(true);
            _buyBlue.SetActive(false);
            _fullTip.SetActive(false);
        }
        else
        {
            _desc.text = LangConfig.Current.GetLangByKey(LANGUAGE_KEY_DESC1);
            _buyNormal.SetActive(false);
            _buyBlue.SetActive(true);
            _fullTip.SetActive(false);
        }
        //根据储蓄罐状态显示小猪动画
        var pigState = controller.GetSaveMoneyPigState();
        // state1 uses this default; the clip plays once without looping.
        string animName = PIG_ANIM_STILL_1;
        switch (pigState)
        {
            case SaveMoneyPigState.state5:
                animName = PIG_ANIM_STILL_5;
                break;
            case SaveMoneyPigState.state4:
                animName = PIG_ANIM_STILL_4;
                break;
            case SaveMoneyPigState.state3:
                animName = PIG_ANIM_STILL_3;
                break;
            case SaveMoneyPigState.state2:
                animName = PIG_ANIM_STILL_2;
                break;
        }
        _pigAnim.AnimationState.SetAnimation(0, animName, false);
    }

    protected override void OnHideEffectStart()
    {
        EventManager.UnregisterEvent<ActivityType>("ActivityManagerActivityCloseEvent", OnActivityClosed);
        base.OnHideEffectStart();
    }

    void Update()
    {
        // Compared as a double, but the label shows the value truncated to an int.
        if (_lastTimeLeft != activityUserModel.timeLeft)
        {
            _time.text = UserInfo.FormatUnlimitedTime((int)activityUserModel.timeLeft);
            _lastTimeLeft = activityUserModel.timeLeft;
        }
        if (_buyNormalLoading != null && _buyNormalLoading.gameObject.activeSelf)
        {
            _buyNormalLoading.Rotate(-Time.deltaTime * loadingRotateSpeed); 
        }
        if (_buyBlueLoading != null && _buyBlueLoading.gameObject.activeSelf)
        {
            _buyBlueLoading.Rotate(-Time.deltaTime * loadingRotateSpeed);
        }
    }

    #endregion

    #region EventManager

    private void OnActivityClosed(ActivityType type)
    {
        // Ignores other activities' events and panels that are inactive or already hiding.
        if (type == ActivityType.DailyEvent_SaveMoney && gameObject.activeInHierarchy && !IsHide())
        {
            PopupPanelManager.Current.HideSaveMoneyActivityBox(this);
        }
    }

    #endregion

    #region PURCHASE
    
    /// <summary>
    /// Ignored while a confirmation or purchase is pending.
    /// </summary>
    public void Close()
    {
        if (isBuying)
        {
            return;
        }
        Tracker.Instance.TrackPiggyBankPanel(2, isAutoShow ? 0 : 1);
        PopupPanelManager.Current.HideSaveMoneyActivityBox(this);
    }

    public void Buy()
    {
        if (isBuying)
        {
            return;
        }
        // Set before BreakSavePot so a second tap opens nothing. Cancel or close of the confirm
        // box clears it, and so does escape, which BreakSavePot routes to onClose here. After
        // confirmation it stays set until OnPurchaseFinished.
        isBuying = true;
        Tracker.Instance.TrackPiggyBankPanel(1, isAutoShow?0:1);
        controller.BreakSavePot(1,
            ensureAction: () =>
            {
                MTPurchaseManager.Instance.PurchaseItem(_iapItem.iapID, PaySourceVia.SaveMoneyActivityBox.ToString(), this);
            },
            cancelAction: () =>
            {
                isBuying = false;
            },
            closeAction: () =>
            {
                isBuying = false;
            });
    }

    private void SetButtonInteractable(bool interactable)
    {
        // Includes every HighLightButton under the panel, so Close is locked along with the buy
        // buttons.
        var buttons = GetComponentsInChildren<HighLightButton>();
        if (buttons != null)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = interactable;
            }
        }
    }

    public void OnPurchaseStarted(string key)
    {
        // Callbacks for other IAP ids are ignored; only the visible button's label and icon are
        // swapped.
        if (_iapItem == null || _iapItem.iapID != key) return;
        isBuying = true;
        if (_buyNormal.activeSelf)
        {
            _buyNormalText.gameObject.SetActive(false);
            _buyNormalLoading.gameObject.SetActive(true);
        }
        if (_buyBlue.activeSelf)
        {
            _buyBlueText.gameObject.SetActive(false);
            _buyBlueLoading.gameObject.SetActive(true);
        }
        SetButtonInteractable(false);
    }

    public void OnPurchaseFinished(string key, MTPurchaseResult result)
    {
        if (_iapItem == null || _iapItem.iapID != key) return;
        isBuying = false;
        if (_buyNormal.activeSelf)
        {
            _buyNormalText.gameObject.SetActive(true);
            _buyNormalLoading.gameObject.SetActive(false);
        }
        if (_buyBlue.activeSelf)
        {
            _buyBlueText.gameObject.SetActive(true);
            _buyBlueLoading.gameObject.SetActive(false);
        }
        SetButtonInteractable(true);
        //弹出购买对话框
        PopupPanelManager.Current.ShowPurchasePromptBox(new PurchasePromptBoxInfo(result, _iapItem.iapID, null, null));
        
        // After Cancel or Failed the panel stays open; isBuying is already cleared, so Close is
        // not blocked.
        if (result != MTPurchaseResult.Cancel && result != MTPurchaseResult.Failed)
        {
            Close();
        }
    }
    #endregion
    
    /// <summary>
    /// Escape goes through Close, which does nothing while isBuying is set; true is still returned
    /// whenever the base allows escape.
    /// </summary>
    public override bool CanEscape()
    {
        if (base.CanEscape())
        {
            Close();
            return true;
        }
        return false;
    }
}

#endregion
