using QuabeRex.Utils;

public class PurchaseBillingItem
{
    public string iapKey;
    public string message;

    /// <summary>
    /// The receipt's id in the store's message: Google Play's purchaseToken (its orderId may be
    /// gone once the item is consumed), any other store's orderId.
    /// </summary>
    public static string GetReceiptIdByMessageJson(MTJSONObject messageJson, string channel)
    {
        if (messageJson == null)
            return string.Empty;
        return messageJson.GetString(channel == "GooglePlay" ? "purchaseToken" : "orderId", string.Empty);
    }
}
