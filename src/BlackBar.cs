/*
 * Shows and hides a cutscene bar panel. The skip button is shown or hidden along with it, and each
 * child UIElementEffect plays its show or hide animation after the base call.
 */
using UnityEngine;

public class BlackBar : ContentUIBase<BlackBar>
{
    private UIElementEffect[] _elementEffects;

    void Awake()
    {
        _elementEffects = gameObject.GetComponentsInChildren<UIElementEffect>();
        _content.SetActive(false);
    }

    public override void Show()
    {
        // Without a block-type cutscene the call does nothing, so neither the skip button nor the
        // animations appear.
        if (!CutsceneManager.Current.Has(CutsceneStartType.Block))
            return;

        if (SkipButton.Current != null)
            SkipButton.Current.Show();

        base.Show();

        foreach (var effect in _elementEffects)
            effect.ShowAnim();
    }

    public override void Hide()
    {
        if (SkipButton.Current != null)
            SkipButton.Current.Hide();

        base.Hide();
        _content.SetActive(true);

        foreach (var effect in _elementEffects)
            effect.HideAnim();
    }
}
