/*
 * Shows the result of an in-app purchase and applies it to the player. Each time the popup starts
 * showing, OnShowEffectStart clears the flight and delay state and passes the panel data to
 * UpdateInfo. UpdateInfo fills either the success view or the failed view, then calls
 * UpdatePurchaseResult. On success, UpdatePurchaseResult grants the awards, saves, and puts delay
 * entries on the gold and energy views. On failure, it removes one failed stored result.
 * OnContinue, which CanEscape also calls, removes those delay entries, flies the award icons, and
 * hides the box.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex;
using Spine;
using QuabeRex.Actions;
using UnityEngine;
using UnityEngine.UI;

using Spine.Unity;
using QuabeRex.Purchase;

public class PurchasePromptBox : PopupPanel 
{
    public GameObject failedView;
    public GameObject succView;
    public Image succIcon;
    public UITextLanguage succName;
    public Button succButton;
    public UITextLanguage failedTitle;
    public UITextLanguage failedDes;
    public UITextLanguage failedButton;

    private PurchasePromptBoxInfo _info;

    public GameObject infoItem;


    private Dictionary<SystemAwardItem, FlyProp> flyDic;
    private bool _coldIsFlying;
    private PropertyViewDelayInfo<int> _goldDelayInfo;
    private PropertyViewDelayInfo<EnergyStruct> _EnergyDelayInfo;
    public void UpdateInfo(PurchasePromptBoxInfo info)
    {
        this._info = info;
        if (info.type == MTPurchaseResult.Success)
        {
            // Keeps the icon's width and sets its height from the sprite's aspect ratio. For
            // example, a 200-wide icon showing a 100x150 sprite becomes 200x300. If no sprite is
            // created, the icon keeps its old sprite and size.
            var sprite = AssetUtility.CreateIconImage(info.item.icon);
            if (sprite != null)
            {
                float width = sprite.rect.width;
                float height = sprite.rect.height;

                RectTransform rectTransform = succIcon.GetComponent<RectTransform>();

                float rectTransformWidthHeight = rectTransform.sizeDelta.x;

                rectTransform.sizeDelta = new Vector2(rectTransformWidthHeight, rectTransformWidthHeight * height / width);

                succIcon.sprite = sprite;
            }

            var list = info.item.awardItems;

            // infoItem is the template row. It is hidden first, the first award reuses it by
            // activating it, and each later award clones it under the same parent because it is
            // active by then.
            flyDic = new Dictionary<SystemAwardItem, FlyProp>();
            infoItem.SetActive(false);
            for (int i = 0; i < list.Count; i++)
            {
                SystemAwardItem awardItem = list[i];

                GameObject go = null;

                if(infoItem.activeSelf)
                {
                    go = Instantiate(infoItem, infoItem.transform.parent);
                }else
                {
                    infoItem.SetActive(true);
                    go = infoItem;
                }
                
                // Each award item is keyed to the FlyProp in its row, which OnContinue flies
                // later. Dictionary.Add throws if an equal key is already present.
                flyDic.Add(awardItem, go.GetComponentInChildren<FlyProp>());


                // GetComponentInChildren returns the first Image found, including one on the row
                // itself. The lookup further down gets this same Image.
                Image icon = go.GetComponentInChildren<Image>();
                icon.sprite = AssetUtility.CreateSystemItem(awardItem.type, awardItem.subType);
                icon.SetNativeSize();


                Transform goldText = go.transform.Find("GoldText");
                Transform itemText = go.transform.Find("ItemText");


                // Diamond counts go in GoldText and every other type goes in ItemText. Only the
                // chosen one stays active.
                bool isDiamond = awardItem.type == SysteItemType.Diamond;
                goldText.gameObject.SetActive(isDiamond);
                itemText.gameObject.SetActive(!isDiamond);

                Transform t = isDiamond ? goldText : itemText;
                var text = t.GetComponent<Text>();
                text.text = awardItem.numToString();
                text.resizeTextForBestFit = true;

                var image = go.GetComponentInChildren<Image>();

                RectTransform imageRect = image.GetComponent<RectTransform>();
                
                RectTransform itemInfoRect = go.transform.GetComponent<RectTransform>();

                // The row's width is the text's preferred width plus the icon width, and its
                // height is unchanged. For example, text 60 plus icon 40 gives a 100-wide row.
                itemInfoRect.sizeDelta = new Vector2(text.preferredWidth + imageRect.sizeDelta.x, itemInfoRect.sizeDelta.y);
            }

            succName.langKeyTail = info.item.iapKey;


            succView.SetActive(true);
            failedView.SetActive(false);
        }
        else
        {
            succView.SetActive(false);
            failedView.SetActive(true);

            // The default tail is "failed". Invalid and ServerError results get their own tails,
            // and the same tail is applied to the title, the description and the button.
            string key = "failed";

            if(info.type == MTPurchaseResult.Invalid)
            {
                key = "invalid";
            }else
            if(info.type == MTPurchaseResult.ServerError)
            {
                key = "serverError";
            }

            failedTitle.langKeyTail = key;
            failedDes.langKeyTail = key;
            failedButton.langKeyTail = key;
        }

        // Awards are granted inside this call, so each call to UpdateInfo applies the purchase
        // result again.
        UpdatePurchaseResult();
    }

    /// <summary>
    /// When the base panel allows escape, escaping acts as pressing continue.
    /// </summary>
    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }

        OnContinue();

        return true;
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();

        // Clears the state left from the last showing before UpdateInfo stores new delay entries.
        // If the panel data is not a PurchasePromptBoxInfo, the cast yields null and UpdateInfo
        // fails on its first access.
        this._coldIsFlying = false;
        this._goldDelayInfo = null;
        this._EnergyDelayInfo = null;

        UpdateInfo(this._popupPanelAnimInfo.data as PurchasePromptBoxInfo);
    }

    public void OnContinue()
    {
        if (this._info.type == MTPurchaseResult.Success)
        {
            // Guards against repeated presses once the icons are flying.
            if(_coldIsFlying)
            {
                return;
            }

            _coldIsFlying = true;
            // Removes the float.MaxValue delay entries that UpdatePurchaseResult put on the gold
            // and energy views before the icons fly.
            if(this._goldDelayInfo != null)
            {
                UserInfo.Current.goldPropertyView.RemoveDelayInfo(this._goldDelayInfo);
            }

            if(this._EnergyDelayInfo != null)
            {
                UserInfo.Current.energyPropertyView.RemoveDelayInfo(this._EnergyDelayInfo);
            }

            bool hasCoins = false;

            foreach (var item in flyDic.Keys)
            {
                flyDic[item].item = item;

                

                // For a diamond row, the box is hidden from the fly-completion callback. Other
                // rows fly without a callback.
                if(item.type == SysteItemType.Diamond)
                {
                    hasCoins = true;
                    flyDic[item].Fly(delegate
                    {
                        PopupPanelManager.Current.HidePurchasePromptBox(this, this._info);
                    }, null);
                }else
                {
                    flyDic[item].Fly();
                }
            }

            // If there is no diamond row, nothing would hide the box later, so it is hidden at
            // once.
            if(!hasCoins)
            {
                PopupPanelManager.Current.HidePurchasePromptBox(this, this._info);
            }

           
            return;
        }

        // Any non-success result only closes the box.
        PopupPanelManager.Current.HidePurchasePromptBox(this, this._info);
       
    }

    /// <summary>
    /// Updates the purchase result.
    /// </summary>
    private void UpdatePurchaseResult()
    {
        // On success, grants each award with the IAP source, records the purchase and saves. On
        // failure, it scans the stored results for this product and removes the first one whose
        // code is not Success, then stops.
        PurchaseBillingHelper iABApplication = PurchaseBillingHelper.Instance;

        if (this._info.type == MTPurchaseResult.Success)
        {
            // 标记首冲商品已购买成功
            iABApplication.GetFristPurchaseResult(this._info.item.iapID, 0, true);
            // 发放商品
            for (int i = 0; i < this._info.item.awardItems.Count; i++)
            {
                SystemAwardItem awardItem = this._info.item.awardItems[i];
                GameManager.Instance.User.GetAward(awardItem, TrackGotSource.IAP);
                // The sound depends on the scene, and scenes other than the map or a level play
                // none. The delay field keeps only the last diamond or unlimited-energy award in
                // the list.
                if (awardItem.type == SysteItemType.Diamond)
                {
                    if (GameManager.Instance.CurrSceneType == SceneType.MapScene)
                    {
                        SoundManager.Instance.PlayPurchaseCoins();
                    }
                    else if (GameManager.Instance.CurrSceneType == SceneType.LevelScene)
                    {
                        SoundManager.Instance.PlayPurchaseCoinsInLevel();
                    }
                    this._goldDelayInfo = UserInfo.Current.goldPropertyView.AddDelayInfo(float.MaxValue, awardItem.num, true);
                }else if(awardItem.type == SysteItemType.UnlimitEnergy)
                {
                    // The unlimited-energy award goes into the second field of EnergyStruct, with
                    // the first field set to 0.
                    this._EnergyDelayInfo = UserInfo.Current.energyPropertyView.AddDelayInfo(float.MaxValue, new EnergyStruct(0, awardItem.num), true);
                }
            }

            // 记录购买
            GameManager.Instance.User.AddPurchaseRecord(this._info.item);

            // Saves after the award and the purchase record so both persist together.
            GameManager.Instance.SaveData();

        }
        else
        {
            // 移除购买结果
            List<PurchaseResult> purchaseResults = iABApplication.GetPurchaseResults(this._info.item.iapID);
            for (int i = 0; i < purchaseResults.Count; i++)
            {
                PurchaseResult purchaseResult = purchaseResults[i];

                if (purchaseResult.code != (int)MTPurchaseResult.Success)
                {
                    iABApplication.RemovePurchaseResult(purchaseResult);
                    break;
                }
            }
        }
    }
}
