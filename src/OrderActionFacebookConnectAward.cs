/*
 * A queued action that shows the first-login reward box only when every helper exists, the user is
 * logged in to Facebook and the reward is still claimable. It never unregisters itself.
 */
using UnityEngine;
public class OrderActionFacebookConnectAward : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.FacebookConnectAward;
    }

    public bool Execute() {
        if (FacebookHelper.Instance != null
            && GameManager.Instance.User != null && 
            PopupPanelManager.Current != null &&
            FacebookHelper.Instance.IsLoggedIn &&
            GameManager.Instance.User.CouldReward1stConnGift()) {
            PopupPanelManager.Current.ShowFB1stLoginAwardBox();
            return true;
        }
        return false;
    }
}
