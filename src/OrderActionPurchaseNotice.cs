/*
 * A queued action that walks the pending purchase results and shows a success prompt for the first
 * successful result whose item exists in the IAP config.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Purchase;


public class OrderActionPurchaseNotice : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.Purchase;
    }

    public bool Execute() {
        PurchaseBillingHelper helper = PurchaseBillingHelper.Instance;
        IAPConfig config = IAPConfig.Current;
        if (helper != null && config != null) {
            PurchaseResult result = helper.GetFristPurchaseResult(false);

            // Results with a non-zero code or an unknown item are removed and the next one is
            // fetched. The loop therefore ends on null or on the first showable result, and that
            // result is not removed here.
            while (result != null) {
                if (result.code == 0) {
                    IAPItem item = config.GetIAPItemByID(result.iapKey);
                    if (item != null) {
                        PopupPanelManager.Current.ShowPurchasePromptBox(new PurchasePromptBoxInfo(MTPurchaseResult.Succ, 
                            item, null, null));
                        return true;
                    }else {
                        helper.RemovePurchaseResult(result);
                    }
                } else {
                    helper.RemovePurchaseResult(result);
                }
                result = helper.GetFristPurchaseResult(false);
            }
        }
        return false;
    }
}
