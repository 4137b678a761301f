using System;
using QuabeRex.Utils;

public class PurchaseBillingItem
{
    public string iapKey;
    public string message;

    public static string GetReceiptIdByMessageJson(MTJSONObject messageJson, string channel)
    {
        throw new NotImplementedException();
    }
}
