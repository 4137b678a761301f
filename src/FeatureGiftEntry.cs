/*
 * Map button that offers a feature gift pack and keeps its state in PlayerPrefs. Awake stores the
 * instance used by the static CheckShow and subscribes PurchaseResult to the billing result event.
 * GetPayment keeps returning a pending pack key until FeatureIapHistory holds a purchase of it. It
 * then saves that purchase's date, picks the next unbought pack, and withholds any pack on the day
 * of the last purchase. CheckShow reveals the button and opens the sale popup automatically at
 * most once per UTC date, for players at level 20 or above. A successful purchase is recorded, the
 * button is hidden and CheckShow runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;

public class FeatureGiftEntry : MapButtonEntry
{
    public const string NewIapKey = "com.matchington.mansion.newpackage199";
    public const string MidIapKey = "com.matchington.mansion.newpackage499";
    public const string OldIapKey = "com.matchington.mansion.promotepackage1199";

    public const string FeatureID = "R9";

    public const string PlayerPrefs_FeatureID = "FeatureGift_FeatureID";
    public const string PlayerPrefs_CurrentIapKey = "R5_CurrentFeatureIpaKey";
    public const string PlayerPrefs_LastFeatureGiftPurchaseDate = "R5_LastFeatureGiftPurchaseDate";
    public const string PlayerPrefs_LastFeatureGiftShowDate = "R5_LastFeatureGiftShowDate";
    public const string PlayerPrefs_FeatureIapHistory = "R5_PlayerPrefs_FeatureIapHistory";

    /// <summary>
    /// Assigned in Awake. Until an entry exists, the static CheckShow returns false.
    /// </summary>
    private static FeatureGiftEntry Instance = null;

    /// <summary>
    /// Maps a pack key to the timestamp of its first successful purchase. It starts empty in Awake
    /// and is filled only by PurchaseResult.
    /// </summary>
    public Dictionary<string, long> FeatureIapHistory;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        FeatureIapHistory = new Dictionary<string, long>();
        EventManager.RegisterEvent<PurchaseResult>(MTPurchaseBillingHelper.PurchaseResultEvent, PurchaseResult);
    }

    private void OnDestroy()
    {
        EventManager.UnregisterEvent<PurchaseResult>(MTPurchaseBillingHelper.PurchaseResultEvent, PurchaseResult);
    }

    private float leftTime = 0;
    private int LeftTimeShowing = 0;
    public static int NotingTodo()
    {
        return 0;
    }
    /// <summary>
    /// Ensures Show(false) is called once per showing. PurchaseResult clears it so the next
    /// CheckShow can show the button again.
    /// </summary>
    private static bool isShowing = false;
    public static bool CheckShow()
    {
        if (Instance == null) return false;
        DiamondPayItem paymentItem = Instance.GetPayment();
        if (paymentItem == null)
        {
            return false;
        }
        // The "null" default never equals a short date string, so a first run passes the
        // once-per-day check.
        var lastShowDateString = PlayerPrefs.GetString(PlayerPrefs_LastFeatureGiftShowDate, "null");
        var now = System.DateTime.UtcNow;
        var nowString = now.ToShortDateString();

        // The button is shown whenever a pack is available, even when the automatic popup is
        // skipped below.
        if (!isShowing)
        {
            Instance.Show(false);
            isShowing = true;
        }

        // The date check comes before the level check, and the date is stamped only when the popup
        // actually opens. A player below level 20 therefore leaves no stamp and can still get the
        // popup later that day.
        if (lastShowDateString == nowString)
            return false;

        UserModel user = Singleton<GameManager>.Instance.User;
        if (user == null || user.CurrMaxLevel < 20) return false;

        PlayerPrefs.SetString(PlayerPrefs_LastFeatureGiftShowDate, nowString);
        PopupPanelManager.Current.ShowSaleFeatureGiftBoxUI(paymentItem, "AutoPop");
        return true;
    }

    public static void Reset()
    {
        PlayerPrefs.DeleteKey(PlayerPrefs_CurrentIapKey);
        PlayerPrefs.DeleteKey(PlayerPrefs_LastFeatureGiftPurchaseDate);
        PlayerPrefs.DeleteKey(PlayerPrefs_LastFeatureGiftShowDate);
        PlayerPrefs.DeleteKey(PlayerPrefs_FeatureIapHistory);
        PlayerPrefs.DeleteKey(PlayerPrefs_FeatureID);
    }
    private DiamondPayItem GetPayment()
    {
        UserModel user = Singleton<GameManager>.Instance.User;
        if (user == null)
            return null;

        // A pending key means a pack was already offered. If it has a purchase time, that time's
        // date is saved, the pending key is cleared and a new pack is chosen below. If it has no
        // purchase time, the same pack is returned without the date check.
        var currentIapKey = PlayerPrefs.GetString(PlayerPrefs_CurrentIapKey, string.Empty);
        var lastPurchaseDateString = PlayerPrefs.GetString(PlayerPrefs_LastFeatureGiftPurchaseDate, "null");

        if (!string.IsNullOrEmpty(currentIapKey))
        {
            var iapKeyLastPurchaseTime = GetPurchaseKeyLastTime(currentIapKey);
            if (iapKeyLastPurchaseTime > 0)
            {
                // The stored timestamp is divided by 1000 before FromUTCTimestamp turns it into a
                // date string. That string is compared with today below.
                lastPurchaseDateString = QuabeRex.Utils.TimeUtil.FromUTCTimestamp(iapKeyLastPurchaseTime / 1000).ToShortDateString();
                PlayerPrefs.SetString(PlayerPrefs_LastFeatureGiftPurchaseDate, lastPurchaseDateString);
                PlayerPrefs.DeleteKey(PlayerPrefs_CurrentIapKey);
                currentIapKey = null;
            }
            else
            {
                return DiamondPayConfig.Current.GetPayItem(currentIapKey);
            }
        }

        DiamondPayItem payItem = null;
        if (payItem == null && user.CurrMaxLevel < 0)
        {
            return null;
        }

        // 购买中间档的礼包:
        if (payItem == null && GetPurchaseKeyLastTime(MidIapKey) < 0)
        {
            payItem = DiamondPayConfig.Current.GetPayItem(MidIapKey);
        }
        if (payItem == null && GetPurchaseKeyLastTime(OldIapKey) < 0)
        {
            payItem = DiamondPayConfig.Current.GetPayItem(OldIapKey);
        }

        if (payItem != null)
        {
            var now = System.DateTime.UtcNow;
            var nowString = now.ToShortDateString();
            // If the last purchase was today, nothing is offered. Otherwise the chosen key becomes
            // pending, so later calls return it until it is bought.
            if (nowString == lastPurchaseDateString)
            {
                // 今天购买的 
                payItem = null;
            }
            else
            {
                currentIapKey = payItem.iapKey;
                PlayerPrefs.SetString(PlayerPrefs_CurrentIapKey, currentIapKey);
            }
        }

        return payItem;
    }
    private void ShowBox(DiamondPayItem payment, string source)
    {
        PopupPanelManager.Current.ShowSaleFeatureGiftBoxUI(payment, source);
    }

    /// <summary>
    /// Each click chooses the pack again through GetPayment before the popup opens.
    /// </summary>
    public override void OnClick()
    {
        ShowBox(GetPayment(), "ClickBtn");
    }

    /// <summary>
    /// Returns -1 for a key never bought, which GetPayment checks with &lt; 0.
    /// </summary>
    private long GetPurchaseKeyLastTime(string iapKey)
    {
        if (FeatureIapHistory.ContainsKey(iapKey))
        {
            return FeatureIapHistory[iapKey];
        }
        return -1;
    }

    private void PurchaseResult(PurchaseResult result)
    {
        // Results with a non-zero code are ignored.
        if (result.code != 0)
            return;

        if (result.iapKey == NewIapKey || result.iapKey == MidIapKey || result.iapKey == OldIapKey)
        {
            // Only the first purchase of each key is recorded. The saved string lists entries as
            // key#time separated by '%', and the trailing '%' is cut off by Substring.
            if (!FeatureIapHistory.ContainsKey(result.iapKey))
            {
                long current = QuabeRex.Utils.TimeUtil.GetUTCTimestamp(false);
                FeatureIapHistory.Add(result.iapKey, current);

                string allIapKey = string.Empty;
                foreach (string key in FeatureIapHistory.Keys)
                {
                    allIapKey += key + "#" + current + "%";
                }
                PlayerPrefs.SetString(PlayerPrefs_FeatureIapHistory, allIapKey.Substring(0, allIapKey.Length - 1));
            }

            // Hiding the button and clearing isShowing lets CheckShow show it again, and possibly
            // open the popup, if another pack is available.
            Hide(false);
            isShowing = false;
            CheckShow();
        }
    }
}
