/*
 * Popup that sells a graded coin gift box, using a DiamondPayItem read from the popup data on
 * show. It chooses a background by grade, resolves the IAP item by ID, and lays out the price, the
 * original price and the award items. Views, closes, purchase starts and results are reported
 * through the payment-wall notify calls, alongside Tracker events. The purchase-listener callbacks
 * for this item's ID set and clear a Purchasing flag, which blocks Close and repeat purchases
 * while the loading image spins.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Purchase;
using QuabeRex;

public class CoinSaleGiftBoxPop : PopupPanel, MTPurchaseManagerPurchaseListener
{
    public Text Price1;
    public Text Price2;
    public Text OriginalPrice;
	public GameObject[] GiftBg;
    public Text UnlimiLife;
    public Image UnlimiLifeImage;
    public Text Gold;
    public GameObject ItemGameObject;
    public Image ItemIcon;
    public Text ItemText;

    private DiamondPayItem payItem;
    private IAPItem iapItem;
    public GameObject LoadingImage;
    public GameObject ButtonContent;
    private bool Purchasing;
    public float Speed;
	public string sourse;
    public UITextLanguage Title;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        payItem = _popupPanelAnimInfo.data as DiamondPayItem;
        sourse = _popupPanelAnimInfo.trackV4;
        LoadingImage.gameObject.SetActive(false);
        ButtonContent.SetActive(true);
        Purchasing = false;
        UpdateView();
        ScientificRevenueManager.NotifyPaymentWallViewed(payItem.srAdKey, sourse);
        if (iapItem != null)
        {
            Tracker.Instance.Track("giftBox", new string[] { "BoxShow", sourse, iapItem.iapKey, iapItem.iapID });
        }
    }

    void Update()
    {
        if (LoadingImage.activeSelf)
        {
            var lang = LoadingImage.transform.localEulerAngles;
            lang.z += Time.deltaTime * Speed;
            LoadingImage.transform.localEulerAngles = lang;
        }
    }

    void UpdateView()
    {
        int giftBgIndex = 0;
        // Grades 0 and 1 use background 0, grades 2 to 5 use Grade - 1 (e.g. 3 gives 2), and any
        // other grade uses 4; only that index in GiftBg is activated, so a shorter array shows
        // none.
        switch (payItem.Grade)
        {
            case 0:
            case 1:
                giftBgIndex = 0;
                break;
            case 2:
            case 3:
            case 4:
            case 5:
                giftBgIndex = payItem.Grade - 1;
                break;
            default:
                giftBgIndex = 4;
                break;
        }

        for (int i = 0; i < GiftBg.Length; i++)
        {
            GiftBg[i].SetActive(i == giftBgIndex);
        }
        
        iapItem = IAPConfig.Current.GetIAPItemByID(payItem.iapId);
        // Unlike the price fields, the title key is set even when the IAP item is not found.
        Title.langKeyTail = payItem.iapKey;
        if (iapItem == null)
        {
            return;
        }
        string iapID = iapItem.iapID;
        string price = MTPurchaseManager.Instance.PriceStringOfItem(iapID);
        Price1.text = Price2.text = price;

        string originalPriceString = payItem.GetOriginalPriceString();
        originalPriceString = string.IsNullOrEmpty(originalPriceString) ? price : originalPriceString;
        OriginalPrice.text  = originalPriceString;

        var awardItems = iapItem.awardItems;
        // The generic item slot starts hidden and is shown only for an award that is neither
        // diamonds nor unlimited energy; with several such awards, the last one fills the slot.
        ItemGameObject.SetActive(false);
        for (int i = 0; i < awardItems.Count; i++)
        {
            SystemAwardItem item = awardItems[i];
            if (item.type == SysteItemType.Diamond)
            {
                Gold.text = item.numToString();
                Gold.resizeTextForBestFit = true;
            }
            else if(item.type == SysteItemType.UnlimitEnergy)
            {
                UnlimiLifeImage.sprite = AssetUtility.CreateSystemItem(SysteItemType.UnlimitEnergy, null);
                UnlimiLifeImage.SetNativeSize();
                UnlimiLife.text = item.numToString();
                UnlimiLife.resizeTextForBestFit = true;
            }
            else
            {
                ItemGameObject.SetActive(true);
                ItemIcon.sprite = AssetUtility.CreateSystemItem(item.type, item.subType);
                ItemIcon.SetNativeSize();
                ItemText.text = item.numToString();
                ItemText.resizeTextForBestFit = true;
            }
        }
    }

    public void Close()
    {
        if (Purchasing)
        {
            return;
        }
        // The payment wall hears about the close only when Close gets past the Purchasing guard.
        ScientificRevenueManager.NotifyPaymentWallClosed();
        PopupPanelManager.Current.HideSaleGiftBoxUI(this,PopupPanelCloseType.Close);
    }

    public void Purchase()
    {
        if (Purchasing)
        {
            return;
        }

        if (iapItem != null)
        {
            Tracker.Instance.Track("giftBox", new string[] { "GiftBuy", sourse, iapItem.iapKey, iapItem.iapID });
            MTPurchaseManager.Instance.PurchaseItem(iapItem.iapID, PaySourceVia.GiftBox.ToString(), this);
        }
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }
        Close();
        return true;
    }

    public void OnPurchaseStarted(string key)
    {
        if (key == iapItem.iapID)
        {
            Purchasing = true;
            LoadingImage.gameObject.SetActive(true);
            ButtonContent.gameObject.SetActive(false);

            ScientificRevenueManager.makeAPurchase(payItem.srAdKey, key);
        }
    }
    public void OnPurchaseFinished(string key, MTPurchaseResult result)
    {
        if (key == iapItem.iapID)
        {
            // Purchasing is cleared before Close is called, because Close returns early while the
            // flag is set.
            Purchasing = false;
            LoadingImage.gameObject.SetActive(false);
            ButtonContent.gameObject.SetActive(true);

            PopupPanelManager.Current.ShowPurchasePromptBox(new PurchasePromptBoxInfo(result, iapItem, null, null));
            Close(); 

            // Only the Finished result counts as success; every other result is reported as an
            // abort.
            if (result == MTPurchaseResult.Finished)
                ScientificRevenueManager.receivePurchaseSuccess(key);
            else
                ScientificRevenueManager.receivePurchaseAbort(key);
        }
    }
}
