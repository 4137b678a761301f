/*
 * A reward-video button that shortens the build time of one task. Its placement name carries the
 * user's ad-config index as a suffix, except for index 0. A successful video takes time off the
 * task and uses up one of the speed-up views.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class AdsButtonBuildSpeedUp : AdsButton
{
    /// <summary>
    /// Set from code rather than the inspector. ShowOver changes this task's build time.
    /// </summary>
    [HideInInspector]
    public TaskInfo taskInfo;
    [SerializeField]
    Text _text;
    /// <summary>
    /// For example, index 2 gives "SHORTEN_BUILD_TIME2". Index 0, or no user yet, gives the bare
    /// name.
    /// </summary>
    protected override string placement { get { return "SHORTEN_BUILD_TIME" + (QuabeRex.Singleton<GameManager>.Instance.User != null && QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex == 0 ? string.Empty : QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex.ToString()); } }

    protected override void Awake()
    {
        base.Awake();
        _text.text = string.Format(LangConfig.Current.GetLangByKey("timeDisplay.hours"), VideoAdsConfig.Current.buildingSpeedUpHours);
    }

    public override void ShowOver(bool succ)
    {
        // The base call runs first, which resumes music, hides the overlay and uses up a global
        // view, before the feature-specific reward.
        base.ShowOver(succ);
        if (succ)
        {
            QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.remainCountBuildingSpeedUp--;
            taskInfo.SBuildTime -= VideoAdsConfig.Current.buildingSpeedUpSecs;
            TrackReward();
        }
        // Runs whether playback succeeded or not, without tracking, so the button hides when the
        // count runs out or the video fails to load.
        CheckVisibleAndSetActive(false);
    }

    protected override bool CheckCountEnough()
    {
        return QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.remainCountBuildingSpeedUp <= 0;
    }

    public override bool CheckClosed()
    {
        return VideoAdsConfig.Current.buildingSpeedUpCountMax <= 0;
    }

    public override VideoAdsTrackSource GetTrackSource()
    {
        return VideoAdsTrackSource.BuildingSpeedUp;
    }

    public override string GetAward()
    {
        return "BuildingSpeedUp." + VideoAdsConfig.Current.buildingSpeedUpHours;
    }

    protected override int GetUnlockLevel()
    {
        return VideoAdsConfig.Current.buildingSpeedUpUnlockLevel;
    }
}
