/*
 * A one-shot queued action that unregisters itself and reports whether a new diamond shop gift was
 * shown.
 */
using UnityEngine;

public class OrderActionGiftPanel : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.GiftPanel;
    }

    public bool Execute() {
        OrderActionManager.UnRegisterAction(this);
        return DiamondShopBox.CheckNewGift(true);
    }
}
