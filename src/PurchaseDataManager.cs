/*
 * Keeps an in-memory list of in-app purchase records behind a lazily created shared instance, and
 * converts it to and from a JSON list. Each record captures the time, player level, product id and
 * price in hundredths at the moment it is built.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Purchase;

public class PurchaseDataManager
{
    List<PurchaseHostoryItem> PurchaseHostory;

    public static PurchaseDataManager _instance;

    PurchaseDataManager()
    {
        PurchaseHostory = new List<PurchaseHostoryItem>();
    }

    /// <summary>
    /// Monitor for instance generated.
    /// </summary>

    public static PurchaseDataManager Current
    {
        get {
            if (_instance == null) {
                _instance = new PurchaseDataManager();
            }
            return _instance; 
        }
    }

    public void RecordPurchase(PurchaseHostoryItem aPurchase)
    {
        PurchaseHostory.Add(aPurchase);
    }

    public List<PurchaseHostoryItem> GetPurchaseHostory()
    {
        // Returns the live list, so changes made by the caller change the stored history.
        return PurchaseHostory;
    }

    public void DeserializeFromJson(MTJSONObject Data)
    {
        // A null argument leaves the current history untouched; otherwise it is cleared and
        // replaced.
        if (Data != null) {
            PurchaseHostory.Clear();
            List<MTJSONObject> jsonRecords = Data.list;
            foreach (MTJSONObject each in jsonRecords) {
                PurchaseHostoryItem item = new PurchaseHostoryItem();
                item.DeserializeFromJson(each);
                PurchaseHostory.Add(item);
            }
        }
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject j_purchasehostory = MTJSONObject.CreateList();
        foreach (PurchaseHostoryItem each in PurchaseHostory) {
            j_purchasehostory.Add(each.SerializeToJson());
        }

        return j_purchasehostory;
    }

    public void Reset()
    {
        PurchaseHostory.Clear();
    }
}


public struct PurchaseHostoryItem
{
    /// <summary>
    /// Chaining to this() zero-fills the struct first, which the language requires before the
    /// property setters below can run.
    /// </summary>
    public PurchaseHostoryItem(string IapId) : this()
    {
        time = (int)TimeUtil.GetUTCTimestamp();
        level = QuabeRex.Singleton<GameManager>.Instance.User.LevelStatus.Level;
        IAPId = IapId;
        // Price is stored as an integer in hundredths, truncated by the cast. For example, 2.5
        // becomes 250, and priceDouble turns 250 back into 2.5.
        price = (int)(MTPurchaseManager.Instance.PriceDoubleOfItem(IapId) * 100);
        grade = 1;
    }

    int _price;
    public int price
    {
        get
        {
            return _price;
        }
        private set
        {
            _price = value;
        }
    }

    private double priceDouble
    {
        get
        {
            return price / 100.0;
        }
    }

    int _time;
    public int time
    {
        get
        {
            return _time;
        }
        private set
        {
            _time = value;
        }
    }

    int _level;
    public int level
    {
        get
        {
            return _level;
        }
        private set
        {
            _level = value;
        }
    }

    public void DeserializeFromJson(MTJSONObject Data)
    {
        Dictionary<string, MTJSONObject> dataDict = Data.dict;
        // Every key must be present, since the dictionary indexer throws on a missing one; the key
        // names match those written by SerializeToJson.
        price = dataDict["price"].i;
        time = dataDict["time"].i;
        level = dataDict["level"].i;
        IAPId = dataDict["IAPId"].s;
        grade = dataDict["grade"].i;
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject data = MTJSONObject.CreateDict();
        data.Add("price", price);
        data.Add("time", time);
        data.Add("level", level);
        data.Add("IAPId", IAPId);
        data.Add("grade", grade);

        return data;
    }

    public string IAPId;
    public int grade;
}
