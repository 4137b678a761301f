/*
 * A queued action whose checker is registered at construction. The action stays queued until the
 * checker says the box should pop; only then does it unregister and return true, which stops later
 * actions.
 */
using UnityEngine;

public class OrderActionEvaluationBox : IOrderAction
{
    private EvaluationBoxAutoShowChecker _evalueBoxChecker;
    
    public OrderActionEvaluationBox()
    {
        _evalueBoxChecker = new EvaluationBoxAutoShowChecker();
        _evalueBoxChecker.Register();
    }

    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.EvaluationBox;
    }

    public bool Execute() {
        if (_evalueBoxChecker == null)
            return false;
        if(_evalueBoxChecker.ShouldPopupBox()){
            OrderActionManager.UnRegisterAction(this);
            return true;
        }
        return false;
    }
}
