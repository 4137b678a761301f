/*
 * Alert variant whose info adds a count and an icon. On show it displays them in the row holding
 * _num only when the count is positive and an icon is given; for example, num 0 hides the row.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Purchase;
using QuabeRex;

public class ConfirmBoxInfo : AlertInfo
{
    public int num;
    public Sprite icon;
}

public class ConfirmBox : Alert
{
    [SerializeField] private Text _num;
    [SerializeField] private Image _icon;

    private ConfirmBoxInfo _confirmBoxInfo = new ConfirmBoxInfo();

    protected override void OnShowEffectStart()
    {
        // The info is read from the popup data before the base show step runs.
        _confirmBoxInfo = _popupPanelAnimInfo.data as ConfirmBoxInfo;

        base.OnShowEffectStart();
        if (_confirmBoxInfo.num > 0 && _confirmBoxInfo.icon != null)
        {
            _num.text = _confirmBoxInfo.num.ToString();
            _icon.sprite = _confirmBoxInfo.icon;
            _num.transform.parent.gameObject.SetActive(true);
        }else{
            _num.transform.parent.gameObject.SetActive(false);
        }
    }
}
