using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Alert box: shows the AlertInfo passed in the panel's data.
/// </summary>
public class Alert : PopupPanel
{
    [SerializeField] private Text _content;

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
}
