/*
 * Popup shown during play that displays levelLog.bombGenerateCountForEventC for the current level
 * and sends tracker codes "0" on show, "1" on keep playing and "2" on close. Only the close path
 * also fires CLOSE_EVENT for listeners, and both buttons ignore input while IsShowOrHide is true.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class BalloonCollectPromptAddFive : PopupPanel
{
    public const string CLOSE_EVENT = "BalloonCollectPromptAddFive_CLOSE_EVENT";

    [SerializeField]
    private Text _textCountCollected;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        _textCountCollected.text = LevelController.Current.levelLog.bombGenerateCountForEventC.ToString();

        Tracker.Instance.TrackBalloonKeepPlay("0");
    }

    public void KeepPlaying()
    {
        if (IsShowOrHide())
            return;

        PopupPanelManager.Current.HideBalloomPromptAddFive(this);
        Tracker.Instance.TrackBalloonKeepPlay("1");
    }

    public void OnClose()
    {
        if (IsShowOrHide())
            return;

        PopupPanelManager.Current.HideBalloomPromptAddFive(this);
        QuabeRex.EventManager.ExecuteEvent(CLOSE_EVENT);
        Tracker.Instance.TrackBalloonKeepPlay("2");

    }
}
