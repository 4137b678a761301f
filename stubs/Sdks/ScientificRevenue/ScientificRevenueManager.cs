// Stand-in for the ScientificRevenue plugin's manager: no revenue service here, so nobody is a
// managed user; notifications are accepted and dropped. Compiled into src/Program.csproj because
// its payment list is of the game's DiamondPayItem.
using System;
using System.Collections.Generic;
using ScientificRevenuePlugin;

public static class ScientificRevenueManager
{
    public static bool isSrUser;
    public static string srVersion = string.Empty;

    public static void Init() { }

    public static void InitDate() { }

    public static void CheatIsSrUser(string version)
    {
        isSrUser = !string.IsNullOrEmpty(version);
        srVersion = version ?? string.Empty;
    }

    public static List<DiamondPayItem> GetPayMentList(string adKey)
    {
        return DiamondPayConfig.Current.diamondPayItems;
    }

    public static ScientificRevenuePurchase.PaymentWallSlot[] GetSolts(string adKey)
    {
        return new ScientificRevenuePurchase.PaymentWallSlot[0];
    }

    public static void NotifyIncrease(string id, int num, Enum source) { }

    public static void NotifyReduce(string id, int num, Enum source) { }

    public static void NotifyPaymentWallViewed(string adKey, string source) { }

    public static void NotifyPaymentWallClosed() { }

    public static void makeAPurchase(string adKey, string key) { }

    public static void receivePurchaseSuccess(string key) { }

    public static void receivePurchaseAbort(string key) { }

    public static void AddUserTag(string tag) { }

    public static void RemoveUserTag(string tag) { }

    public static void SendKVPMsg(string key, int value) { }
}
