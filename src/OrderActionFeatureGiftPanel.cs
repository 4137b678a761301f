/*
 * A one-shot queued action that unregisters itself and reports whether the feature gift panel was
 * shown.
 */
using UnityEngine;

public class OrderActionFeatureGiftPanel : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.FeatureGiftPanel;
    }

    public bool Execute() {
        OrderActionManager.UnRegisterAction(this);
        return FeatureGiftEntry.CheckShow();
    }
}
