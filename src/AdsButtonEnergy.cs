using System;

/// <summary>
/// Rewarded video in the energy box that gives energy.
/// </summary>
public class AdsButtonEnergy : AdsButton
{
    protected override string placement { get { return "ENERGY"; } }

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
        return VideoAdsConfig.Current.energyUnlockLevel;
    }
}
