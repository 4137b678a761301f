using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alert box: shows the AlertInfo passed in the panel's data; each button closes it, then runs its
/// handler.
/// </summary>
public class Alert : PopupPanel
{
    [SerializeField] private Text _content;
    [SerializeField] private GameObject _okButton;
    [SerializeField] private GameObject _cancelButton;
    [SerializeField] private GameObject _closeButton;

    protected AlertInfo _alertInfo;

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        _alertInfo = _popupPanelAnimInfo.data as AlertInfo;
        if (_content != null && _alertInfo != null)
        {
            _content.text = _alertInfo.content;
        }
    }

    /// <summary>
    /// Close: the close button only; OK: the OK button only; CloseOK: both.
    /// </summary>
    public void ShowButtons(AlertType alertType)
    {
        _okButton.SetActive(alertType != AlertType.Close);
        _cancelButton.SetActive(false);
        _closeButton.SetActive(alertType != AlertType.OK);
    }

    public void OnEnsure()
    {
        Close(_alertInfo == null ? null : _alertInfo.onEnsure);
    }

    public void OnCancel()
    {
        Close(_alertInfo == null ? null : _alertInfo.onCancel);
    }

    public void OnClose()
    {
        Close(_alertInfo == null ? null : _alertInfo.onClose);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;
        Close(_alertInfo == null ? null : _alertInfo.escapeEvent);
        return true;
    }

    private void Close(Action handler)
    {
        PopupPanelManager.Current.HideBox(this);
        if (handler != null)
            handler();
    }
}
