/*
 * Loads diamond store offers from game config and serves them by IAP key or by price grade. Each
 * config row becomes a DiamondPayItem, which takes its rewards and store ID from IAPConfig.
 * DiamondPayConfig.Init then files the items by SaleType into four groups: regular offers sorted
 * by order, a single grade-0 gift, pairs of gifts indexed by grade, and feature gifts. The grade
 * getters clamp to the range loaded by Init, so Init must run before any lookup. Items can also be
 * built from SRIAP offers and round-tripped through SerializeToJson and DeserializeFromJson.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// One store offer, with its price and reward data, the interval range used by GetIntervalTime, and
/// the grade slot used by graded gifts.
/// </summary>
[System.Serializable]
public class DiamondPayItem
{
    public string iapKey;
    public string iapId;
    public string srAdKey;
    public List<SystemAwardItem> awardItems;
    public int order;
    public int num;
    public string icon;
    public int special;
    public string originalPriceIapId;
    public string originalPriceStr;
    public int ComeOutCoins;
    public int Grade;
    public int GradeLevel;
    public int DurationTime;
    /// <summary>
    /// Bounds for GetIntervalTime, written only by SetIntervalTime and DeserializeFromJson.
    /// </summary>
    int IntervalTimeStart;
    int IntervalTimeEnd;

    public DiamondPayItem()
    {
    }

    /// <summary>
    /// Reads one config row, and every key read outside the SaleType check must be present.
    /// SaleType 1 rows also get ComeOutCoins, an interval range and a GradeLevel.
    /// </summary>
    public DiamondPayItem(Dictionary<string, MTJSONObject> date)
    {
        order = date["order"].i;

        iapKey = date["iapKey"].s;
        num = date["num"].i;
        icon = date["icon"].s;
        special = date["special"].i;

        // The DiscountRate column is kept as an IAP id, which GetOriginalPriceString later turns
        // into a price string.
        originalPriceIapId = date["DiscountRate"].s;
        DurationTime = date["DurationTime"].i;
        Grade = Mathf.FloorToInt(date["PriceLevel"].f);
        if (date["SaleType"].i == 1)
        {
            ComeOutCoins = date["ComeOutCoins"].i;
            SetIntervalTime(date["IntervalTime"].s);
            float grandeTmp = date["PriceLevel"].f;
            Grade = Mathf.FloorToInt(grandeTmp);
            // GradeLevel comes from the first decimal of PriceLevel. For example, 3.2 gives Grade
            // 3 and FloorToInt(32) % 10 - 1 = 1. DiamondPayConfig uses GradeLevel as an index into
            // a two-slot array, so only first decimals 1 and 2 fit.
            GradeLevel = Mathf.FloorToInt(grandeTmp * 10) % 10 - 1;
        }

        // If IAPConfig has no item for this key, awardItems and iapId stay null.
        IAPItem item = IAPConfig.Current.GetIAPItemByKey(iapKey);
        if (item != null)
        {
            awardItems = item.awardItems;
            iapId = IAPConfig.Current.GetIAPIDByItem(item);
        }
    }

    // 放置了商店钻石等打折信息的dictory，分别对应Key，ID，商品图标，badge样式，折扣价格
    public DiamondPayItem(string adKey, SRIAP sriap)
    {
        order = sriap.Position;
        iapKey = sriap.iapKey;
        iapId = sriap.iapID;
        icon = sriap.icon;
        special = sriap.Badge;
        originalPriceStr = sriap.OriginalPrice;
        DurationTime = sriap.DurationTime;
        SetIntervalTime(sriap.IntervalTime);
        srAdKey = adKey;
        // A value of -1 keeps items built from SRIAP out of the grade table's numbering.
        Grade = -1;
        GradeLevel = -1;
        awardItems = sriap.awardItems;
        if(awardItems != null)
        {
            // num takes the count of the first Diamond award only, and stays 0 if the list has no
            // Diamond award.
            foreach (SystemAwardItem item in awardItems)
            {
                if (item.type == SysteItemType.Diamond)
                {
                    num = item.num;
                    break;
                }
            }
        }
    }

    public string GetOriginalPriceString()
    {
        // The price is looked up from originalPriceIapId only while originalPriceStr is empty, and
        // the result is cached so later calls skip the purchase manager.
        if (string.IsNullOrEmpty(originalPriceStr) && originalPriceIapId != null)
        {
            originalPriceStr = QuabeRex.Purchase.MTPurchaseManager.Instance.PriceStringOfItem(
                originalPriceIapId);
        }

        return originalPriceStr;
    }

    /// <summary>
    /// Sums num over awards of the given type. A null subType matches every subtype; otherwise the
    /// subtype must compare equal with ==. For example, Diamond awards of 100 and 50 with a null
    /// subType give 150.
    /// </summary>
    public int GetAwardNum(SysteItemType type, System.Object subType)
    {
        int num = 0;
        for (int i = 0; i < awardItems.Count; ++i)
        {
            SystemAwardItem item = awardItems[i];
            if (item.type == type)
            {
                if (item.subType == subType || subType == null)
                {
                    num += item.num;
                }
            }
        }
        return num;
    }

    public void SetIntervalTime(string IntervalTimeStr)
    {
        if (string.IsNullOrEmpty(IntervalTimeStr))
        {
            return;
        }
        // "5~10" sets start 5 and end 10, and "7" sets both to 7. Strings with more than one '~'
        // change nothing, and an unparsable side leaves that bound as it was.
        string[] temp = IntervalTimeStr.Split('~');
        if (temp.Length == 1)
        {//固定上下限
            int value = 0;
            if (int.TryParse(temp[0], out value))
            {
                this.IntervalTimeStart = value;
                this.IntervalTimeEnd = value;
            }
        }
        else if (temp.Length == 2)
        {
            int value = 0;
            if (int.TryParse(temp[0], out value))
            {
                this.IntervalTimeStart = value;
            }
            if (int.TryParse(temp[1], out value))
            {
                this.IntervalTimeEnd = value;
            }
        }

    }

    public int GetIntervalTime()
    {
        // Unity's integer Random.Range excludes the upper bound, so 5 and 10 yield 5 to 9, while
        // equal bounds always return that value.
        return UnityEngine.Random.Range(this.IntervalTimeStart, this.IntervalTimeEnd);

    }

    /// <summary>
    /// Keys missing from curJson fall back to the defaults given, and awardItems is rebuilt from
    /// scratch rather than appended to.
    /// </summary>
    public void DeserializeFromJson(MTJSONObject curJson)
    {
        order = curJson.GetInt("order", 0);

        iapKey = curJson.GetString("iapKey", string.Empty);
        iapId = curJson.GetString("iapId", string.Empty);
        icon = curJson.GetString("icon", string.Empty);
        special = curJson.GetInt("special", 0);

        originalPriceIapId = curJson.GetString("originalPriceIapId", string.Empty);
        originalPriceStr = curJson.GetString("originalPriceStr", string.Empty);
        DurationTime = curJson.GetInt("DurationTime", 0);
        IntervalTimeStart = curJson.GetInt("IntervalTimeStart", 0);
        IntervalTimeEnd = curJson.GetInt("IntervalTimeEnd", 0); ;
        Grade = curJson.GetInt("Grade", 0);
        GradeLevel = curJson.GetInt("GradeLevel", 0); ;

        srAdKey = curJson.GetString("srAdKey", string.Empty);

        awardItems = new List<SystemAwardItem>();
        List<MTJSONObject> itemsJson = curJson.Get("awardItems").list;
        for (int j = 0; j < itemsJson.Count; ++j)
        {
            awardItems.Add(new SystemAwardItem(itemsJson[j]));
        }
    }

    /// <summary>
    /// Writes the keys that DeserializeFromJson reads. num and ComeOutCoins are not written, and a
    /// null awardItems is written as an empty list.
    /// </summary>
    public MTJSONObject SerializeToJson()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        json.Set("order", order);

        json.Set("iapKey", iapKey);
        json.Set("iapId", iapId);
        json.Set("icon", icon);
        json.Set("special", special);

        json.Set("originalPriceIapId", originalPriceIapId);
        json.Set("originalPriceStr", originalPriceStr);
        json.Set("DurationTime", DurationTime);
        json.Set("IntervalTimeStart", IntervalTimeStart);
        json.Set("IntervalTimeEnd", IntervalTimeEnd);
        json.Set("Grade", Grade);
        json.Set("GradeLevel", GradeLevel);
        
        json.Set("srAdKey", srAdKey);

        MTJSONObject itemsJson = MTJSONObject.CreateList();
        for (int j = 0; awardItems != null && j < awardItems.Count; ++j)
        {
            itemsJson.Add(awardItems[j].SerializeToJson());
        }
        json.Set("awardItems", itemsJson);

        return json;
    }

}

/// <summary>
/// Lazily created single instance that holds every diamond offer from the DiamondPay config.
/// </summary>
public class DiamondPayConfig
{
    private static DiamondPayConfig _instance;
    public static DiamondPayConfig Current
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DiamondPayConfig();
            }
            return _instance;
        }
    }

    public List<DiamondPayItem> diamondPayItems;
    public List<DiamondPayItem> featureGiftItems;
    DiamondPayItem Grade0GiftDiamondPayItem;
    /// <summary>
    /// Maps each grade above 0 to two slots indexed by GradeLevel. Slot 1 is returned when
    /// highLevel is true, and slot 0 otherwise.
    /// </summary>
    Dictionary<int, DiamondPayItem[]> GradeGiftDiamondPayItems;

    /// <summary>
    /// These start at opposite extremes, so the first graded item sets both.
    /// </summary>
    int maxGrade = int.MinValue;
    int minGrade = int.MaxValue;

    private DiamondPayConfig()
    {
    }

    /// <summary>
    /// Reads the DiamondPay config, logging and skipping work when it is null or empty. Only the
    /// enumerator's first top-level entry is used.
    /// </summary>
    public void Init()
    {
        string configName = DiamondPayEnumsFileEnum.DiamondPay.ToString();
        Dictionary<string, MTJSONObject> jsonDict = null;
        jsonDict = GameConfig.GetConfigCompeleteScene(configName);
        if (jsonDict != null)
        {
            // Extra top-level entries are only logged, and loading continues with the first one.
            if (jsonDict.Count != 1)
            {
                MTDebug.LogError("DiamondPayConfig::Init: Config should has only one object.");
            }
            var inter = jsonDict.GetEnumerator();
            inter.MoveNext();

            Dictionary<string, MTJSONObject> dict = inter.Current.Value.dict;

            if (dict.Count > 0)
            {
                diamondPayItems = new List<DiamondPayItem>(dict.Count);
                featureGiftItems = new List<DiamondPayItem>();
                GradeGiftDiamondPayItems = new Dictionary<int, DiamondPayItem[]>();
                inter = dict.GetEnumerator();
                while (inter.MoveNext())
                {
                    Dictionary<string, MTJSONObject> date = inter.Current.Value.dict;

                    DiamondPayItem diamondItem = new DiamondPayItem(date);
                    // SaleType 0 is a regular offer, 1 a graded gift and 2 a feature gift. Rows
                    // with any other value are built but not stored.
                    if (date["SaleType"].i == 0)
                    {
                        diamondPayItems.Add(diamondItem);
                    }
                    else if (date["SaleType"].i == 1)
                    {
                        int grande = diamondItem.Grade;
                        int grandeLevel = diamondItem.GradeLevel;
                        if (grande == 0)
                        {
                            Grade0GiftDiamondPayItem = diamondItem;
                        }
                        else
                        {
                            if (!GradeGiftDiamondPayItems.ContainsKey(grande))
                            {
                                GradeGiftDiamondPayItems.Add(grande, new DiamondPayItem[2]);
                            }
                            // A later row with the same grade and level overwrites the earlier
                            // one.
                            GradeGiftDiamondPayItems[grande][grandeLevel] = diamondItem;

                            if (grande > maxGrade)
                            {
                                maxGrade = grande;
                            }
                            if (grande < minGrade)
                            {
                                minGrade = grande;
                            }
                        }
                    }
                    else if (date["SaleType"].i == 2)
                    {
                        featureGiftItems.Add(diamondItem);
                    }
                }

                // Ascending by order; rows with equal order land in no fixed order.
                diamondPayItems.Sort(delegate(DiamondPayItem x, DiamondPayItem y)
                    {
                        if (x.order < y.order)
                        {
                            return -1;
                        }
                        else if (x.order == y.order)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }
                    });
            }
            else
            {
                MTDebug.LogError("DiamondPayConfig::Init: Config has no items.");
            }
        }
        else
        {
            MTDebug.LogError("DiamondPayConfig::Init: Config is null.");
        }
    }

    /// <summary>
    /// Grade 0 returns the dedicated gift. Other grades are clamped into [minGrade, maxGrade]: with
    /// grades 2 to 5 loaded, 9 becomes 5 and -3 becomes 2. A grade inside the range with no entry
    /// returns null.
    /// </summary>
    public DiamondPayItem GetPayGiftItemByGrace(int grade, bool highLevel = false)
    {
        if (grade == 0)
        {
            return Grade0GiftDiamondPayItem;
        }
        if (grade > maxGrade)
        {
            grade = maxGrade;
        }
        if (grade < minGrade)
        {
            grade = minGrade;
        }
        if (GradeGiftDiamondPayItems.ContainsKey(grade))
        {
            return GradeGiftDiamondPayItems[grade][highLevel ? 1 : 0];
        }
        return null;
    }

    /// <summary>
    /// Grades at or above maxGrade return maxGrade's item. Otherwise it steps up one grade. With
    /// grades 2, 3 and 5 loaded, 0 resolves to 1 and is clamped to 2, while 3 resolves to 4, which
    /// has no entry and returns null.
    /// </summary>
    public DiamondPayItem GetPayGiftItemNextGrace(int grade, bool highLevel = false)
    {
        if (grade >= maxGrade)
        {
            return GetPayGiftItemByGrace(maxGrade, highLevel);
        }
        grade += 1;
        if (GradeGiftDiamondPayItems.ContainsKey(grade))
        {
            return GradeGiftDiamondPayItems[grade][highLevel ? 1 : 0];
        }
        else
        {
            return GetPayGiftItemByGrace(grade, highLevel);
        }
    }

    /// <summary>
    /// Mirrors GetPayGiftItemNextGrace, stepping down one grade and returning minGrade's item at or
    /// below minGrade.
    /// </summary>
    public DiamondPayItem GetPayGiftItemPreviousGrace(int grade, bool highLevel = false)
    {
        if (grade <= minGrade)
        {
            return GetPayGiftItemByGrace(minGrade, highLevel);
        }
        grade -= 1;
        if (GradeGiftDiamondPayItems.ContainsKey(grade))
        {
            return GradeGiftDiamondPayItems[grade][highLevel ? 1 : 0];
        }
        else
        {
            return GetPayGiftItemByGrace(grade, highLevel);
        }
    }

    /// <summary>
    /// Searches regular, grade-0, graded, then feature items, and the first match wins. It assumes
    /// a grade-0 item was loaded; empty graded slots are skipped.
    /// </summary>
    public DiamondPayItem GetPayItem(string iapKey)
    {
        foreach (DiamondPayItem item in diamondPayItems)
        {
            if (item.iapKey == iapKey)
            {
                return item;
            }
        }

        if (Grade0GiftDiamondPayItem.iapKey == iapKey)
        {
            return Grade0GiftDiamondPayItem;
        }

        foreach (DiamondPayItem[] items in GradeGiftDiamondPayItems.Values)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                if (items[i] != null && items[i].iapKey == iapKey)
                {
                    return items[i];
                }
            }
        }

        foreach (DiamondPayItem item in featureGiftItems)
        {
            if (item.iapKey == iapKey)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Only in cheat mode, it sets one interval string, "99" when empty, on the grade-0 gift and
    /// every graded slot. Regular and feature offers keep their ranges.
    /// </summary>
    public void Cheat_ScaleColdDownTime(string coldDownTime)
    {
        if (GameManager.Instance.IsCheat)
        {
            if(string.IsNullOrEmpty(coldDownTime))
            {
                coldDownTime = "99";
            }
            Grade0GiftDiamondPayItem.SetIntervalTime(coldDownTime);
            foreach (DiamondPayItem[] items in GradeGiftDiamondPayItems.Values)
            {
                for (int i = 0; i < items.Length; ++i)
                {
                    items[i].SetIntervalTime(coldDownTime);
                }
            }
        }
    }


}
