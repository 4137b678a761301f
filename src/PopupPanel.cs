using System;
using UnityEngine;

public class PopupPanel : MonoBehaviour
{
    public Transform mainContent;

    protected PopupPanelAnimInfo _popupPanelAnimInfo;

    protected virtual void Awake()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnDestroy()
    {
        throw new NotImplementedException();
    }

    public virtual bool CanEscape()
    {
        throw new NotImplementedException();
    }

    public virtual void BoxOverlayClick()
    {
        throw new NotImplementedException();
    }

    public bool IsHide()
    {
        throw new NotImplementedException();
    }

    public bool IsShowOrHide()
    {
        throw new NotImplementedException();
    }

    protected void HidePopupPanel(PopupPanelAnimInfo animInfo)
    {
        throw new NotImplementedException();
    }

    protected virtual PopupEffectType GetEffectTypeByWayType(PopupPanelWayType wayType)
    {
        throw new NotImplementedException();
    }

    protected virtual void OnShowEffectStart()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnShowEffectDone()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnHideEffectStart()
    {
        throw new NotImplementedException();
    }

    protected virtual void OnHideEffectDone()
    {
        throw new NotImplementedException();
    }

    protected virtual void PlayShowEffectSound()
    {
        throw new NotImplementedException();
    }

    protected virtual void PlayHideEffectSound()
    {
        throw new NotImplementedException();
    }
}
