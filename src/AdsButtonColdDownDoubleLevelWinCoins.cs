using System;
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
        throw new NotImplementedException();
    }

    public override string GetAward()
    {
        throw new NotImplementedException();
    }

    protected override int GetUnlockLevel()
    {
        return VideoAdsConfig.Current.LevelWinUnlockLevel;
    }

    public void FadeAway()
    {
        throw new NotImplementedException();
    }
}
