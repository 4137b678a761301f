/*
 * Quit confirmation popup. Continue and Escape hide it with the Close type, while Quit calls
 * GameManager.QuitGame.
 */
using UnityEngine;

public class GameQuitComfirmBox : PopupPanel
{
    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }

        // Escape counts as choosing to continue, never as quitting.
        OnContinueClick();
        return true;
    }

    public void OnContinueClick()
    {
        PopupPanelManager.Current.HideQuitGameConfirmBox(this, PopupPanelCloseType.Close);
    }

    public void OnQuitClick()
    {
        GameManager.QuitGame();
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        
    }
}
