// Stand-in for the app store's billing: the purchase platform that MTPurchaseManager loads from its prefab
// "MTPurchaseManager/MTIPurchasePlatformItem". Nothing can be paid here, so every purchase answers cancelled.
// Compiled into src/Program.csproj because it derives from the game's MTIPurchasePlatform.
using QuabeRex.Purchase;

public class StoreBillingPlatform : MTIPurchasePlatform
{
    public override void PurchaseItem(string key)
    {
        InvokeOnPurchaseStarted(key);
        InvokeOnPurchaseCancelled(key);
    }
}
