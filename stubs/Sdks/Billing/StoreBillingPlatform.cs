// Stand-in for the app store's billing: the purchase platform that MTPurchaseManager loads from its prefab
// "MTPurchaseManager/MTIPurchasePlatformItem". Nothing can be paid here, so every purchase answers cancelled,
// unless a test has called AnswerNextPurchasePaid. The store's product list (its localized prices) never arrives
// here, so a pack's price is the default that the game configured for it (MTIPurchasePlatformInfo, in cents).
// Compiled into src/Program.csproj because it derives from the game's MTIPurchasePlatform.
using System.Collections.Generic;
using System.Globalization;
using QuabeRex.Purchase;

public class StoreBillingPlatform : MTIPurchasePlatform
{
    private Dictionary<string, string> _paidReceipt;

    // For tests only (the game never calls it): the next purchase answers paid and hands on this receipt, the
    // store's extra data that PurchaseBillingHelper posts for the billing check ("channel", and the receipt id
    // under "purchaseToken" for "GooglePlay", else "orderId").
    public static void AnswerNextPurchasePaid(Dictionary<string, string> receipt)
    {
        FindObjectOfType<StoreBillingPlatform>()._paidReceipt = receipt ?? new Dictionary<string, string>();
    }

    public override string PriceStringOfItem(string key)
    {
        int cents;
        string currency;
        if (!PriceCentsAndCurrencyOfItem(key, out cents, out currency))
            return base.PriceStringOfItem(key);
        return string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", cents / 100.0, currency);
    }

    public override bool PriceCentsAndCurrencyOfItem(string key, out int cents, out string currency)
    {
        MTIPurchasePlatformItem item;
        if (_info == null || !_info.items.TryGetValue(key, out item))
            return base.PriceCentsAndCurrencyOfItem(key, out cents, out currency);
        cents = (int)item.defautPrice;
        currency = MTPurchaseManager.DEFAULT_PRICEOFITEM_CURRENCY;
        return true;
    }

    public override double PriceDoubleOfItem(string key)
    {
        int cents;
        string currency;
        return PriceCentsAndCurrencyOfItem(key, out cents, out currency) ? cents / 100.0 : base.PriceDoubleOfItem(key);
    }

    public override void PurchaseItem(string key)
    {
        InvokeOnPurchaseStarted(key);
        Dictionary<string, string> receipt = _paidReceipt;
        _paidReceipt = null;
        if (receipt != null)
            InvokeOnPurchaseFinished(key, receipt);
        else
            InvokeOnPurchaseCancelled(key);
    }
}
