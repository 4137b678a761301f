/*
 * Popup that shows a prop being claimed, with its icon, name, description and amount taken from a
 * PropClaimInfo. Claiming and closing both only hide the box, with different close types; this
 * panel grants nothing itself.
 */
using UnityEngine;
using QuabeRex.Utils;
using UnityEngine.UI;

public class PropClaimBox : PopupPanel {
    public UITextLanguagePropName titleText;
    public UITextLanguagePropDes desText;
    public Text numText;

    public Image icon;

    PropClaimInfo _info;

    public void OnClaim()
    {

        // hide
        PopupPanelManager.Current.HidePropClaimBox(this, _info, PopupPanelWayType.Normal,PopupPanelCloseType.OK);
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HidePropClaimBox(this, _info,PopupPanelWayType.Normal,PopupPanelCloseType.Close);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }
        OnClose();
        return true;
    }

    protected override void OnShowEffectStart()
    {

        base.OnShowEffectStart();
        _info = _popupPanelAnimInfo.data as PropClaimInfo;

        numText.text = StringUtil.FormatXNum(_info.num);


        LangConfig config = LangConfig.Current;

       

        // 更新图片信息
        if (_info.type == 1)
        {

            StartPropType type = (StartPropType)_info.id;
            icon.sprite = AssetUtility.CreateStartPropImage(type);
            titleText.SetProp(type);
            desText.SetProp(type);

        }
        else if (_info.type == 2)
        {

            PropsType type = (PropsType)_info.id;
            icon.sprite = AssetUtility.CreateGamePropImage(type);
            titleText.SetProp(type);
            desText.SetProp(type);

        }

        ImageUtil.SetSizeAsSpriteNativeSize(icon);

    }
}
