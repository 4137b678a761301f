/*
 * Base class for reward-video buttons, which decides whether a button appears and runs the play
 * flow. A click is tracked, then ShowAds either plays a cached video with ShowOver as its
 * callback, or hides the entry and raises onHide. Visibility comes from CheckVisibleInner, a fixed
 * chain of checks. The first check that fails stores its reason in hideReason, which every
 * tracking call and subclasses read afterwards. Subclasses provide the placement, award, source,
 * unlock level and closed check, and override the optional checks, which return false here.
 */
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public abstract class AdsButton : MonoBehaviour {
    public System.Action onHide;
    /// <summary>
    /// Holds the result of the most recent visibility check. Tracking calls pass it along, so it
    /// reflects whichever check ran last.
    /// </summary>
    protected VideoAdsTrackHideEntryReason hideReason = VideoAdsTrackHideEntryReason.None;
    protected abstract string placement { get; }
    public abstract string GetAward();
    public abstract VideoAdsTrackSource GetTrackSource();
    public abstract bool CheckClosed();
    protected abstract int GetUnlockLevel();
    protected Button _button;

    protected virtual void Awake()
    {
        _button = GetComponent<Button>();
        // Every click first records a ClickEntry event, then tries to play.
        _button.onClick.AddListener(() =>
        {
            Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.ClickEntry, GetTrackSource(), GetAward(), hideReason);
            ShowAds();
        });
    }

    protected virtual void ShowAds()
    {
        if (HopVideoAds.instance.IsCached())
        {
            // The connecting overlay and the paused music stay active until ShowOver undoes them
            // when playback ends.
            ConnectingServerCanvas.instance.Show();
            SoundManager.Instance.StopBGMusic();
            Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.BeginPlay, GetTrackSource(), GetAward(), hideReason);
            HopVideoAds.instance.Show(ShowOver, placement);
        }
        else
        {
            PopupPanelManager.Current.ShowNoVideoAdsBox();
            // Visibility is refreshed without tracking, because the HideEntry event with the
            // NotReady reason is sent on the next line instead.
            CheckVisibleAndSetActive(false);
            Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.HideEntry, GetTrackSource(), GetAward(), VideoAdsTrackHideEntryReason.NotReady);
            if(onHide != null)
            {
                onHide();
            }
        }
    }

    public virtual void ShowOver(bool succ)
    {
        SoundManager.Instance.ResumeBGMusic();
        ConnectingServerCanvas.instance.Hide();
        if (succ)
        {
            Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.PlayComplete, GetTrackSource(), GetAward(), hideReason);
            // Only a successful playback uses up one of the global daily views. Subclasses also
            // decrease their own counts.
            QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.remainCountTotal--;
        }
        else
        {
            PopupPanelManager.Current.ShowNoVideoAdsBox();
            Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.PlayFailed, GetTrackSource(), GetAward(), hideReason);
        }
    }

    public virtual void CheckVisibleAndSetActive(bool sendTrack = true)
    {
        // Deactivates the GameObject when hidden. A hidden button becomes visible again only if
        // this is called on it after it is reactivated.
        bool visible = CheckVisible();
        gameObject.SetActive(visible);
        if (sendTrack)
        {
            if (visible)
            {
                Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.ShowEntry, GetTrackSource(), GetAward(), hideReason);
            }
            else
            {
                Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.HideEntry, GetTrackSource(), GetAward(), hideReason);
            }
        }
    }

    public virtual bool CheckVisible()
    {
        bool result = CheckVisibleInner();
        return result;
    }

    bool CheckVisibleInner()
    {
        // The reason is cleared first so that a passing check reports None.
        hideReason = VideoAdsTrackHideEntryReason.None;
        // The order of the checks decides which reason is reported when several apply. Countdown
        // only results when every check above it passes, and AdsButtonColdDown depends on that
        // value to show its timer.
        if (VideoAdsConfig.Current.totalShowCountMax == 0)
        {
            hideReason = VideoAdsTrackHideEntryReason.AdsNotOpen;
            return false;
        }
        if (HopVideoAds.instance.isLowMemoryDevice)
        {
            hideReason = VideoAdsTrackHideEntryReason.IsLowMemoryDevice;
            return false;
        }
        if (!QuabeRex.Singleton<NetworkStatus>.Instance.IsConnectivity)
        {
            hideReason = VideoAdsTrackHideEntryReason.NetworkNotReachable;
            return false;
        }
        if (!HopVideoAds.instance.IsCached())
        {
            hideReason = VideoAdsTrackHideEntryReason.NotReady;
            return false;
        }
        if (CheckLevelNotEnough())
        {
            hideReason = VideoAdsTrackHideEntryReason.LevelNotEnough;
            return false;
        }
        if (CheckClosed())
        {
            hideReason = VideoAdsTrackHideEntryReason.Closed;
            return false;
        }
        if (CheckPaid())
        {
            hideReason = VideoAdsTrackHideEntryReason.HasPaid;
            return false;
        }
        if (QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.CheckUnlockLimit())
        {
            hideReason = VideoAdsTrackHideEntryReason.InstallDayLimit;
            return false;
        }
        if (QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.remainCountTotal <= 0)
        {
            hideReason = VideoAdsTrackHideEntryReason.GlobalCountEnough;
            return false;
        }
        if (CheckCountEnough())
        {
            hideReason = VideoAdsTrackHideEntryReason.CountEnough;
            return false;
        }
        if (CheckColdDown())
        {
            hideReason = VideoAdsTrackHideEntryReason.Countdown;
            return false;
        }
        if (AllTaskComplete())
        {
            hideReason = VideoAdsTrackHideEntryReason.AllTaskComplete;
            return false;
        }
        if (CheckTaskAnimationBlock())
        {
            hideReason = VideoAdsTrackHideEntryReason.TaskAnimationBlock;
            return false;
        }
        if (CheckAddFiveNotFirstTime())
        {
            hideReason = VideoAdsTrackHideEntryReason.AddFiveNotFirstTime;
            return false;
        }
        return true;
    }

    protected virtual bool CheckLevelNotEnough()
    {
        // The next playable level is compared with the unlock level. With CurrMaxLevel 14 and
        // unlock level 15, 15 < 15 is false, so the button is not blocked.
        return QuabeRex.Singleton<GameManager>.Instance.User.CurrMaxLevel + 1 < GetUnlockLevel();
    }

    protected virtual bool CheckCountEnough()
    {
        return false;
    }

    protected virtual bool CheckColdDown()
    {
        return false;
    }

    protected virtual bool CheckTaskAnimationBlock()
    {
        return false;
    }

    protected virtual bool CheckAddFiveNotFirstTime()
    {
        return false;
    }

    protected virtual bool AllTaskComplete()
    {
        return false;
    }

    protected virtual bool CheckPaid()
    {
        // With config index 0, a button that unlocks at level 50 uses the adsPaid flag and any
        // other unlock level uses adsPaid1. With other indexes, a purchase made before the unlock
        // level hides the button only when the config asks for payment to be recorded.
        if (QuabeRex.Singleton<GameManager>.Instance.User.videoAdsModel.adsConfigIndex == 0)
        {
            return
                GetUnlockLevel() == 50 ?
                    QuabeRex.Singleton<GameManager>.Instance.User.adsPaid :
                    QuabeRex.Singleton<GameManager>.Instance.User.adsPaid1;
        }
        return VideoAdsConfig.Current.neadRecordPay && QuabeRex.Singleton<GameManager>.Instance.User.UserPaidBeforeLevel(GetUnlockLevel());
    }

    protected void TrackReward()
    {
        Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.ClaimReward, GetTrackSource(), GetAward(), hideReason);
    }
}
