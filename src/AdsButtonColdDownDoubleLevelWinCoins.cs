using QuabeRex;

/// <summary>
/// Rewarded video on the level win panel that multiplies the coins won.
/// </summary>
public class AdsButtonColdDownDoubleLevelWinCoins : AdsButtonColdDown
{
    protected override string placement { get { return "LEVEL_WIN_COINS"; } }

    protected override int NextResetTime()
    {
        return Singleton<GameManager>.Instance.User.videoAdsModel.nextResetTimeDoubleLevelWinCoins;
    }

    public override bool CheckClosed()
    {
        return false;
    }

    public override VideoAdsTrackSource GetTrackSource()
    {
        return VideoAdsTrackSource.LevelWinCoins;
    }

    /// <summary>
    /// The extra coins: the level's coin reward times levelWinCoinsTimes.
    /// </summary>
    public override string GetAward()
    {
        int coins = (int)(LevelTopBar.Current.CoinReward * VideoAdsConfig.Current.levelWinCoinsTimes);
        return UserModel.GetSystemId(SysteItemType.Diamond) + "." + coins;
    }

    protected override int GetUnlockLevel()
    {
        return VideoAdsConfig.Current.LevelWinUnlockLevel;
    }

    /// <summary>
    /// Leaves the win panel with it (no fade is drawn).
    /// </summary>
    public void FadeAway()
    {
        gameObject.SetActive(false);
    }
}
