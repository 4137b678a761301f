/*
 * Popup that sells a start prop or an in-game prop for cash, reading its PropBuyInfo from the
 * panel animation data when shown. OnShowEffectStart must run before OnBuyItem or OnClose, since
 * it sets _info and the price entry they read. A purchase the player cannot afford opens the
 * diamond shop and hides this box in recover mode. Any other exit first reopens the level start
 * box when that was the caller, then hides.
 */
using UnityEngine;
using QuabeRex.Utils;
using UnityEngine.UI;

public class PropBuyBox : PopupPanel {
    public UITextLanguagePropName titleText;
    public UITextLanguagePropDes desText;
    public Text numText;
    public Text buttonText;
    public UITextLanguagePropNameBuy buyName;
    public Image icon;

    PropBuyInfo _info;

    PropItem _propPayItem;


    public void OnBuyItem()
    {
        UserModel user = QuabeRex.Singleton<GameManager>.Instance.User;

        // Equal cash is enough; only a price above the balance sends the player to the shop, which
        // receives this box's info and type.
        if (_propPayItem.price > user.Cash) {

            PopupPanelManager.Current.ShowDiamondShopBox(new DiamondShopBoxInfo(PaySourceVia.BuyPropItem, _info, typeof(PropBuyBox), "Coins"));
            PopupPanelManager.Current.HidePropBuyBox( this, _info, PopupPanelWayType.Recover, PopupPanelCloseType.Goto);
            return;
        }
        // buy logic

        string itemId = UserModel.GetSystemId((SysteItemType)_propPayItem.type, _propPayItem.id);

        user.ReduceCash(_propPayItem.price, UseCashSourceType.PropBuy, itemId.ToString());
        // Type 1 items are start props; every other type is granted as an in-game prop.
        if (_propPayItem.type == 1) {

            user.AddStartProp((StartPropType)_propPayItem.id, _propPayItem.num, TrackGotSource.PropBuyBox);
		}
		else{

            user.AddProp((PropsType)_propPayItem.id, _propPayItem.num, TrackGotSource.PropBuyBox);
		}


        // revert popupbox
        if (_info.backType == typeof(LevelStart)) {
            // Reopens the start box for the same level before hiding, so the player returns to
            // where the purchase began.
            PopupPanelManager.Current.ShowStartBox(LevelStart.LevelId, PopupPanelWayType.Recover, ShowStartBoxReason.keepSameReason);
        }

        // hide
        PopupPanelManager.Current.HidePropBuyBox(this, _info, PopupPanelWayType.Normal, PopupPanelCloseType.OK);
    }

    public void OnClose()
    {
        if (_info.backType == typeof(LevelStart)) {
            PopupPanelManager.Current.ShowStartBox(LevelStart.LevelId, PopupPanelWayType.Recover, ShowStartBoxReason.keepSameReason);
        }
        PopupPanelManager.Current.HidePropBuyBox(this, _info,PopupPanelWayType.Normal,PopupPanelCloseType.Close);
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }
        // Escape acts like the close button whenever the base allows it.
        OnClose();
        return true;
    }

    protected override void OnShowEffectStart()
    {

        base.OnShowEffectStart();
        _info = _popupPanelAnimInfo.data as PropBuyInfo;


        _propPayItem = PropConfig.Current.GetPropPayItem(_info.id, _info.type);


        numText.text = StringUtil.FormatXNum(_propPayItem.num);


        LangConfig config = LangConfig.Current;
        buttonText.text = StringUtil.FormatNum(_propPayItem.price, 6);


        // 更新图片信息
        if (_info.type == 1) {

            StartPropType type = (StartPropType)_info.id;
            icon.sprite = AssetUtility.CreateStartPropImage(type);
            desText.SetProp(type);
            titleText.SetProp(type);
            buyName.SetProp(type);

        } else if (_info.type == 2) {

            PropsType type =  (PropsType)_info.id;
            icon.sprite = AssetUtility.CreateGamePropImage(type);
            desText.SetProp(type);
            titleText.SetProp(type);
            buyName.SetProp(type);
			
		}else{

            // Types other than 1 and 2 are only logged; the icon and texts keep whatever they
            // held.
            MTDebug.LogError("[PropBuyBox] init info = " + _info.DebugLog());
		}


        ImageUtil.SetSizeAsSpriteNativeSize(icon);
    }
}
