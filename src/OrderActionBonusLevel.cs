/*
 * A one-shot queued action that unregisters itself, asks the bonus manager to check its state and
 * always reports that it ran.
 */
using UnityEngine;

public class OrderActionBonusLevel : IOrderAction 
{
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.BonusLevel;
    }

    public bool Execute() {
        OrderActionManager.UnRegisterAction(this);
        BonusDataManager.Instance.CheckBonusState();
        return true;
    }
}
