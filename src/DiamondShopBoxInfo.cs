/*
 * Carries what the diamond shop needs to open: the pay source, extra data, the type to go back to,
 * an ad key and the list of items to sell. When isSrUser is set the list comes from the payment
 * list for the ad key; otherwise it comes from DiamondPayConfig.
 */
using System;
using System.Collections.Generic;

public class DiamondShopBoxInfo
{
    public PaySourceVia paySourceVia;
    public object data;
    public Type backType;

    public List<DiamondPayItem> shopItemList;

    public string adKey;

    public DiamondShopBoxInfo(PaySourceVia paySourceVia_, object data_, Type backType_, string adKey_ = "Coins")
    {
        paySourceVia = paySourceVia_;
        data = data_;
        backType = backType_;
        adKey = adKey_;
        if (ScientificRevenueManager.isSrUser)
        {
            shopItemList = ScientificRevenueManager.GetPayMentList(adKey);
            // A list whose length differs from the config's is tracked as an error and replaced by
            // the config list; e.g. 5 items against 6 configured falls back to the 6.
            if (shopItemList.Count != DiamondPayConfig.Current.diamondPayItems.Count)
            {
                Tracker.Instance.Track("srError", new string[] { "ErrorADCoinsCount", shopItemList.Count.ToString(), DiamondPayConfig.Current.diamondPayItems.Count.ToString(), ScientificRevenueManager.srVersion });
                shopItemList = DiamondPayConfig.Current.diamondPayItems;
            }
        }
        else
        {
            shopItemList = DiamondPayConfig.Current.diamondPayItems;
        } 
    }
}
