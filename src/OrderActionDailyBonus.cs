/*
 * A one-shot queued action for the daily bonus. It unregisters itself, then either fetches the
 * missing daily bonus bundle or shows the entry, and always returns true so lower-priority actions
 * wait.
 */
using UnityEngine;

public class OrderActionDailyBonus : IOrderAction
{
    public IOrderActionType CurrOrderActionType()
    {
        return IOrderActionType.DailyBonus;
    }

    public bool Execute()
    {
        OrderActionManager.UnRegisterAction(this);
        if (AssetBundleManager.Instance.HasMissingAssets(true, new string[]{"dailybonus.ab"}))
        {
            // The entry subscribes to the download-complete event, and the bundle is moved to the
            // front of the download queue before the download starts.
            QuabeRex.EventManager.RegisterEvent<AssetInfo>("AssetBundleManager.DownloadMissingAssetComplete",
                                                          HopUIDailyBonusEntry.Instance.OnAssetDownloadComplete);
            AssetBundleManager.Instance.SetMissingAssetsHighestPriority(true,new string[]{"dailybonus.ab"});
            AssetBundleManager.Instance.DownloadMissingAssets(true, new string[]{"dailybonus.ab"});
            
        }else if (GameManager.Instance.User.dailybonus.Check(0))
        {
            if (!GameManager.Instance.User.dailybonus.hasShowTipToday)
            {
                MapManager.Current.NextCutsceneId = "dailyBonus_1";
            }
            HopUIDailyBonusEntry.Instance.Show(false);
        } 
        return true;
    }
}
