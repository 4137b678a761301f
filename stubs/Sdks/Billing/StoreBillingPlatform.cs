// Stand-in for the app store's billing: the purchase platform that MTPurchaseManager loads from its prefab
// "MTPurchaseManager/MTIPurchasePlatformItem". Nothing can be paid here, so every purchase answers cancelled,
// unless a test has called AnswerNextPurchasePaid.
// Compiled into src/Program.csproj because it derives from the game's MTIPurchasePlatform.
using System.Collections.Generic;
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
