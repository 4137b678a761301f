/*
 * Popup whose level button closes it with an OK result and opens the start box for the next level;
 * its close path hides it with a Close result, and escape closes it only when no tutorial is
 * active.
 */
using UnityEngine;
using QuabeRex;

public class AddStarBox : PopupPanel 
{
    public override bool CanEscape ()
    {
        if(!TutorManager.isTutorAct())
        {
            this.OnClose ();
            return true;
        }
        return false;
    }

    protected override void OnShowEffectStart ()
    {
        base.OnShowEffectStart ();
    }

    public void OnLevelButtonClick () {
        PopupPanelManager.Current.HideAddStarBox (this, PopupPanelCloseType.OK);
        // Stays 0 when there is no game manager or user; otherwise CurrMaxLevel 12 gives 13.
        int level = 0;
        if(QuabeRex.Singleton<GameManager>.Instance != null && QuabeRex.Singleton<GameManager>.Instance.User != null)
        {
            level = QuabeRex.Singleton<GameManager>.Instance.User.CurrMaxLevel + 1;
        }
        PopupPanelManager.Current.ShowStartBox(level, PopupPanelWayType.Normal, ShowStartBoxReason.fromTask, null);
    }

    public void OnClose () {
        PopupPanelManager.Current.HideAddStarBox (this,PopupPanelCloseType.Close);
    }
}
