/*
 * Records one in-app purchase (when it happened, at which level, its price and its IAP
 * identifiers) and round-trips it through MTJSONObject so records can be stored and reloaded.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class PurchaseRecord
{
    public static string PurchaseRecordUpdateEvent = "PurchaseRecordUpdate";

    private long _time;
    private int _level;
    private int _price;
    private string _iapId;
    private string _iapKey;

    /// <summary>
    /// Fields stay at their defaults until DeserializeFromJson sets them.
    /// </summary>
    public PurchaseRecord() 
    {
    }
    
    public PurchaseRecord(IAPItem item, int level)
    {
        _time = TimeUtil.GetUTCTimestamp();
        _level = level;
        _iapKey = item.iapKey;
        _iapId = item.iapID;
        // defaultPrice is cast to int, so any fractional part is dropped; for example, 4.99
        // becomes 4.
        _price = (int)item.defaultPrice;
    }

    /// <summary>
    /// Keys must match the ones written by SerializeToJson, and time is read as a long to match the
    /// UTC timestamp set in the item constructor.
    /// </summary>
    public void DeserializeFromJson(MTJSONObject curJson)
    {
        _time = curJson["time"].l;
        _level = curJson["level"].i;
        _price = curJson["price"].i;
        _iapId = curJson["iapId"].s;
        _iapKey = curJson["iapKey"].s;
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject record = MTJSONObject.CreateDict();
        record.Set("time", _time);
        record.Set("level", _level);
        record.Set("price", _price);
        record.Set("iapId", _iapId);
        record.Set("iapKey", _iapKey);
        return record;
    }

    public long Time
    {
        get { return _time; }
    }

    public int Level
    {
        get { return _level; }
    }

    public int Price
    {
        get
        {
            return _price;
        }
    }

    public string IapId
    {
        get { return _iapId; }
    }

    public string IapKey
    {
        get { return _iapKey; }
    }
}
