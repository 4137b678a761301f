using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseBillingHelper : MonoBehaviour
{
    public static PurchaseBillingHelper Instance { get; private set; }

    public string appId;
    public string signKey;
    public string baseUrl;

    void Awake()
    {
        Instance = this;
    }

    public PurchaseBillingItem CreatePurchaseBillingItem(string iapKey, Dictionary<string, string> extra)
    {
        throw new NotImplementedException();
    }

    public void Check(PurchaseBillingItem item)
    {
        throw new NotImplementedException();
    }

    public PurchaseResult GetFristPurchaseResult(bool remove)
    {
        throw new NotImplementedException();
    }

    public PurchaseResult GetFristPurchaseResult(string iapKey, bool remove)
    {
        throw new NotImplementedException();
    }

    public PurchaseResult GetFristPurchaseResult(string iapKey, int code, bool remove)
    {
        throw new NotImplementedException();
    }

    public List<PurchaseResult> GetPurchaseResults(string iapKey)
    {
        throw new NotImplementedException();
    }

    public void RemovePurchaseResult(PurchaseResult result)
    {
        throw new NotImplementedException();
    }
}
