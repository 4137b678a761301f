/*
 * A shop entry for the saving-pot activity. InitSavePot picks the pig animation from the pot
 * state, the speech text from the saving state, and shows the saved amount and price on either the
 * active or the grayed buy button. activityIsOpen swaps those buttons whenever the activity status
 * changes, and Update shows the countdown while it is open. OnBuy breaks the pot through the
 * controller before the purchase starts.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Purchase;
using Spine.Unity;
public class DiamondShopItemSavePot : DiamondShopItem
{
    public Text SpeakBubbleText;
    public Text TimeText;

    public string SpineName1;
    public string SpineName2;
    public string SpineName3;
    public string SpineName4;
    public string SpineName5;
    public string Context1;
    public string Context2;


    SaveMoneyActivityController controller;
    public GameObject buyButton;
    public GameObject buyButtonGray;

    SkeletonGraphic SpeakBubbleSpine;

    /// <summary>
    /// The getter has a side effect: on a status change it swaps the active and gray buy buttons.
    /// _activityIsOpen starts false, so a closed activity on first read leaves the buttons as they
    /// are.
    /// </summary>
    bool activityIsOpen
    {
        get
        {
            var isOpen = controller.GetActivityStatus() == ActivityStatus.Started;
            if(_activityIsOpen != isOpen)
            {
                if(isOpen)
                {
                    buyButton.SetActive(true);
                    buyButtonGray.SetActive(false);
                }else{
                    buyButton.gameObject.SetActive(false);
                    buyButtonGray.SetActive(true);
                }
                _activityIsOpen = isOpen;
            }
            return _activityIsOpen;
        }
    }
    private bool _activityIsOpen = false;

    public void InitSavePot(SaveMoneyActivityController saveMoneyActivityController)
    {
        controller = saveMoneyActivityController;

        // Stays empty when the pig state matches no case; the full label shows only in state5.
        var spineName = string.Empty;
        var context = string.Empty;
        var full = transform.Find("FullLabel").gameObject;
        full.SetActive(false);

        switch(saveMoneyActivityController.GetSaveMoneyPigState())
        {
            case SaveMoneyPigState.state1:
                spineName = SpineName1;
                break;            
            case SaveMoneyPigState.state2:
                spineName = SpineName2;
                break;
            case SaveMoneyPigState.state3:
                spineName = SpineName3;
                break;
            case SaveMoneyPigState.state4:
                spineName = SpineName4;
                break;
            case SaveMoneyPigState.state5:
                spineName = SpineName5;
                full.SetActive(true);
                break;
        }

        switch(saveMoneyActivityController.GetSaveMoneyState())
        {
            case SaveMoneyState.NotReachMininum:
                context = Context1;
                break;            
            case SaveMoneyState.ReceiveMininumButNotFull:
            case SaveMoneyState.Full:
                context = Context2;
                break;
        }

        // The pig spine is instantiated once per entry and reused on later InitSavePot calls.
        if(SpeakBubbleSpine == null)
        {
            var go = UnityEngine.Object.Instantiate(controller.GetPigSpinePrefab());
            SpeakBubbleSpine = go.GetComponent<SkeletonGraphic>();
            SpeakBubbleSpine.transform.SetParent(transform.Find("PigSpineParent"));
            SpeakBubbleSpine.transform.localScale = Vector3.one;
            SpeakBubbleSpine.transform.localPosition = Vector3.zero;
            SpeakBubbleSpine.transform.localEulerAngles = Vector3.zero;
        }
        SpeakBubbleSpine.AnimationState.SetAnimation(0, spineName, false);
        SpeakBubbleText.text = LangConfig.Current.GetLangByKey(context);

        Text text = transform.Find ("Num/NumText").GetComponent<Text> ();
        text.text = StringUtil.FormatNum (saveMoneyActivityController.GetMoney(), 6);


        // While the minimum has not been reached, the blue content with the price is shown instead
        // of the normal content.
        if(activityIsOpen)
        {
            var IsLimit = saveMoneyActivityController.GetSaveMoneyState() == SaveMoneyState.NotReachMininum;

            buyButton.transform.Find("Enable/Content").gameObject.SetActive(!IsLimit);
            buyButton.transform.Find("Enable/ContentBlue").gameObject.SetActive(IsLimit);

            if(IsLimit)
            {
                var text2 = buyButton.transform.Find("Enable/ContentBlue/Text").GetComponent<Text>();
                text2.text = MTPurchaseManager.Instance.PriceStringOfItem(_iapID);
            }
        }
        // The gray button's price is set whether or not the activity is open.
        var text3 = buyButtonGray.transform.Find("Enable/Content/Text").GetComponent<Text>();
        text3.text = MTPurchaseManager.Instance.PriceStringOfItem(_iapID);

        icon.gameObject.SetActive(false);
        Text_name.langKeyTail = SaveMoneyActivityController.IAP_KEY;
        
    }

    /// <summary>
    /// Starts at -1 so the first frame always writes the countdown text.
    /// </summary>
    int lastFrameLeftTime = -1;
    void Update()
    {
        if(controller == null)
        {
            return;
        }
        if(!activityIsOpen)
        {
            return;
        }

        // Time left minus this frame's delta, rounded up and clamped at 0: 12.5 with a delta of
        // 0.02 gives 12.48, shown as 13. The text is rewritten only when the whole second changes.
        var leftTime = (float)controller.GetUserModel().timeLeft;
        leftTime -= Time.deltaTime;
        var leftInt = Mathf.CeilToInt(leftTime);
        if(leftInt < 0)
            leftInt = 0;

        if(leftInt != lastFrameLeftTime)
        {
			TimeText.text = UserInfo.FormatUnlimitedTime (leftInt);
            lastFrameLeftTime = leftInt;
        }
    }

    /// <summary>
    /// IsBuying is set before the pot is broken; the first callback starts the purchase with this
    /// entry as listener, and the other two callbacks clear IsBuying.
    /// </summary>
    public override void OnBuy () {
        Tracker.Instance.Track("shop",new string[]{"BuyItem", _paySourceVia.ToString(), _iapID, _iapKey});

        DiamondShopBox.IsBuying = true;
        controller.BreakSavePot(0, ()=>{
            MTPurchaseManager.Instance.PurchaseItem (_iapID, _paySourceVia.ToString(), this);
        }, ()=>{
            DiamondShopBox.IsBuying = false;
        }, ()=>{
            DiamondShopBox.IsBuying = false;
        }, null);
    }
}
