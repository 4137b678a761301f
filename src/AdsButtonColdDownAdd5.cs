/*
 * A cooldown reward-video button that grants extra moves during a level. It is available only if
 * the level has not used the add-five step yet and the feature is open in the config. A successful
 * video restarts its cooldown and tells the parent AddFiveStep component to apply the moves.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;

public class AdsButtonColdDownAdd5 : AdsButtonColdDown {

    /// <summary>
    /// Appends the user's ad-config index to the placement name, except for index 0 or when there
    /// is no user.
    /// </summary>
    protected override string placement { get { return "EXTRA_MOVES" + (QuabeRex.Singleton<GameManager>.Instance.User != null && QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex == 0 ? string.Empty : QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex.ToString()); } }

    protected override int NextResetTime()
    {
        return QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.nextResetTimeAdd5;
    }

    public override void ShowOver(bool succ)
    {
        // The base chain runs first: music and overlay are restored, a global view is used and the
        // button is disabled.
        base.ShowOver(succ);
        if (succ)
        {
            TrackReward();
            QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.ResetTimeAdd5();
            GetComponentInParent<AddFiveStep>().OnAdd5MovesAds();
        }
    }

    protected override bool CheckAddFiveNotFirstTime()
    {
        // Any non-zero count of add-five steps in the current level log hides the button.
        return LevelController.Current.levelLog.addFiveStep != 0;
    }

    public override bool CheckClosed()
    {
        return !VideoAdsConfig.Current.addFiveAdsOpen;
    }

    public override VideoAdsTrackSource GetTrackSource()
    {
        return VideoAdsTrackSource.AddFive;
    }

    public override string GetAward()
    {
        // The award string is the item's system id followed by a quantity of 1.
        return UserModel.GetSystemId(SysteItemType.Prop, PropsType.Add5Moves) + ".1";
    }

    protected override int GetUnlockLevel()
    {
        return VideoAdsConfig.Current.AddFiveUnlockLevel;
    }
}
