/*
 * Popup that sells one gift package, using a DiamondPayItem taken from the popup data on show. It
 * picks one of three box artworks by the item's key, resolves the matching IAP item and fills in
 * the current and original prices. Purchase starts the store purchase with this popup as listener.
 * The callbacks act only on this item's ID: they swap the buttons for a spinning loading image,
 * and on finish they show the result prompt and hide the popup. The Purchasing flag blocks closing
 * and a second purchase while a purchase runs.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Purchase;
using QuabeRex;

public class CoinSaleFeatureGiftBoxPop : PopupPanel,MTPurchaseManagerPurchaseListener
{
    public GameObject newGift;
    public GameObject midGift;
    public GameObject oldGift;
    public Text Price1;
    public Text Price2;
    public Text OriginalPrice;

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
        // UpdateView must run before the tracking below, because it is what sets iapItem.
        UpdateView();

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
            // Spins the loading image by Speed degrees per second; e.g. Speed 360 gives one full
            // turn per second.
            lang.z += Time.deltaTime * Speed;
            LoadingImage.transform.localEulerAngles = lang;
        }
    }

    void UpdateView()
    {
        if (payItem.iapKey == "com.matchington.mansion.newpackage199")
        {
            newGift.SetActive(true);
            midGift.SetActive(false);
            oldGift.SetActive(false);
        }
        else if (payItem.iapKey == "com.matchington.mansion.newpackage499")
        {
            newGift.SetActive(false);
            midGift.SetActive(true);
            oldGift.SetActive(false);
        }
        else if (payItem.iapKey == "com.matchington.mansion.promotepackage1199")
        {
            newGift.SetActive(false);
            midGift.SetActive(false);
            oldGift.SetActive(true);
        }else
        {
            newGift.SetActive(false);
            midGift.SetActive(false);
            oldGift.SetActive(false);
        }
       
        iapItem = IAPConfig.Current.GetIAPItemByKey(payItem.iapKey);
        if (iapItem == null)
        {
            // With no IAP item, prices and title keep their previous values and Purchase does
            // nothing.
            return;
        }
        Title.langKeyTail = iapItem.iapKey;
        string iapID = IAPConfig.Current.GetIAPIDByItem(iapItem);
        string price = MTPurchaseManager.Instance.PriceStringOfItem(iapID);
        Price1.text = Price2.text = price;

        string originalIapId = payItem.originalPriceIapId;
        string butterflyPrice = MTPurchaseManager.Instance.PriceStringOfItem(originalIapId);
        // Falls back to the current price when the original-price ID yields no price string, so
        // both labels then show the same text.
        butterflyPrice = string.IsNullOrEmpty(butterflyPrice) ? price : butterflyPrice;
        OriginalPrice.text = butterflyPrice;
    }

    public void Close()
    {
        if (Purchasing)
        {
            return;
        }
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
        // Escape is reported as handled even when Close returned early because a purchase is
        // running.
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
        }
    }
    public void OnPurchaseFinished(string key, MTPurchaseResult result)
    {
        if (key == iapItem.iapID)
        {
            Purchasing = false;
            LoadingImage.gameObject.SetActive(false);
            ButtonContent.gameObject.SetActive(true);

            // The prompt and the hide happen for every result, not only for success.
            PopupPanelManager.Current.ShowPurchasePromptBox(new PurchasePromptBoxInfo(result, iapItem, null, null));
            PopupPanelManager.Current.HideSaleGiftBoxUI(this,PopupPanelCloseType.Close); 
        }
    }
}
