/*
 * Displays one purchasable shop entry and runs its purchase. UpdateDiamondPayItem fills the price,
 * icons, award counts and name from a DiamondPayItem and remembers the owning shop; OnBuy starts
 * the purchase with this item as listener. The start and finish callbacks forward to the shop's
 * StartBuy and FinishedBuy, show a result prompt and report the outcome to
 * ScientificRevenueManager.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;
using QuabeRex.Purchase;

public class DiamondShopItem : MonoBehaviour, MTPurchaseManagerPurchaseListener
{

	public GameObject hotIcon;
	public GameObject bestValueIcon;
	public Image icon;
	public UITextLanguage Text_name;
	public Text price;
	public GameObject[] InfoList;

	protected DiamondShopBox diamondShopBox;

	protected PaySourceVia _paySourceVia;
	protected string _iapID;
    protected string _iapKey;
    protected string srAdKey;
	/// <summary>
	/// Base setup shared by both overloads; it activates the entry, so slots hidden earlier by the
	/// shop become visible again.
	/// </summary>
	public void UpdateDiamondPayItem(DiamondShopBox _diamondShopBox, string iapId, string iapKey, PaySourceVia paySourceVia)
	{
		diamondShopBox = _diamondShopBox;
		_paySourceVia = paySourceVia;
		_iapKey = iapKey;
		_iapID = iapId;

		gameObject.SetActive(true);

		price.text = MTPurchaseManager.Instance.PriceStringOfItem(_iapID);

    }
    public void UpdateDiamondPayItem (DiamondShopBox _diamondShopBox, DiamondPayItem item, PaySourceVia paySourceVia) {
		UpdateDiamondPayItem(_diamondShopBox, item.iapId, item.iapKey, paySourceVia);
        srAdKey = item.srAdKey;

        // special 1 shows the hot badge and 2 the best-value badge; other values show neither.
        hotIcon.SetActive(item.special == 1);
        bestValueIcon.SetActive(item.special == 2);

        QuabeRex.Utils.ImageUtil.SetImageWithSpriteNativeSize(icon, AssetUtility.CreateIconImage(item.icon));

        // With exactly three info slots, the award count picks which slots show: two awards use
        // slots 1 and 2, leaving 0 hidden. jj counts awards separately from slots, so slot 1 shows
        // award 0 and slot 2 shows award 1. A count above three leaves the slots as they were.
        if(InfoList != null && InfoList.Length == 3)
        {
            switch(item.awardItems.Count)
            {
                case 0:
                InfoList[0].SetActive(false);
                InfoList[1].SetActive(false);
                InfoList[2].SetActive(false);
                break;
                case 1:
                InfoList[0].SetActive(true);
                InfoList[1].SetActive(false);
                InfoList[2].SetActive(false);
                break;
                case 2:
                InfoList[0].SetActive(false);
                InfoList[1].SetActive(true);
                InfoList[2].SetActive(true);
                break;
                case 3:
                InfoList[0].SetActive(true);
                InfoList[1].SetActive(true);
                InfoList[2].SetActive(true);
                break;
            }
            for(int j = 0,jj = 0; j < InfoList.Length; j++)
            {
                var info = InfoList[j];
                if(info.activeSelf)
                {
                    var image = info.transform.Find("IconGold").GetComponent<Image>();
                    var text = info.transform.Find("NumText").GetComponent<Text>();
                    SystemAwardItem award = item.awardItems[jj];
                    jj ++;
                    image.sprite = AssetUtility.CreateSystemItem(award.type, award.subType);
                    text.resizeTextForBestFit = true;
                    // Unlimited-energy awards use their own text; other awards are formatted as
                    // numbers with FormatNum(num, 6).
                    if(award.type == SysteItemType.UnlimitEnergy)
                    {
                        text.text = award.numToString();
                    }else{
                        text.text = StringUtil.FormatNum(award.num, 6);
                    }
                }
            }
        }else{
            // Entries without three info slots show only the item's single num.
            Text text = transform.Find ("Num/NumText").GetComponent<Text> ();
            text.text = StringUtil.FormatNum (item.num, 6);
        }

		Text_name.langKeyTail = item.iapKey;
	}
	public virtual void OnBuy () {
        Tracker.Instance.Track("shop",new string[]{"BuyItem", _paySourceVia.ToString(), _iapID, _iapKey});
		MTPurchaseManager.Instance.PurchaseItem (_iapID, _paySourceVia.ToString(), this);
	}

	#region MTPurchaseManagerPurchaseListener implementation

	public void OnPurchaseStarted (string key)
	{
		diamondShopBox.StartBuy(this);

        ScientificRevenueManager.makeAPurchase (srAdKey, key);
	}

    /// <summary>
    /// FinishedBuy closes the shop before the purchase prompt appears.
    /// </summary>
    public void OnPurchaseFinished (string key, MTPurchaseResult result)
	{
		diamondShopBox.FinishedBuy ();

		PopupPanelManager.Current.ShowPurchasePromptBox (new PurchasePromptBoxInfo (result, _iapID));

        if(result == MTPurchaseResult.SUCCESS) {
            ScientificRevenueManager.receivePurchaseSuccess (key);
        } else {
            ScientificRevenueManager.receivePurchaseAbort (key);
        }
	}

	#endregion
}
