/*
 * Plain data holders for purchasable items: each item stores its key, default price and type, and
 * the platform info keeps items in a dictionary keyed by string, with a debug flag and version.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRex.Purchase
{
    public class MTIPurchasePlatformItem
    {
        public string key;
        public float defautPrice;
        public MTIPurchasePlatformItemType type;

        public MTIPurchasePlatformItem(string key_, float defaultPrice_, MTIPurchasePlatformItemType type_)
        {
            this.key = key_;
            this.defautPrice = defaultPrice_;
            this.type = type_;
        }
    }

    public class MTIPurchasePlatformInfo
    {
        public bool debugInfo;
        public int version;
        public Dictionary<string, MTIPurchasePlatformItem> items = new Dictionary<string, MTIPurchasePlatformItem>();
    }
}
