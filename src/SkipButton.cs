/*
 * Button that skips the current blocking cutscene and tracks each skip, ignoring clicks that come
 * within _interval seconds (0.5 by default) of the last accepted one. Show plays the element's
 * show effect and re-enables the button, Hide plays the hide effect, and Awake hides it at
 * startup.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using System.Linq;

public class SkipButton : ContentUIBase<SkipButton>
{
    private UIElementEffect _UIElementEffect;

	private float _lastTime = 0;
    [SerializeField]
    private float _interval = 0.5f;

    public void OnClick()
    {
        // _lastTime starts at 0, so a click is accepted only once game time passes the interval.
        if ((Time.time - _lastTime) > _interval)
        {
            CinemaDirector.Cutscene cutscene = CutsceneManager.Current.Get(CutsceneStartType.Block);
            cutscene.Skip();
            
            Tracker.Instance.Track("skip");
            _lastTime = Time.time;
        }
    }

    public override void Show()
    {
        base.Show();
        _UIElementEffect.ShowAnim();

        SetInteractable(true);
    }

    public override void Hide()
    {
        base.Hide();
        _UIElementEffect.HideAnim();
    }

    public void SetInteractable(bool interactable)
    {
        var button = this.GetComponent<Button>();
        button.interactable = interactable;
    }


    void Awake()
    {

        _UIElementEffect = this.gameObject.GetComponent<UIElementEffect>();

        Hide();
    }
}
