/*
 * Confirmation popup whose close and OK buttons both just hide it through the popup manager.
 * Escape does the same unless the base refuses.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class FacebookConnectedBox : PopupPanel
{
	public void OnClose()
	{
		PopupPanelManager.Current.HideFacebookConnectedBox(this);
	}

	public void OnOk()
	{
		PopupPanelManager.Current.HideFacebookConnectedBox(this);
	}

	public override bool CanEscape()
	{
		if (!base.CanEscape())
		{
			return false;
		}
        
        OnClose();
		return true;
	}
}
