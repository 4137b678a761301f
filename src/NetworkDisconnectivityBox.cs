/*
 * A popup that closes itself through the popup manager whenever the base panel allows an escape.
 */
using UnityEngine;

public class NetworkDisconnectivityBox : PopupPanel
{
    public override bool CanEscape() {
        if (!base.CanEscape())
            return false;
        OnClose();
        return true;
    }
    public void OnClose() {
        PopupPanelManager.Current.HideNetworkDisconnectivityBox(this);
    }
}
