/// <summary>
/// Rewarded video in the energy box that gives energy.
/// </summary>
public class AdsButtonEnergy : AdsButton
{
    /// <summary>
    /// Derives from AdsButton rather than the cold-down variant, so unlike the level-win coin
    /// button it supplies no reset time.
    /// </summary>
    protected override string placement { get { return "ENERGY"; } }

    public override bool CheckClosed()
    {
        return false;
    }

    public override VideoAdsTrackSource GetTrackSource()
    {
        return VideoAdsTrackSource.Energy;
    }

    public override string GetAward()
    {
        // One energy per video: the award string is the energy system id, a dot, then the count.
        return UserModel.GetSystemId(SysteItemType.Energy) + ".1";
    }

    protected override int GetUnlockLevel()
    {
        return VideoAdsConfig.Current.energyUnlockLevel;
    }
}
