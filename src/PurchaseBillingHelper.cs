/*
 * Builds a billing item from an IAP key and extra fields, then on Check posts it as JSON signed
 * with an MD5 of the body plus signKey. Each non-negative code that comes back is stored in
 * arrival order for the GetFristPurchaseResult overloads and GetPurchaseResults to read. Events
 * announce item creation, the start and end of each check, and each stored result. Instance is set
 * in Awake to the last awakened component, so Awake must run before other code uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// The game's billing-check client: posts each finished store purchase to baseUrl and queues the
/// server's answer (code 0 is paid). With no answer nothing is queued.
/// </summary>
public class PurchaseBillingHelper : MonoBehaviour
{
    public static PurchaseBillingHelper Instance { get; private set; }

    public string appId;
    public string signKey;
    public string baseUrl;

    private readonly List<PurchaseResult> _results = new List<PurchaseResult>();

    void Awake()
    {
        Instance = this;
    }

    public PurchaseBillingItem CreatePurchaseBillingItem(string iapKey, Dictionary<string, string> extra)
    {
        // An empty key returns null and raises no event, so callers must check for null.
        if (string.IsNullOrEmpty(iapKey))
            return null;
        PurchaseBillingItem item = new PurchaseBillingItem();
        item.iapKey = iapKey;
        // The extra fields are serialized here, once, so changing the dictionary later does not
        // alter the item.
        Dictionary<string, object> message = new Dictionary<string, object>();
        if (extra != null)
        {
            foreach (var pair in extra)
                message[pair.Key] = pair.Value;
        }
        item.message = MTJSON.Serialize(message);
        EventManager.ExecuteEvent<PurchaseBillingItem>(MTPurchaseBillingHelper.PurchaseBillingItem_AddEvent, item);
        return item;
    }

    public void Check(PurchaseBillingItem item)
    {
        EventManager.ExecuteEvent<PurchaseBillingItem>(MTPurchaseBillingHelper.PurchaseBillingItem_CheckStartEvent, item);
        // The request runs as a coroutine on this component, so the result arrives in a later
        // frame, and it stops if the GameObject is deactivated or destroyed.
        StartCoroutine(Post(item));
    }

    private IEnumerator Post(PurchaseBillingItem item)
    {
        Dictionary<string, object> message = new Dictionary<string, object>();
        message["appId"] = appId;
        message["iapKey"] = item.iapKey;
        message["message"] = item.message;
        string json = MTJSON.Serialize(message);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        // The signature covers the exact json string, so any change to the body after this line
        // would no longer match it.
        headers["sign"] = MTSecurity.Md5Sum(json + signKey);

        // The code stays -1 if the request fails, the reply does not parse, or the reply has no
        // code.
        int code = -1;
        using (WWW www = new WWW(baseUrl, FileUtil.utf8NoBOM.GetBytes(json), headers))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                MTJSONObject res = MTJSON.Deserialize(www.text, true);
                if (res != null)
                    code = res.GetInt("code", -1);
            }
            else
            {
                MTDebug.Log("PurchaseBillingHelper: check of " + item.iapKey + " failed: " + www.error);
            }
        }
        // CheckEnd is raised even for -1, so listeners also hear about failed checks.
        EventManager.ExecuteEvent<PurchaseBillingItem, int>(MTPurchaseBillingHelper.PurchaseBillingItem_CheckEndEvent, item, code);
        // Only codes of zero or more are stored; a server code of -2 is reported to listeners but
        // not stored.
        if (code >= 0)
        {
            PurchaseResult result = new PurchaseResult();
            result.iapKey = item.iapKey;
            result.code = code;
            _results.Add(result);
            EventManager.ExecuteEvent<PurchaseResult>(MTPurchaseBillingHelper.PurchaseResultEvent, result);
        }
    }

    public PurchaseResult GetFristPurchaseResult(bool remove)
    {
        // Returns the oldest stored result, or null when none is stored.
        return Take(_results.Find(r => true), remove);
    }

    /// <summary>
    /// Returns the oldest result for this key, or null if there is none.
    /// </summary>
    public PurchaseResult GetFristPurchaseResult(string iapKey, bool remove)
    {
        return Take(_results.Find(r => r.iapKey == iapKey), remove);
    }

    public PurchaseResult GetFristPurchaseResult(string iapKey, int code, bool remove)
    {
        return Take(_results.Find(r => r.iapKey == iapKey && r.code == code), remove);
    }

    /// <summary>
    /// Removes the result only when it was found and remove is true; null is passed through.
    /// </summary>
    private PurchaseResult Take(PurchaseResult result, bool remove)
    {
        if (result != null && remove)
            _results.Remove(result);
        return result;
    }

    public List<PurchaseResult> GetPurchaseResults(string iapKey)
    {
        // Returns a new list that is never null; changing it does not change the stored results.
        return _results.FindAll(r => r.iapKey == iapKey);
    }

    public void RemovePurchaseResult(PurchaseResult result)
    {
        // Removal matches by reference; a result that is not stored is ignored.
        _results.Remove(result);
    }
}
