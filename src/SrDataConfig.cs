/*
 * Loads in-app purchase entries from the SRIAP game config into a lazily created singleton list
 * and pairs them with payment-wall slots at lookup. Init must run before lookups return anything.
 * GetIap(slot) finds the entry by the slot's sku and attaches the slot to that shared entry. The
 * SRIAP position, badge and original-price properties then read from that slot.
 */
using System;
using System.Collections.Generic;
using ScientificRevenuePlugin;
using QuabeRex;
using QuabeRex.Utils;

public class SrDataConfig
{
    private List<SRIAP> srIapList = new List<SRIAP>();
    private static SrDataConfig _instance;
    private SrDataConfig()
    {
    }

    public static SrDataConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SrDataConfig();
            }
            return _instance;

        }
    }

    public List<SRIAP> GetIapList()
    {
        return srIapList;
    }

    /// <summary>
    /// Linear search by Google Play id; returns the first match or null.
    /// </summary>
    public SRIAP GetIap(string iapId)
    {
        foreach (var item in srIapList)
        {
            if (item.iapID == iapId)
            {
                return item;
            }
        }
        return null;
    }

    public SRIAP GetIap(ScientificRevenuePurchase.PaymentWallSlot _slot)
    {
        SRIAP item = GetIap(_slot.sku);
        if (item == null)
        {
            return null;
        }
        // This mutates the entry held in the list, so every holder of that entry sees the latest
        // slot.
        item.SetSrData(_slot);
        return item;
    }

    public void Init()
    {
        var fileName = SrDataConfigEnumsFileEnum.SRIAP.ToString();

        var json = Singleton<GameConfig>.Instance.GetConfig(fileName).dict;
        if (json != null)
        {
            // More than one root object is only logged; the first enumerated entry is still used.
            if (json.Count != 1)
            {
                MTDebug.LogError("SrDataConfig::Init: Config should has only one object.");
            }
            var rootEnumerator = json.GetEnumerator();
            rootEnumerator.MoveNext();
            var iapJson = rootEnumerator.Current.Value.dict;
            foreach (var key in iapJson.Keys)
            {
                var jObj = iapJson[key];
                var srIap = new SRIAP();
                srIap.SetIapData(jObj);
                // Entries with no Google Play id are dropped, since lookups go by that id.
                if (!string.IsNullOrEmpty(srIap.iapID))
                {
                    srIapList.Add(srIap);
                }
            }
        }
        else
        {
            MTDebug.LogError("SrDataConfig::Init: Config is null.");
        }
    }
    
}

public class SRIAP : IAPItem
{
    /// <summary>
    /// The 3600 default is not overwritten by SetIapData.
    /// </summary>
    public int DurationTime = 3600;
    public string IntervalTime;

    private ScientificRevenuePurchase.PaymentWallSlot slot;

    public SRIAP()
        : base()
    {
    }

    /// <summary>
    /// Position and OriginalPrice read the attached slot, so they need SetSrData first.
    /// </summary>
    public int Position
    {
        get
        {
            return slot.position;
        }
    }

    public int Badge
    {
        get
        {
            // A badge string that is empty or not an integer yields 0; "3" yields 3.
            var integer = 0;
            Int32.TryParse(slot.badge, out integer);
            return integer;

        }
    }

    public string OriginalPrice
    {
        get
        {
            return slot.originalPrice;
        }
    }

    public void SetIapData(MTJSONObject iapJson)
    {
        var googleIapKey = "GooglePlayIapId";
        var iapValueKey = "value";
        var iconKey = "icon";
        var typeKey = "type";
        var awardsKey = "Contents";

        iapKey = iapJson.GetString("IapKey", string.Empty);
        iapID = iapJson.GetString(googleIapKey, string.Empty);
        defaultPrice = iapJson.GetInt(iapValueKey, 0);
        icon = iapJson.GetString(iconKey, string.Empty);
        // The description key reuses the purchase id.
        desKey = iapID;
        type = iapJson.GetInt(typeKey, 0);
        IntervalTime = iapJson.GetString("IntervalTime", string.Empty);

        // "Contents" is read as a list, and each element becomes a SystemAwardItem appended to
        // awardItems.
        var awards = iapJson.Get(awardsKey);
        var awardList = awards.list;
        for (int i = 0; i < awardList.Count; i++)
        {
            awardItems.Add(new SystemAwardItem(awardList[i]));
        }
    }
    public void SetSrData(ScientificRevenuePurchase.PaymentWallSlot _slot)
    {
        slot = _slot;
    }
}
