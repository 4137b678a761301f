using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every box that PopupPanelManager shows. Boxes show at once (no animation); a hide's
/// effect takes a frame, then the box is hidden and destroyed. The back key reaches a shown box
/// through CanEscape (EscapeTraverse).
/// </summary>
public class PopupPanel : MonoBehaviour, IEscape
{
    private enum State { Hidden, Showing, Shown, Hiding }

    public Transform mainContent;

    protected PopupPanelAnimInfo _popupPanelAnimInfo;

    private State _state = State.Hidden;

    protected virtual void Awake()
    {
        // A shown box owns the dimming overlay behind it; a click on the overlay goes to the box.
        UIBoxOverlayInfo overlayInfo = GetComponent<UIBoxOverlayInfo>();
        if (overlayInfo == null)
            overlayInfo = gameObject.AddComponent<UIBoxOverlayInfo>();
        overlayInfo.BoxOverlayClick = BoxOverlayClick;
    }

    protected virtual void OnDestroy()
    {
        if (PopupPanelManager.Current != null)
            PopupPanelManager.Current.OnPanelDestroyed(this);
    }

    public virtual bool CanEscape()
    {
        return _state == State.Shown;
    }

    public virtual void BoxOverlayClick()
    {
    }

    public bool IsHide()
    {
        return _state == State.Hiding || _state == State.Hidden;
    }

    public bool IsShowOrHide()
    {
        return _state == State.Showing || _state == State.Hiding;
    }

    public void ShowPopupPanel(PopupPanelAnimInfo animInfo)
    {
        _popupPanelAnimInfo = animInfo;
        _state = State.Showing;
        gameObject.SetActive(true);
        PlayShowEffectSound();
        OnShowEffectStart();
        _state = State.Shown;
        OnShowEffectDone();
    }

    public void Hide()
    {
        HidePopupPanel(_popupPanelAnimInfo);
    }

    protected void HidePopupPanel(PopupPanelAnimInfo animInfo)
    {
        if (IsHide())
            return;
        _state = State.Hiding;
        PlayHideEffectSound();
        OnHideEffectStart();
        // The hide ends after its effect, a frame on; a box put aside (inactive) ends at once.
        if (gameObject.activeInHierarchy)
            StartCoroutine(EndHide());
        else
            EndHideNow();
    }

    private IEnumerator EndHide()
    {
        yield return null;
        EndHideNow();
    }

    private void EndHideNow()
    {
        _state = State.Hidden;
        OnHideEffectDone();
        // Deactivated first, so the overlay stops counting the box before it is destroyed.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    protected virtual PopupEffectType GetEffectTypeByWayType(PopupPanelWayType wayType)
    {
        return PopupEffectType.NONE;
    }

    protected virtual void OnShowEffectStart()
    {
    }

    protected virtual void OnShowEffectDone()
    {
    }

    protected virtual void OnHideEffectStart()
    {
    }

    protected virtual void OnHideEffectDone()
    {
    }

    protected virtual void PlayShowEffectSound()
    {
    }

    protected virtual void PlayHideEffectSound()
    {
    }
}
